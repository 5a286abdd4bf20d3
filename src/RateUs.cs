/*
 * Runs the rate-us window. The button records the choice, opens the app's store page and plays a
 * thank-you animation. Once that animation has played through, the window returns to the current
 * world's level menu.
 */
using System.Collections;
using Lanredor.MenuScene;
using Lanredor.WorldData;
using UnityEngine;

public class RateUs : MonoBehaviour
{
    public MenuController gameControllerMenu;

    //References
    public MenuManager menuManagerScript;
    public Animator thankYouAnimation;

    //ByMethod Button
    public void RateUsButton()
    {
        // Paired with the same call in CloseRateUsWindow, around the animation.
        HelperClass.EnableOrDisableButtonsInteractivityInMenu(gameObject, null);
        GeneralSettings.isGameRated = 0;
        // Cleared so LogCollector skips writing on the next pause.
        GeneralSettings.showSplash = false;
        PlayerPrefs.SetInt("remindMeLater", 0);
        PlayerPrefs.Save();
        Application.OpenURL("https://play.google.com/store/apps/details?id=" + AndroidNativeFunctions.GetAppInfo().packageName);
        StartCoroutine("WaitForThankYouAnimation");
    }

    IEnumerator WaitForThankYouAnimation()
    {
        thankYouAnimation.Play(Animator.StringToHash("Base Layer.CoinsWinAnimation"), -1, 0);
        for (; ; )
        {
            // Yields before the check, so the state is first read a frame after Play;
            // normalizedTime 1 means one full pass.
            yield return null;
            if (thankYouAnimation.GetCurrentAnimatorStateInfo(0).normalizedTime >= 1) break;
        }
            
        CloseRateUsWindow();
    }

    //ByMethod
    public void CloseRateUsWindow()
    {
        HelperClass.EnableOrDisableButtonsInteractivityInMenu(gameObject, null);
        menuManagerScript.ShowMenu(gameControllerMenu.worlds[GeneralSettings.currentWorld].levelMenu);
        menuManagerScript.EnableObject(gameControllerMenu.menus.settingsSub);
    }
}
