using System;

/// <summary>
/// The platform bridge the game talks to (ads, sign-in, leaderboard, share, rating, deep links,
/// quit prompt, promo apps and their data). GameManager.GetMI() returns the platform's
/// implementation; answers that come later arrive as messages to the MobileNotifier object.
/// </summary>
public interface I_Mobile
{
    /// <summary>
    /// The country code the platform reports; empty when unknown.
    /// </summary>
    string getCountry();

    void setBannerVisible(bool visible);

    /// <summary>
    /// Fades the banner ad from one alpha to another over the given seconds.
    /// </summary>
    void changeBannerAdAlpha(float fromAlpha, float toAlpha, float duration);

    void showFullscreenAd();

    void disableFullscreenAd();

    /// <summary>
    /// True when the platform handles the back key by showing its quit prompt.
    /// </summary>
    bool onUnityBackPressed();

    void showQuitNotify(bool validCountry);

    /// <summary>
    /// Package names of up to count promoted apps, separated by '|'; empty when there are none.
    /// </summary>
    string getPromptApkName(int count);

    /// <summary>
    /// Local file path of the icon of a promoted app; empty when there is none.
    /// </summary>
    string getIconPath(string packageName);

    /// <summary>
    /// Seconds since the product data was last updated from the server.
    /// </summary>
    long getUpdatedPassedTime();

    /// <summary>
    /// Hours the product data stays fresh before the server is asked again.
    /// </summary>
    int getProductQueryHours();

    void updateProductDataLocal();

    void updateSlideData(string jsonStr);

    void updateProductData(string jsonStr);

    void saveBestScore(int score, int level);

    void savePaperPoints(int totalPoints);

    bool isSignedInCenter();

    void showSignInDialog();

    void showShareDialog();

    void showLeaderboard();

    void showMoreGames();

    void showRateView();

    bool isValidDeepLink(string id);

    void handleDeepLink(string id);

    /// <summary>
    /// Points a rewarded video currently pays; 0 when no video is available.
    /// </summary>
    int getVedioFreePoints();

    void showFreePointsNotify();
}
