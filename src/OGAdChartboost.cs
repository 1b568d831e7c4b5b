/*
 * Drives Chartboost through AdNetworks.Chartboost for interstitial and video ads. Awake copies the
 * app id and signature from OGKeyTech. Init subscribes with Listen, then starts the SDK with those
 * values before requesting the first interstitial and video. Each event becomes a JSON object with
 * adName, methodName and detail. That object is sent by name to an AdDelegate method on OGAdMgr's
 * GameObject, which takes the string. Pause and resume are passed to the SDK.
 */
using System.Collections.Generic;

using UnityEngine;

/// <summary>
/// Chartboost: interstitial and video. Its events reach OGAdMgr as the native plugin sends them: a JSON message to AdDelegate.
/// </summary>
public class OGAdChartboost : OGAdBase
{
    #region Properties:
    public override bool HasInterstitial
    {
        get {
            return AdNetworks.Chartboost.IsReady(AdFormat.Interstitial);
        }
    }

    public override bool HasVideo
    {
        get {
            return AdNetworks.Chartboost.IsReady(AdFormat.Video);
        }
    }
    #endregion

    #region Initialize:
    void Awake()
    {
        this.AppId = OGKeyTech.ChartboostAppId;
        this.Signature = OGKeyTech.ChartboostSignature;
    }

    public override void Init()
    {
        this.Listen(AdNetworks.Chartboost, delegate(string methodName, string detail, AdEvent adEvent)
        {
            Dictionary<string, string> dic = new Dictionary<string, string>();
            // AdName is whatever value the property holds when the event arrives; if it was never
            // set, the value is null.
            dic.Add("adName", this.AdName);
            dic.Add("methodName", methodName);
            dic.Add("detail", detail);
            // SendMessage calls every AdDelegate on that GameObject synchronously. With no
            // receiver, Unity's default option logs an error.
            OG.AdMgr.gameObject.SendMessage("AdDelegate", OGAdMgr_MiniJSON.Json.Serialize(dic));
        });
        AdNetworks.Chartboost.Start(this.AppId, this.Signature);
        this.LoadInterstitial();
        this.LoadVideo();
    }

    public override void _OnApplicationPause(bool pauseStatus)
    {
        // Forwards the app's pause state to the SDK unchanged.
        AdNetworks.Chartboost.Pause(pauseStatus);
    }
    #endregion

    #region Interstitial:
    public override void LoadInterstitial()
    {
        AdNetworks.Chartboost.Load(AdFormat.Interstitial, m_location);
    }

    public override void ShowInterstitial()
    {
        AdNetworks.Chartboost.Show(AdFormat.Interstitial);
    }
    #endregion

    #region Video:
    public override void LoadVideo()
    {
        AdNetworks.Chartboost.Load(AdFormat.Video, m_location);
    }

    public override void ShowVideo()
    {
        AdNetworks.Chartboost.Show(AdFormat.Video);
    }
    #endregion

    #region Private:
    /// <summary>
    /// Every interstitial and video load uses this one location name.
    /// </summary>
    string m_location = "Default";
    #endregion
}
