/*
 * Starts up to three downloads in LoadResources and polls them in UpdateLoading, which GameManager
 * calls every frame. A promoted package's icon is read from a local file, while slide and product
 * data come from the remote data URL built from country and package name. Product data is fetched
 * only after the configured hours have passed; otherwise the mobile side refreshes it locally.
 * Each successful result is handed on and its action field cleared, so it is handled once.
 */
using System;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class RomoteResources
{
    [Serializable]
    public enum Load_Result
    {
        Noaction,
        Loading,
        Error,
        Success
    }

    private ObjectActions.WWWAction _pauseIconLoadAction;

    private ObjectActions.WWWAction _slideInfoLoadAction;

    private ObjectActions.WWWAction _productInfoLoadAction;

    private Texture2D _pauseViewIcon;

    public RomoteResources()
    {
    }

    public virtual void LoadResources()
    {
        string promApks = GameManager.GetSingleton().GetMI().getPromptApkName(2);
        string[] apks = null;
        if (Extensions.get_length(promApks) > 0)
        {
            // Splits on the '|' character, the first char of that string.
            apks = promApks.Split(("|")[0]);
        }
        if (apks != null)
        {
            // Only the first non-empty name is tried for the icon; the break stops the loop even
            // when no icon path is found.
            for (int i = 0; i < Extensions.get_length(apks); i++)
            {
                if (apks[i].Length > 0)
                {
                    string path = GameManager.GetSingleton().GetMI().getIconPath(apks[i]);
                    if (Extensions.get_length(path) > 0)
                    {
                        string wwwUrl = "file://" + path;
                        _pauseIconLoadAction = new ObjectActions.WWWAction(wwwUrl);
                    }
                    break;
                }
            }
        }
        string slideInfoUrl = string.Format(GameConfigs.RemoteDataURL + "/GameHomeAds/SlideAd/droid?country={0}&packageName={1}", GameConfigs.TargetCountry, GameConfigs.DefaultPackageName);
        if (apks != null)
        {
            for (int j = 0; j < Extensions.get_length(apks); j++)
            {
                if (apks[j].Length > 0)
                    slideInfoUrl += string.Format("&fulladPackageName{0}={1}", j, apks[j]);
            }
        }
        _slideInfoLoadAction = new ObjectActions.WWWAction(slideInfoUrl);
        long timePassed = GameManager.GetSingleton().GetMI().getUpdatedPassedTime();
        int productQueryHours = GameManager.GetSingleton().GetMI().getProductQueryHours();
        // Seconds are compared against the hours: 24 hours needs 86400 passed.
        if (timePassed >= 3600 * productQueryHours)
        {
            string productInfUrl = string.Format(GameConfigs.RemoteDataURL + "/GameHomeAds/Android/Products?country={0}&packageName={1}", GameConfigs.TargetCountry, GameConfigs.DefaultPackageName);
            _productInfoLoadAction = new ObjectActions.WWWAction(productInfUrl);
        }
        else
        {
            GameManager.GetSingleton().GetMI().updateProductDataLocal();
        }
    }

    public virtual void UpdateLoading()
    {
        // Null fields return Noaction, so cleared actions are skipped. Failed ones are not cleared
        // and are polled again each frame.
        RomoteResources.Load_Result result = (RomoteResources.Load_Result)updateLoading(_pauseIconLoadAction);
        if (result == RomoteResources.Load_Result.Success)
        {
            _pauseViewIcon = getTextureFromResult(_pauseIconLoadAction);
            _pauseIconLoadAction = null;
        }
        result = (RomoteResources.Load_Result)updateLoading(_slideInfoLoadAction);
        if (result == RomoteResources.Load_Result.Success)
        {
            string jsonStr = getTextFromResult(_slideInfoLoadAction);
            GameManager.GetSingleton().GetMI().updateSlideData(jsonStr);
            _slideInfoLoadAction = null;
        }
        result = (RomoteResources.Load_Result)updateLoading(_productInfoLoadAction);
        if (result == RomoteResources.Load_Result.Success)
        {
            string jsonStr = getTextFromResult(_productInfoLoadAction);
            GameManager.GetSingleton().GetMI().updateProductData(jsonStr);
            _productInfoLoadAction = null;
        }
    }

    private Texture2D getTextureFromResult(ObjectActions.WWWAction act)
    {
        var www = (WWW)RuntimeServices.Coerce(act.result(), typeof(WWW));
        return www.texture;
    }

    public static string getTextFromResult(ObjectActions.WWWAction act)
    {
        var www = (WWW)RuntimeServices.Coerce(act.result(), typeof(WWW));
        return www.text;
    }

    public static byte[] getBytesFromResult(ObjectActions.WWWAction act)
    {
        var www = (WWW)RuntimeServices.Coerce(act.result(), typeof(WWW));
        return www.bytes;
    }

    /// <summary>
    /// Returns 0 for no action, 1 while loading, 2 for an error and 3 for success.
    /// </summary>
    public static int updateLoading(ObjectActions.WWWAction act)
    {
        int ret;
        if (act == null)
        {
            ret = 0;
        }
        else
        {
            // The action is advanced by the frame time before being checked for completion.
            act.update(Time.deltaTime);
            if (!act.isDone())
            {
                ret = 1;
            }
            else
            {
                var www = (WWW)RuntimeServices.Coerce(act.result(), typeof(WWW));
                // A null error from WWW means success.
                ret = (www.error == null) ? 3 : 2;
            }
        }
        return ret;
    }

    /// <summary>
    /// Null until the icon download succeeds.
    /// </summary>
    public virtual Texture2D GetPauseIconTex()
    {
        return _pauseViewIcon;
    }
}
