/*
 * Keeps one persistent instance that reacts to a rewarded-video result given as a string. Only the
 * exact value "true" grants 100 coins, saved to PlayerPrefs under the coins field's name. Both
 * outcomes show a message through the "Coins Win" popup when such an object is found.
 */
using UnityEngine;

public class RewardVideoManager : MonoBehaviour
{
    #region Singelton

    public static RewardVideoManager Instance { get; private set; }

    private void Awake()
    {
        if (Instance != null)
        {
            DestroyImmediate(gameObject);
        }
        else
        {
            DontDestroyOnLoad(gameObject);
            Instance = this;
            // Computed only by the surviving instance, before any result arrives.
            coinsWinStateHash = Animator.StringToHash("Base Layer.CoinsWinAnimation");
        }
    }

    #endregion

    #region Rewarded video api callback

    public void RewardVideoCompleted(string videoShown)
    {
        if (videoShown.Equals("true"))
        {
            // GameObject.Find matches by name among active objects; if none is found, the coins
            // below are still granted and saved.
            coinsWin = GameObject.Find("Coins Win");
            if (coinsWin != null)
            {
                coinsWinText = coinsWin.transform.Find("AnimationHolder/Text").GetComponent<TextExtender>();
                coinsWinText.text = "+100";
                coinsWinText.lineSpacing = 1f;
                // The success text uses a larger size and wider line spacing than the
                // not-available message below.
                coinsWinText.resizeTextMaxSize = 60;
                coinsWinAnimator = coinsWin.transform.Find("AnimationHolder").GetComponent<Animator>();
                coinsWinAnimator.Play(coinsWinStateHash, -1, 0);
            }

            GeneralSettings.coins += 100;
            PlayerPrefs.SetInt(nameof(GeneralSettings.coins), GeneralSettings.coins);
            PlayerPrefs.Save();
        }
        else
        {
            coinsWin = GameObject.Find("Coins Win");
            if (coinsWin != null)
            {
                coinsWinText = coinsWin.transform.Find("AnimationHolder/Text").GetComponent<TextExtender>();
                coinsWinText.Set(LanguageManager.VideoNotAvailable);
                coinsWinText.lineSpacing = 0.9f;
                coinsWinText.resizeTextMaxSize = 40;
                coinsWinAnimator = coinsWin.transform.Find("AnimationHolder").GetComponent<Animator>();
                coinsWinAnimator.Play(coinsWinStateHash, -1, 0);
            }
        }
    }

    private GameObject coinsWin;
    private Animator coinsWinAnimator;
    private int coinsWinStateHash;
    private TextExtender coinsWinText;

    #endregion
}
