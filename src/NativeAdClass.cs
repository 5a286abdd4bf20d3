/*
 * Fills a cross-promotion card each time it is enabled. It picks a random entry from
 * crossPromoImages and shows that image with the matching game's title from GeneralSettings and
 * LanguageManager. It then wires the button to open that game's store page. Indexes 0 to 2 map to
 * games one to three, and any higher index maps to game four.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(CanvasRenderer))]
[RequireComponent(typeof(RectTransform))]
public class NativeAdClass : MonoBehaviour
{
    [Header("Images:")] public Image coverImage;

    [Header("Texts:")] public TextExtender title;

    [Header("Buttons:")] public TextExtender callToAction;

    public Button callToActionButton;

    public Sprite[] crossPromoImages;

    private void OnEnable()
    {
        // Hides the first two children of the first child on every enable, before the card is
        // filled.
        gameObject.transform.GetChild(0).GetChild(0).gameObject.SetActive(false);
        gameObject.transform.GetChild(0).GetChild(1).gameObject.SetActive(false);
        SetCrosspromoText();
    }

    private void SetCrosspromoText()
    {
        var packageName = string.Empty;
        int imageNo = GetRandomCrossPromo(crossPromoImages.Length);
        coverImage.sprite = crossPromoImages[imageNo];
        if (imageNo == 0)
        {
            packageName = GeneralSettings.gameOneNativeInfo;
            title.Set(LanguageManager.CrossPromoGameOne);
        }
        else if (imageNo == 1)
        {
            packageName = GeneralSettings.gameTwoNativeInfo;
            title.Set(LanguageManager.CrossPromoGameTwo);
        }
        else if (imageNo == 2)
        {
            packageName = GeneralSettings.gameThreeNativeInfo;
            title.Set(LanguageManager.CrossPromoGameThree);
        }
        else
        {
            packageName = GeneralSettings.gameFourNativeInfo;
            title.Set(LanguageManager.CrossPromoGameFour);
        }

        // Clearing first keeps repeated enables from stacking several click handlers.
        callToActionButton.onClick.RemoveAllListeners();

        callToActionButton.onClick.AddListener(() =>
        {
            // Cleared so LogCollector does not write a log file on the next pause.
            GeneralSettings.showSplash = false;
            // %3D and %26 are encoded = and &, so utm_source and utm_campaign stay inside the
            // single referrer parameter.
            Application.OpenURL("market://details?id=" + packageName
                                                       + "&referrer=utm_source%3D" + GeneralSettings.GameName +
                                                       "%26utm_campaign%3DNativeCP");
        });


        callToAction.Set(LanguageManager.playNow);
    }

    /// <summary>
    /// Rerolls while the chosen entry's package name contains this game's name, ignoring case, so
    /// the card does not promote the running game.
    /// </summary>
    private int GetRandomCrossPromo(int crossPromoImagesLength)
    {
        int crossPromoIndex = Random.Range(0, crossPromoImagesLength);
        var crossPromoPackageNames = new[]
        {
            GeneralSettings.gameOneNativeInfo.ToLower(), GeneralSettings.gameTwoNativeInfo.ToLower(),
            GeneralSettings.gameThreeNativeInfo.ToLower(), GeneralSettings.gameFourNativeInfo.ToLower()
        };
        string thisGamePackageName = GeneralSettings.GameName.ToLower();
        while (crossPromoPackageNames[crossPromoIndex].Contains(thisGamePackageName))
        {
            crossPromoIndex = Random.Range(0, crossPromoImagesLength);
        }

        return crossPromoIndex;
    }
}
