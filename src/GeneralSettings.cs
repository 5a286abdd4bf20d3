/*
 * Holds settings in static fields that every script reads without an instance. Awake records the
 * newest instance and reloads coins from PlayerPrefs, so each waking reads the saved count back, 0
 * when none is saved.
 */
using UnityEngine;

public class GeneralSettings : MonoBehaviour
{
    public static GeneralSettings Instance;

    public static bool showSplash = true;
    public static int isGameRated = 1;
    public static int coins;
    public static int currentWorld;

    public static string GameName = "Program";
    public static string gameOneNativeInfo = "com.lanredor.gameone";
    public static string gameTwoNativeInfo = "com.lanredor.gametwo";
    public static string gameThreeNativeInfo = "com.lanredor.gamethree";
    public static string gameFourNativeInfo = "com.lanredor.program";

    private void Awake()
    {
        Instance = this;
        coins = PlayerPrefs.GetInt(nameof(coins), 0);
    }
}
