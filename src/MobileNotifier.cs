/*
 * Handles callbacks that each take one string argument and apply them to saved scores, prefs or
 * open UI windows.
 */
using System;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class MobileNotifier : MonoBehaviour
{
    public MobileNotifier()
    {
    }

    public virtual void RewardPaperPoints(string count)
    {
        var storeWnd = UIManager.GetInstance().GetWindowClass(UIWndConfigs.Store_Window, typeof(UIStoreWnd)) as UIStoreWnd;
        // A reward applies only if the store's free-point button was clicked since the last
        // reward; resetting the count makes repeated callbacks no-ops.
        if (storeWnd == null || storeWnd.GetFreePointBtnClickTimes() <= 0)
        {
            return;
        }
        storeWnd.ResetFreePointBtnClickTimes();
        // For "50", fifty is added to the stored points and passed as the second argument.
        int cnt = UnityBuiltins.parseInt(count);
        Scores.savePoints(Scores.readPoints() + cnt, cnt);
        // During play, the in-game points display is refreshed at once if its window is active.
        if (GameManager.GetSingleton().GetGameStatue() == (int)Game_Status.PlayLevel)
        {
            var wnd = UIManager.GetInstance().GetWindowClass(UIWndConfigs.In_Game_Window, typeof(UIInGameWnd)) as UIInGameWnd;
            if (wnd != null && wnd.gameObject.active)
            {
                wnd.UpddatePaperPoinsImme();
            }
        }
    }

    public virtual void RewardCoins(string count)
    {
        RewardPaperPoints(count);
    }

    public virtual void SaveImmediately(string dumy)
    {
        if (GameManager.GetSingleton().GetGameStatue() == (int)Game_Status.PlayLevel)
        {
            PlayerPrefs.Save();
        }
    }

    public virtual void OnSignInResult(string result)
    {
        // Only the exact string "1" counts as signed in.
        bool signedIn = result.Equals("1");
        UIMainWnd mainWnd = UIManager.GetInstance().GetWindowClass(UIWndConfigs.Main_Window, typeof(UIMainWnd)) as UIMainWnd;
        if (mainWnd != null)
        {
            mainWnd.UpdateView(signedIn);
        }
    }

    public virtual void ReceiveNewDeepLink(string deepLink)
    {
        UIMainWnd mainWnd = UIManager.GetInstance().GetWindowClass(UIWndConfigs.Main_Window, typeof(UIMainWnd)) as UIMainWnd;
        if (mainWnd != null)
        {
            mainWnd.AddDeepLinkNotify(deepLink);
        }
    }

    public virtual void Main()
    {
    }
}
