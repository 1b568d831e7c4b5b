using UnityEngine;

/// <summary>
/// Unity Ads: rewarded video. Its events reach OGAdMgr through __UnityDelegate; it loads its next video itself.
/// </summary>
public class OGAdUnity : OGAdBase
{
    #region Properties:
    public override bool HasVideo
    {
        get {
            return AdNetworks.UnityAds.IsReady(AdFormat.Video);
        }
    }
    #endregion

    #region Initialize:
    void Awake()
    {
        this.AppId = OGKeyTech.UnityAdsGameId;
    }

    public override void Init()
    {
        this.Listen(AdNetworks.UnityAds, delegate(string methodName, string detail, AdEvent adEvent)
        {
            OG.AdMgr.__UnityDelegate(methodName, detail);

            // OGAdMgr reloads only Chartboost: the next video, or again after a failure.
            if (adEvent == AdEvent.Closed)
            {
                this.LoadVideo();
            }
            else if (adEvent == AdEvent.FailedToLoad)
            {
                this.OnFailedToReceiveVideo(OGKeyTech.VideoFailReloadTimeIntervalInSecs);
            }
        });
        AdNetworks.UnityAds.Start(this.AppId);
        this.LoadVideo();
    }
    #endregion

    #region Video:
    public override void LoadVideo()
    {
        AdNetworks.UnityAds.Load(AdFormat.Video, m_placement);
    }

    public override void ShowVideo()
    {
        AdNetworks.UnityAds.Show(AdFormat.Video);
    }
    #endregion

    #region Private:
    string m_placement = "rewardedVideo";
    #endregion
}
