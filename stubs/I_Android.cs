// Stand-in for the Android platform bridge (the Java side behind I_Mobile): banner and fullscreen
// ads, video rewards, sign-in, leaderboard, share, rating, more games, deep links, the quit prompt
// and the maker's other apps. Nothing is shown: each call is printed as the platform's log
// ("Android: ..."), its state is kept in the fields below, and the answers come from the public
// settings, which the host and the tests may set (before the GameManager is built, since it reads
// the country in Awake and the promo apps in Start). Callbacks the real platform makes through
// UnitySendMessage go to the "MobileNotifier" object the same way, on the next frame, as the player
// delivers them.
using System;
using System.Globalization;
using System.IO;
using UnityEngine;

public class I_Android : I_Mobile
{
    // Settings: the answers the platform gives.

    /// <summary>The country the platform reports; empty when unknown.</summary>
    public static string country = "US";

    /// <summary>The maker's other apps, package names separated by '|'; empty for none.</summary>
    public static string otherApps = "";

    /// <summary>Local icon files of the other apps, separated by '|', at the same places as otherApps
    /// (for instance the absolute path of stubs/remote/promo_icon.png); a missing file gives no icon.</summary>
    public static string otherAppIcons = "";

    /// <summary>Points a rewarded video pays; 0 when no video is available.</summary>
    public static int videoFreePoints = 50;

    /// <summary>Hours the product data stays fresh before the server is asked again.</summary>
    public static int productQueryHours = 6;

    /// <summary>Whether the sign-in dialog ends signed in.</summary>
    public static bool signInSucceeds = true;

    /// <summary>Where the platform's own preferences keep the last product update (seconds since
    /// 1970 UTC) and the product document, so both survive a restart.</summary>
    public const string ProductUpdatedTimeKey = "android_product_updated_time";
    public const string ProductDataKey = "android_product_data";

    // State.

    public bool signedIn;
    public string productData;

    /// <summary>Puts the settings back to their defaults.</summary>
    public static void ResetSettings()
    {
        country = "US";
        otherApps = "";
        otherAppIcons = "";
        videoFreePoints = 50;
        productQueryHours = 6;
        signInSucceeds = true;
    }

    private static void log(string text)
    {
        Debug.Log("Android: " + text);
    }

    private static string str(bool value)
    {
        return value ? "true" : "false";
    }

    /// <summary>
    /// Sends a callback to the MobileNotifier object, as UnitySendMessage does: the player delivers it
    /// on its next frame, after the call that asked for it has returned.
    /// </summary>
    private static void sendToUnity(string method, string arg)
    {
        log("UnitySendMessage MobileNotifier " + method + " " + arg);
        Engine.Post(() =>
        {
            GameObject notifier = GameObject.Find("MobileNotifier");
            if (notifier == null)
            {
                log("no MobileNotifier object");
                return;
            }
            notifier.SendMessage(method, arg);
        });
    }

    private static long now()
    {
        return DateTimeOffset.UtcNow.ToUnixTimeSeconds();
    }

    public string getCountry()
    {
        log("getCountry -> " + country);
        return country;
    }

    public void setBannerVisible(bool visible)
    {
        log("setBannerVisible " + str(visible));
    }

    public void changeBannerAdAlpha(float fromAlpha, float toAlpha, float duration)
    {
        log(string.Format(CultureInfo.InvariantCulture, "changeBannerAdAlpha {0} -> {1} in {2}s", fromAlpha, toAlpha, duration));
    }

    public void showFullscreenAd()
    {
        log("showFullscreenAd");
    }

    public void disableFullscreenAd()
    {
        log("disableFullscreenAd");
    }

    public bool onUnityBackPressed()
    {
        log("onUnityBackPressed -> true (quit prompt)");
        return true;
    }

    /// <summary>
    /// The quit prompt; the player confirms, so the app quits.
    /// </summary>
    public void showQuitNotify(bool validCountry)
    {
        log("showQuitNotify " + str(validCountry) + " (quit confirmed)");
        Application.Quit();
    }

    public string getPromptApkName(int count)
    {
        string result = "";
        if (!string.IsNullOrEmpty(otherApps))
        {
            string[] apps = otherApps.Split('|');
            result = string.Join("|", apps, 0, Math.Min(Math.Max(count, 0), apps.Length));
        }
        log("getPromptApkName " + count + " -> " + result);
        return result;
    }

    public string getIconPath(string packageName)
    {
        string path = "";
        string[] apps = (otherApps ?? "").Split('|');
        string[] icons = (otherAppIcons ?? "").Split('|');
        int index = Array.IndexOf(apps, packageName);
        if (!string.IsNullOrEmpty(packageName) && index >= 0 && index < icons.Length && File.Exists(icons[index]))
        {
            path = icons[index];
        }
        log("getIconPath " + packageName + " -> " + path);
        return path;
    }

    /// <summary>
    /// Seconds since updateProductData last ran; long.MaxValue when it never ran.
    /// </summary>
    public long getUpdatedPassedTime()
    {
        long passed = long.MaxValue;
        long last;
        if (PlayerPrefs.HasKey(ProductUpdatedTimeKey) && long.TryParse(PlayerPrefs.GetString(ProductUpdatedTimeKey, ""), NumberStyles.Integer, CultureInfo.InvariantCulture, out last))
        {
            passed = now() - last;
        }
        log("getUpdatedPassedTime -> " + passed);
        return passed;
    }

    public int getProductQueryHours()
    {
        log("getProductQueryHours -> " + productQueryHours);
        return productQueryHours;
    }

    /// <summary>
    /// Uses the product document kept from the last update.
    /// </summary>
    public void updateProductDataLocal()
    {
        productData = PlayerPrefs.GetString(ProductDataKey, "");
        log("updateProductDataLocal (" + productData.Length + " chars)");
    }

    public void updateSlideData(string jsonStr)
    {
        log("updateSlideData (" + (jsonStr ?? "").Length + " chars)");
    }

    public void updateProductData(string jsonStr)
    {
        productData = jsonStr;
        PlayerPrefs.SetString(ProductDataKey, jsonStr ?? "");
        PlayerPrefs.SetString(ProductUpdatedTimeKey, now().ToString(CultureInfo.InvariantCulture));
        log("updateProductData (" + (jsonStr ?? "").Length + " chars)");
    }

    public void saveBestScore(int score, int level)
    {
        log("saveBestScore " + score + " level " + level);
    }

    public void savePaperPoints(int totalPoints)
    {
        log("savePaperPoints " + totalPoints);
    }

    public bool isSignedInCenter()
    {
        log("isSignedInCenter -> " + str(signedIn));
        return signedIn;
    }

    /// <summary>
    /// The sign-in dialog; its result comes back as OnSignInResult "1" or "0".
    /// </summary>
    public void showSignInDialog()
    {
        log("showSignInDialog");
        signedIn = signInSucceeds;
        sendToUnity("OnSignInResult", signedIn ? "1" : "0");
    }

    public void showShareDialog()
    {
        log("showShareDialog");
    }

    public void showLeaderboard()
    {
        log("showLeaderboard");
    }

    public void showMoreGames()
    {
        log("showMoreGames");
    }

    public void showRateView()
    {
        log("showRateView");
    }

    public bool isValidDeepLink(string id)
    {
        bool valid = !string.IsNullOrEmpty(id);
        log("isValidDeepLink " + id + " -> " + str(valid));
        return valid;
    }

    public void handleDeepLink(string id)
    {
        log("handleDeepLink " + id);
    }

    public int getVedioFreePoints()
    {
        log("getVedioFreePoints -> " + videoFreePoints);
        return videoFreePoints;
    }

    /// <summary>
    /// The rewarded video; watched to the end, it pays through RewardPaperPoints.
    /// </summary>
    public void showFreePointsNotify()
    {
        log("showFreePointsNotify");
        if (videoFreePoints > 0)
        {
            sendToUnity("RewardPaperPoints", videoFreePoints.ToString());
        }
    }
}
