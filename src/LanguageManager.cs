/// <summary>
/// Plain static display strings shared by the scripts; nothing here selects a language.
/// </summary>
public static class LanguageManager
{
    public static string CrossPromoGameOne = "Game One";
    public static string CrossPromoGameTwo = "Game Two";
    public static string CrossPromoGameThree = "Game Three";
    public static string CrossPromoGameFour = "Program";
    public static string playNow = "Play now";
    public static string VideoNotAvailable = "Video not available";
}
