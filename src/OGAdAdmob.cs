/*
 * Drives the Admob network through AdNetworks.Admob, for banner and interstitial ads only. Awake
 * copies both ad unit ids from OGKeyTech, so they are in place before Init runs. Init subscribes
 * to the network's events with Listen, then starts one banner load and one interstitial load.
 * LoadBanner clears HasBanner before each load.
 */
using UnityEngine;

/// <summary>
/// Admob: banner and interstitial. Its events reach OGAdMgr through __AdmobAdDelegate.
/// </summary>
public class OGAdAdmob : OGAdBase
{
    #region Properties:
    public override bool HasInterstitial
    {
        get {
            // The network is asked each time; nothing here caches readiness.
            return AdNetworks.Admob.IsReady(AdFormat.Interstitial);
        }
    }
    #endregion

    #region Initialize:
    void Awake()
    {
        this.BannerId = OGKeyTech.AdmobBannerId;
        this.InterstitialId = OGKeyTech.AdmobInterstitialId;
    }

    public override void Init()
    {
        // The AdEvent is dropped here, so only the callback name and the detail reach OGAdMgr.
        this.Listen(AdNetworks.Admob, delegate(string methodName, string detail, AdEvent adEvent)
        {
            OG.AdMgr.__AdmobAdDelegate(methodName, detail);
        });
        this.LoadBanner();
        this.LoadInterstitial();
    }
    #endregion

    #region Banner:
    public override void LoadBanner()
    {
        this.HasBanner = false;
        // Passes the enum member's name, for example "BottomCentered".
        AdNetworks.Admob.BannerPosition = this.OGAdPosition.ToString();
        AdNetworks.Admob.Load(AdFormat.Banner, this.BannerId);
    }

    public override void ShowBanner()
    {
        AdNetworks.Admob.Show(AdFormat.Banner);
    }

    public override void HideBanner()
    {
        AdNetworks.Admob.HideBanner();
    }
    #endregion

    #region Interstitial:
    public override void LoadInterstitial()
    {
        AdNetworks.Admob.Load(AdFormat.Interstitial, this.InterstitialId);
    }

    public override void ShowInterstitial()
    {
        AdNetworks.Admob.Show(AdFormat.Interstitial);
    }
    #endregion
}
