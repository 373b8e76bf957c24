/*
 * Runs the main menu: language-specific elements, sign-in, share and leaderboard buttons that
 * follow the platform sign-in state, level-start buttons, and a queue of deep-link ids offered one
 * at a time through a friend-share panel. OnEnable refreshes the visuals and arms a short banner
 * action that LateUpdate steps; that action shows the banner and, once it has run before, a
 * fullscreen ad. AddDeepLinkNotify queues ids, LateUpdate pops them at most about once a second
 * while the panel is hidden, and onClickFriendShare hands the shown id on and closes the panel.
 * UpdateView applies sign-in results.
 */
using Boo.Lang.Runtime;

using System;
using UnityEngine;
using boolean = System.Boolean;
using UnityScript.Lang;
using System.Collections;
using System.Collections.Generic;
using Array = UnityScript.Lang.Array;

[System.Serializable]
public class UIMainWnd : MonoBehaviour
{
    /// <summary>
    /// Scale tween that runs only while the leaderboard button is enabled.
    /// </summary>
    public TweenScale leaderBtnAnim;
    public UILabel[] en_elems;
    public UISprite[] cn_elems;
    public UIButton _loginBtn;
    public UIButton _shareBtn;
    public ComEnabledButton _leaderboardBtn;
    public UIButton _googlePlusBtn;
    public GameObject _friendShare;
    public UISprite _gameName;
    
    /// <summary>
    /// One-shot action armed by OnEnable and stepped in LateUpdate.
    /// </summary>
    private ObjectActions.LuaAction _banner_alpha_action;

    /// <summary>
    /// Counts runs of the banner action; from the second run on it also shows a fullscreen ad.
    /// </summary>
    private int _enableTimes;
    /// <summary>
    /// Whole seconds of Time.time at the last deep-link check, or a time pushed ahead to delay the
    /// next one.
    /// </summary>
    private int _lastDeepLinkCheckTime;

    /// <summary>
    /// Set of pending deep-link ids, used only to reject duplicates and cap the queue.
    /// </summary>
    Hashtable _deepLinkGroups = new Hashtable();
    /// <summary>
    /// Pending deep-link ids in arrival order.
    /// </summary>
    Array _deepLinkOrder = new Array();

    /// <summary>
    /// Id the friend-share panel is offering now; onClickFriendShare hands it on.
    /// </summary>
    string _currentDeepLink ="";
    
    public virtual void Awake() {
        // All center buttons start hidden and the leaderboard disabled until OnEnable reads the
        // sign-in state.
        this.SetCenterBtnVisible(false, false);
        this.setLeaderbtnEnable(false);
        
        _friendShare.SetActiveRecursively(false);
    }
    
    public virtual void OnEnable() {        
        this.resetLeaderbtnAnim();
        _friendShare.SetActiveRecursively(false);
        
        UIWndConfigs.EnalbeGameObjects(en_elems, UIWndConfigs.CurLanguage == UI_Language.English);
        UIWndConfigs.EnalbeGameObjects(cn_elems, UIWndConfigs.CurLanguage == UI_Language.Chinese);

        // Any language other than Chinese uses the English title; MakePixelPerfect resizes the
        // sprite to the new image.
        _gameName.spriteName = (UIWndConfigs.CurLanguage != UI_Language.Chinese) ? "en_title" : "cn_title";
        _gameName.MakePixelPerfect();
        
        // Each enable replaces the action; when it fires it shows the banner, and it shows a
        // fullscreen ad only if it has run before.
        _banner_alpha_action = new ObjectActions.LuaAction(0.1f, new CallableAction(() => {
            I_Mobile mi = GameManager.GetSingleton().GetMI();
            mi.setBannerVisible(true);

            if (_enableTimes > 0) {
                ValidateManager validateMgr = GameManager.GetSingleton().GetValidateMgr();
                mi.showFullscreenAd();
            }
            
            _enableTimes++;            
        }));
    
        // Signed in: login hidden, share and plus shown, leaderboard enabled; signed out: the
        // reverse.
        boolean signIn = GameManager.GetSingleton().GetMI().isSignedInCenter();
        this.SetCenterBtnVisible(!signIn, true);
        this.setLeaderbtnEnable(signIn);
        // Restarts the deep-link timer so no id is popped within about a second of enabling.
        _lastDeepLinkCheckTime = (int)Time.time;
    }
    
    /// <summary>
    /// Rewinds the tween and sets the scale back to one so the button starts at full size.
    /// </summary>
    private void resetLeaderbtnAnim() {
        this.leaderBtnAnim.Reset();
        this.leaderBtnAnim.transform.localScale = Vector3.one;
    }
    
    private void setLeaderbtnEnable(boolean enable) {
        this._leaderboardBtn.SetEnabled(enable);
        this.leaderBtnAnim.enabled = enable;
    }

    public virtual void LateUpdate() {
        // Steps the banner action by frame time until it reports done.
        if (this._banner_alpha_action != null && !this._banner_alpha_action.isDone()) this._banner_alpha_action.update(Time.deltaTime);

        // No new id is taken while the panel is up or until more than one second has passed; e.g.
        // a check at 10.7 stores 10, so the next one runs after 11.
        if(_friendShare.active == true || Time.time - _lastDeepLinkCheckTime <= 1)
            return;
        // With the queue empty the timer is pushed two seconds ahead, so the next look is about
        // three seconds away: at 10.7 it stores 12 and waits until after 13.
        if(_deepLinkOrder.Count >0){
            // Pop takes the most recently added id; removing it from the set lets the same id be
            // queued again later.
            string id = (string)_deepLinkOrder.Pop();
            _deepLinkGroups.Remove(id);
            // Ids the mobile interface rejects are dropped without showing the panel.
            if(GameManager.GetSingleton().GetMI().isValidDeepLink(id)){
                _currentDeepLink = id;
                _friendShare.SetActiveRecursively(true);
            }
            _lastDeepLinkCheckTime = (int)Time.time;
        
        }else _lastDeepLinkCheckTime = (int)(Time.time + 2);
    }

    /// <summary>
    /// Ignores ids already pending and any new ones once 10 are pending; the stored 1 is only a
    /// marker.
    /// </summary>
    public virtual void AddDeepLinkNotify(string deepLinkId){
        if(_deepLinkGroups.ContainsKey(deepLinkId) == false && _deepLinkGroups.Count<10){
            _deepLinkGroups.Add(deepLinkId,1);
            _deepLinkOrder.Add(deepLinkId);
        }
    }

    /// <summary>
    /// Login follows visible; share and plus follow it too, or its opposite when invert is set.
    /// E.g. (false, true) hides login and shows share and plus; (false, false) hides all three.
    /// </summary>
    private void SetCenterBtnVisible(boolean visible, boolean invert) {
        boolean shareplus = (!invert) ? visible : !visible;
        this.SetLoginVisible(visible);
        this.SetShareVisible(shareplus);
        this.SetPlusVisible(shareplus);
    }
    
    /// <summary>
    /// Toggles only when the state differs, avoiding a needless recursive activation.
    /// </summary>
    private void SetLoginVisible(boolean visible) {
        if (this._loginBtn.gameObject.active != visible) this._loginBtn.gameObject.SetActiveRecursively(visible);
    }

    private void SetShareVisible(boolean visible) {
        if (this._shareBtn.gameObject.active != visible) this._shareBtn.gameObject.SetActiveRecursively(visible);
    }
    
    private void SetPlusVisible(boolean visible) {
        if (this._googlePlusBtn.gameObject.active != visible) this._googlePlusBtn.gameObject.SetActiveRecursively(visible);
    }

    /// <summary>
    /// Called with the sign-in result; applies the same button layout as OnEnable.
    /// </summary>
    public virtual void UpdateView(boolean signIn) {
        this.SetCenterBtnVisible(!signIn, true);
        this.setLeaderbtnEnable(signIn);
        // The sign-in dialog has answered, so the login button takes taps again.
        this._loginBtn.isEnabled = true;
    }
    
    public virtual void OnClickExit(GameObject obj) {
        GameManager.GetSingleton().onBackPressed();
    }
    
    /// <summary>
    /// Each level button passes its Scene_Level value as an int to StartLevel.
    /// </summary>
    public virtual void OnClickEasy(GameObject obj) {
        GameManager.GetSingleton().StartLevel((int)Scene_Level.Easy);
    }
    
    public virtual void OnClickMedium(GameObject obj) {
        GameManager.GetSingleton().StartLevel((int)Scene_Level.Medium);
    }
    
    public virtual void OnClickHard(GameObject obj) {
        GameManager.GetSingleton().StartLevel((int)Scene_Level.Hard);
    }
    
    public virtual void OnClickAirport(GameObject obj) {
        GameManager.GetSingleton().StartLevel((int)Scene_Level.Airport);
    }
    
    public virtual void OnClickBasement(GameObject obj) {
        GameManager.GetSingleton().StartLevel((int)Scene_Level.Basement);
    }
    
    public virtual void OnClickRestroom(GameObject obj) {
        GameManager.GetSingleton().StartLevel((int)Scene_Level.Restroom);
    }
    
    public virtual void OnClickHighScores(GameObject obj) {
        GameManager.GetSingleton().GetMI().showLeaderboard();
    }
    
    public virtual void OnClickMoreGames(GameObject obj) {
        GameManager.GetSingleton().GetMI().showMoreGames();
    }
    
    public virtual void onClickRate(GameObject obj) {
        GameManager.GetSingleton().GetMI().showRateView();
    }
    
    public virtual void onClickSignIn() {
        I_Mobile mi = GameManager.GetSingleton().GetMI();
        
        // Already signed in: login is swapped for share and plus without a dialog.
        if (mi.isSignedInCenter()) {
            this.SetCenterBtnVisible(false, true);
            
        } else {
            // Disabled so repeated taps cannot open more dialogs; UpdateView turns it back on.
            mi.showSignInDialog();
            this._loginBtn.isEnabled=false;
        }
    }
    
    public virtual void onClickShare() {
        I_Mobile mi = GameManager.GetSingleton().GetMI();
        
        // Signed-out taps do nothing.
        if (mi.isSignedInCenter()) mi.showShareDialog();
    }
    public virtual void onClickFriendShare() {
        // Closes the panel, forwards a non-empty id, and delays the next deep-link check by about
        // three seconds.
        _friendShare.SetActiveRecursively(false);
        if(_currentDeepLink != null && _currentDeepLink.Length > 0)
            GameManager.GetSingleton().GetMI().handleDeepLink(_currentDeepLink);
        _lastDeepLinkCheckTime = (int)(Time.time + 2);
    }
}
