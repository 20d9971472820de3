/*
 * Static helpers that leave the game: they open a web or store link, share the store page through
 * the native share sheet, and write a feedback email whose subject carries the game name and the
 * app version.
 */
using UnityEngine;

public class SystemUtils
{
    private static readonly string appLink = "https://play.google.com/store/apps/details?id=" + Application.bundleIdentifier;

    private const string supportEmail = "support@mail.example";

    public static void OpenUrl(string url)
    {
        Application.OpenURL(url);
    }
    
    public static void OpenAppRate()
    {
        Application.OpenURL("market://details?id=" + Application.bundleIdentifier);
    }

    public static void ShowShareDialog()
    {
        // show Native Sheet
        FMNativeUtils.Instance.OpenShareDialog(appLink, string.Empty);
    }

    public static void SendEmailFeedback(string body = "")
    {
        FMNativeUtils.Instance.SendEmail("Ultimate Dice Wars " + Application.version, body, supportEmail);
    }
}
