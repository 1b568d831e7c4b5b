using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

using UnityEngine;

/// <summary>
/// Owns one child component per ad network (Admob, Chartboost, Unity), created in Init. It picks
/// which network serves each ad type from remote-config order lists and turns network callbacks
/// into the OnXxx delegates. Every public entry point is gated on OGKey.EnableTech.
/// </summary>
public class OGAdMgr : Singleton<OGAdMgr>, IOGAdMgr
{
    //=================== Properties:
    bool m_logEnabled = false;
    public bool LogEnabled
    {
        get {
            return m_logEnabled;
        }
        set {
            m_logEnabled = value;
        }
    }

    //=================== Initialize:
    public void Init(OGAdPosition adPosition)
    {
        // With tech disabled no network objects are created and m_admob, m_chartboost and m_unity
        // stay null. The public show, refresh and disable methods check EnableTech before touching
        // them.
        if (OGKey.EnableTech == false) {
            return;
        }

        m_adPosition = adPosition;

        GameObject gameObj;
        //-------------------- Admob:
        gameObj = new GameObject();
        gameObj.AddComponent<OGAdAdmob>();
        // Child object name is "~" plus the type name, e.g. "~OGAdAdmob".
        gameObj.name = (@"~" + typeof(OGAdAdmob));
        gameObj.transform.parent = this.gameObject.transform;
        m_admob = gameObj.GetComponent<OGAdAdmob>();
        // AdName is the enum member's name. Remote-config lists and callback payloads must spell
        // it the same way, or the network never matches.
        m_admob.AdName = OGAdName.OGAdAdmob.ToString();
        m_admob.OGAdPosition = m_adPosition;

        //-------------------- Chartboost:
        gameObj = new GameObject();
        gameObj.AddComponent<OGAdChartboost>();
        gameObj.name = (@"~" + typeof(OGAdChartboost));
        gameObj.transform.parent = this.gameObject.transform;
        m_chartboost = gameObj.GetComponent<OGAdChartboost>();
        m_chartboost.AdName = OGAdName.OGAdChartboost.ToString();
        m_chartboost.OGAdPosition = m_adPosition;

        //-------------------- Unity:
        gameObj = new GameObject();
        gameObj.AddComponent<OGAdUnity>();
        gameObj.name = (@"~" + typeof(OGAdUnity));
        gameObj.transform.parent = this.gameObject.transform;
        m_unity = gameObj.GetComponent<OGAdUnity>();
        m_unity.AdName = OGAdName.OGAdUnity.ToString();
        m_unity.OGAdPosition = m_adPosition;

        //-------------------- Check enable ad:
        string enableString = OG.Remote.Config.OGAdMgrAndroidAdEnableString;
        // Each entry of the enable list turns on the network whose AdName it equals. Unknown
        // entries are ignored and duplicates are harmless. A null or empty list turns nothing on
        // here.
        string[] enableStringList = OGUtil.ConvertStringtoStringArray(enableString);
        if (enableStringList != null && enableStringList.Length > 0)
        {
            OGAdBase currAd = null;
            for (int i = 0; i < enableStringList.Length; ++i)
            {
                string e = enableStringList[i];

                // Admob:
                currAd = m_admob;
                if (e.CompareTo(currAd.AdName) == 0)
                {
                    currAd.EnableAd = true;
                    // An entry can equal at most one AdName, so the remaining comparisons are
                    // skipped.
                    continue;
                }
                // Chartboost:
                currAd = m_chartboost;
                if (e.CompareTo(currAd.AdName) == 0)
                {
                    currAd.EnableAd = true;
                    continue;
                }
                // Unity:
                currAd = m_unity;
                if (e.CompareTo(currAd.AdName) == 0)
                {
                    currAd.EnableAd = true;
                    continue;
                }
            }
        }

        // if already buy remove ad IAP -> disable Admob
        if (this.IsDisableBannerAndInterstitial == true) {
            m_admob.EnableAd = false;
        }

        //-------------------- Initialize:
        if (m_admob.EnableAd) {
            m_admob.Init();
        }
        if (m_chartboost.EnableAd) {
            m_chartboost.Init();
        }
        if (m_unity.EnableAd) {
            m_unity.Init();
        }

    }
        
    //=================== Banner:
    public bool IsShowingBannerAd
    {
        get {
            return m_isShowingBanner;
        }
    }

    bool m_isShowingBanner = false;

    public void ShowBannerIfConditionsAndTimingOk()
    {
        if (OGKey.EnableTech == false)
        {
            if (this.LogEnabled)
            {
                Debug.LogFormat("[{0}] {1} {2}", this.GetType(), MethodBase.GetCurrentMethod(), "Tech disable.");
            }
            return;
        }

        if (this.IsDisableBannerAndInterstitial == true)
        {
            if (this.LogEnabled)
            {
                Debug.LogFormat("[{0}] {1} {2}", this.GetType(), MethodBase.GetCurrentMethod(), "Aleardy buy remove ads.");
            }
            return;
        }

        // The same key is passed to both the timing check and the timestamp update, so they refer
        // to one stored time.
        string remoteConfigKeyForBannerShowTimingId = "OGAdMgrBannerShowTimingId";

        if (OGUtil.CheckTimeInSecondsReached(OG.Remote.Config.OGAdMgrBannerShowTimingString, remoteConfigKeyForBannerShowTimingId) == false)
        {
            if (this.LogEnabled)
            {
                Debug.LogFormat("[{0}] {1} {2}", this.GetType(), MethodBase.GetCurrentMethod(), "Timing is not ok to show banner.");
            }
            return;
        }
        // The time is recorded before ShowBanner, so it counts as a banner attempt even when no
        // network has a banner loaded.
        OGUtil.SetTimeInSecondsReached(remoteConfigKeyForBannerShowTimingId);
        this.ShowBanner(m_adPosition, 0);
    }

    public void HideBanner()
    {
        // The flag is cleared even when Admob was never created.
        m_isShowingBanner = false;
        if (m_admob != null)
        {
            m_admob.HideBanner();
        }
    }

    public void RefreshBannerIfNeeded()
    {
        if (OGKey.EnableTech == false) {
            return;
        }
        if (this.IsDisableBannerAndInterstitial == true) {
            return;
        }
        // Once the auto-refresh coroutine has started, it owns banner reloading and this manual
        // path does nothing.
        if (m_enableAutoRefreshBanner == true) {
            return;
        }

        this.RefreshBannerIfLongerThan(OG.Remote.Config.OGAdMgrBannerAutoRefreshIntervalInSeconds);
    }

    bool m_enableAutoRefreshBanner = false;

    /// <summary>
    /// Must be run with StartCoroutine. It sets the auto-refresh flag and nothing shown clears it.
    /// Each tick calls RefreshBannerIfLongerThan with interval 0, so every pass reloads. For
    /// example, intervalInSeconds = 30 reloads about every 30 s until remove-ads is bought.
    /// </summary>
    public IEnumerator AutoRefreshBannerCoroutine(int intervalInSeconds)
    {
        if (OGKey.EnableTech == false) {
            yield break;
        }

        m_enableAutoRefreshBanner = true;
        while (this.IsDisableBannerAndInterstitial == false)
        {
            yield return new WaitForSeconds(intervalInSeconds);
            this.RefreshBannerIfLongerThan();
        }
    }

    /// <summary>
    /// MinValue makes the first refresh pass its time check.
    /// </summary>
    System.DateTime m_lastRefreshBannerDT = System.DateTime.MinValue;

    //=================== Interstitial:
    public bool ShowInterstitialIfConditionsAndTimingOk()
    {
        bool isShow = false;

        if (OGKey.EnableTech == false)
        {
            if (this.LogEnabled)
            {
                Debug.LogFormat("[{0}] {1} {2}", this.GetType(), MethodBase.GetCurrentMethod(), "Tech disable.");
            }
            return isShow;
        }

        if (this.IsDisableBannerAndInterstitial == true)
        {
            if (this.LogEnabled)
            {
                Debug.LogFormat("[{0}] {1} {2}", this.GetType(), MethodBase.GetCurrentMethod(), "Aleardy buy remove ads.");
            }
            return isShow;
        }

        string remoteConfigKeyForInterstitialShowTimingId = "OGAdMgrInterstitialShowTimingId";

        if (OGUtil.CheckTimeInSecondsReached(OG.Remote.Config.OGAdMgrInterstitialShowTimingString, remoteConfigKeyForInterstitialShowTimingId) == false)
        {
            if (this.LogEnabled)
            {
                Debug.LogFormat("[{0}] {1} {2}", this.GetType(), MethodBase.GetCurrentMethod(), "Timing is not ok to show interstitial.");
            }
            return isShow;
        }
        // Timing is checked before showing, but the time is stored only when a network actually
        // showed. A call where nothing was ready leaves the next call free to try again at once.
        isShow = this.ShowInterstitial(0);

        if (isShow == true)
        {
            OGUtil.SetTimeInSecondsReached(remoteConfigKeyForInterstitialShowTimingId);
        }
        else
        {
            if (this.LogEnabled)
            {
                Debug.LogFormat("[{0}] {1} {2}", this.GetType(), MethodBase.GetCurrentMethod(), "No interstitial show.");
            }
        }
        return isShow;
    }

    //=================== Video:
    public bool HasVideo()
    {
        // True if Unity or Chartboost is enabled and reports a loaded video. Admob is not
        // consulted, and the order of the two checks does not change the result.
        bool result = false;
        if (OGKey.EnableTech)
        {
            bool hasVideo = false;
            OGAdBase currAd = m_unity;
            if (currAd != null && currAd.EnableAd == true)
            {
                hasVideo = currAd.HasVideo;
                if (hasVideo == true)
                {
                    result = true;
                }
            }

            currAd = m_chartboost;
            if (currAd != null && currAd.EnableAd == true)
            {
                hasVideo = currAd.HasVideo;
                if (hasVideo == true)
                {
                    result = true;
                }
            }
        }
        return result;
    }

    public void ShowVideo()
    {
        this.ShowVideo(0);
    }

    /// <summary>
    /// The banner is hidden before the flag is persisted. With tech disabled nothing is hidden or
    /// saved.
    /// </summary>
    public void DisableBannerAndInterstitial() {
        if (OGKey.EnableTech) {
            this.HideBanner();
            this.IsDisableBannerAndInterstitial = true;
        }
    }

    //=================== Method:
    public OGAdMgrDelegate OnBannerClick {get; set;}
    public OGAdMgrDelegate OnInterstitialShow {get; set;}
    public OGAdMgrDelegate OnInterstitialHide {get; set;}
    public OGAdMgrDelegate OnVideoShow {get; set;}
    public OGAdMgrDelegate OnVideoHide {get; set;}
    public OGAdMgrDelegate OnVideoComplete {get; set;}

    // Remove Ad:
    bool IsDisableBannerAndInterstitial {
        get {
            // The datastore model is fetched on first use and cached in m_db for later reads and
            // writes.
            if (m_db == null) {
                m_db = OG.Datastore.GetModel<OGAdMgrDb>();
            }
            return m_db.isDisableBannerAndInterstitial;
        }
        set {
            if (m_db == null) {
                m_db = OG.Datastore.GetModel<OGAdMgrDb>();
            }
            m_db.isDisableBannerAndInterstitial = true;
            OG.Datastore.SaveModelToDisk<OGAdMgrDb>();
        }
    }
        
    #region Private:
    //=================== Variables:
    OGAdPosition m_adPosition = OGAdPosition.BottomCentered;
    OGAdAdmob m_admob;
    OGAdChartboost m_chartboost;
    OGAdUnity m_unity;
    OGAdMgrDb m_db;

    //=================== Private Methods:
    #region Callback:
    void AdDelegate(string jsonString)
    {
        // The payload must be a JSON object with "adName" and "methodName"; a missing key throws
        // from the indexer. "detail" is read only for the failure, reward and Log cases.
        // methodName is matched against OGAdCallback member names.
        Dictionary<string, object> ret = OGAdMgr_MiniJSON.Json.Deserialize(jsonString) as Dictionary<string, object>;

        string adName = ret["adName"] as string;
        string methodName = ret["methodName"] as string;
        string detail = string.Empty;
        if (methodName == OGAdCallback.OnBannerAdLoaded.ToString())
        {
            // Admob:
            if (adName == m_admob.AdName)
            {
                // Only Admob's banner readiness is tracked. ShowBanner(OGAdBase) requires
                // HasBanner before showing.
                m_admob.HasBanner = true;
            }
        }
        else if (methodName == OGAdCallback.OnBannerAdFailedToLoad.ToString())
        {
            detail = "error: " + (ret["detail"] as string);
        }
        else if (methodName == OGAdCallback.OnBannerAdOpened.ToString() || methodName == OGAdCallback.OnBannerAdLeftApplication.ToString())
        {
            if (OnBannerClick != null)
            {
                OnBannerClick();
            }
        }
        else if (methodName == OGAdCallback.OnInterstitialAdFailedToLoad.ToString())
        {
            detail = "error: " + (ret["detail"] as string);
            if (adName == m_admob.AdName)
            {
                // The network that failed gets the retry interval from OGKeyTech. Failures from
                // any other network are only logged.
                m_admob.OnFailedToReceiveInterstitial(OGKeyTech.InterstitialFailReloadTimeIntervalInSecs);
            }
            else if (adName == m_chartboost.AdName)
            {
                m_chartboost.OnFailedToReceiveInterstitial(OGKeyTech.InterstitialFailReloadTimeIntervalInSecs);
            }
        }
        else if (methodName == OGAdCallback.OnInterstitialAdOpened.ToString())
        {
            if (OnInterstitialShow != null)
            {
                OnInterstitialShow();
            }
        }
        else if (methodName == OGAdCallback.OnInterstitialAdClosed.ToString())
        {
            if (OnInterstitialHide != null)
            {
                OnInterstitialHide();
            }
            if (adName == m_admob.AdName)
            {
                // The closing network starts loading its next interstitial, so one is ready for
                // the next show.
                m_admob.LoadInterstitial();
            }
            else if (adName == m_chartboost.AdName)
            {
                m_chartboost.LoadInterstitial();
            }
        }
        else if (methodName == OGAdCallback.OnVideoAdFailedToLoad.ToString())
        {
            if (adName == m_chartboost.AdName)
            {
                m_chartboost.OnFailedToReceiveVideo(OGKeyTech.VideoFailReloadTimeIntervalInSecs);
            }
            detail = "error: " + (ret["detail"] as string);
        }
        else if (methodName == OGAdCallback.OnVideoAdOpened.ToString())
        {
            if (OnVideoShow != null)
            {
                OnVideoShow();
            }
        }
        else if (methodName == OGAdCallback.OnVideoAdClosed.ToString())
        {
            if (OnVideoHide != null)
            {
                OnVideoHide();
            }
            if (adName == m_chartboost.AdName)
            {
                // Chartboost reloads after a video closes. Unity is not asked to reload here.
                m_chartboost.LoadVideo();
            }
        }
        else if (methodName == OGAdCallback.OnVideoAdCompleteWithReward.ToString())
        {
            if (OnVideoComplete != null)
            {
                OnVideoComplete();
            }
            detail = "reward: " + (ret["detail"] as string);
        }

        // "Log" is checked after the callback chain. Its text comes from detail and is printed
        // without the callback prefix.
        if (methodName == "Log")
        {
            detail = ret["detail"] as string;
            if (this.LogEnabled)
            {
                Debug.LogFormat("[{0}] {1} {2}", adName, methodName, detail);
            }
        }
        else
        {
            if (this.LogEnabled)
            {
                Debug.LogFormat("<<<<< [Callback] {0} {1} {2}", adName, methodName, detail);
            }
        }
    }
    #endregion

    #region Banner:
    /// <summary>
    /// Hides the current banner first, then walks the banner order list from startIndex. Only
    /// entries equal to Admob's name can match, and the first network that shows wins.
    /// </summary>
    void ShowBanner(OGAdPosition adPosition, int startIndex)
    {
        this.HideBanner();

        m_adPosition = adPosition;
        m_isShowingBanner = false;
        string[] bannerOrderStringList = OGUtil.ConvertStringtoStringArray(OG.Remote.Config.OGAdMgrBannerOrderString);
        if (bannerOrderStringList != null && bannerOrderStringList.Length > 0)
        {
            OGAdBase currAd = null;

            for (int i = startIndex; i < bannerOrderStringList.Length; ++i)
            {
                string e = bannerOrderStringList[i];
                currAd = m_admob;
                if (m_isShowingBanner == false && currAd != null && e.CompareTo(currAd.AdName) == 0)
                {
                    m_isShowingBanner = this.ShowBanner(currAd);
                    if (m_isShowingBanner)
                    {
                        break;
                    }
                }
            }

            // Index 0 exists because the list was checked to be non-empty.
            string firstBannerOrder = bannerOrderStringList[0];

            // Fallback: if nothing showed and the first order entry is Admob and Admob is enabled,
            // ShowBanner is called without checking HasBanner, and the banner counts as showing.
            if (m_isShowingBanner == false)
            {
                currAd = m_admob;
                if (currAd != null && currAd.EnableAd == true && m_isShowingBanner == false && firstBannerOrder.CompareTo(currAd.AdName) == 0)
                {
                    currAd.ShowBanner();
                    m_isShowingBanner = true;
                }
            }

            if (m_isShowingBanner == true)
            {
                if (m_logEnabled)
                {
                    Debug.LogFormat("[{0}] ShowBanner name:{1}", this.GetType().Name, currAd.AdName);
                }
            }
            else
            {
                if (m_logEnabled)
                {
                    Debug.LogFormat("[{0}] No Ad Show", this.GetType().Name);
                }
            }
        }
    }

    bool ShowBanner(OGAdBase currAd)
    {
        if (currAd == null)
        {
            if (this.LogEnabled)
            {
                Debug.LogFormat("[{0}] {1} {2}", this.GetType().Name, currAd.AdName, "is null.");
            }
            return false;
        }

        if (currAd.EnableAd == false)
        {
            if (this.LogEnabled)
            {
                Debug.LogFormat("[{0}] {1} {2}", this.GetType().Name, currAd.AdName, "is disable Ad.");
            }
            return false;
        }
        if (currAd.HasBanner == false)
        {
            if (this.LogEnabled)
            {
                Debug.LogFormat("[{0}] {1} {2}", this.GetType().Name, currAd.AdName, "no banner.");
            }
            return false;
        }

        currAd.ShowBanner();
        return true;
    }

    void RefreshBannerIfLongerThan(int intervalInSeconds = 0)
    {
        // With the last refresh at time T and an interval of 60, the next load happens at T+60 s
        // or later. An interval of 0 always loads.
        if (System.DateTime.Now >= m_lastRefreshBannerDT.AddSeconds(intervalInSeconds))
        {
            // The timestamp advances even when Admob is disabled, so the interval also restarts in
            // that case.
            m_lastRefreshBannerDT = System.DateTime.Now;
            OGAdBase currAd = m_admob;
            if (currAd != null && currAd.EnableAd == true)
            {
                currAd.LoadBanner();
            }
        }
    }
    #endregion

    #region Interstitial:
    void LoadInterstitial()
    {
        OGAdBase currAd = m_admob;
        if (currAd != null && currAd.EnableAd == true)
        {
            currAd.LoadInterstitial();
        }

        currAd = m_chartboost;
        if (currAd != null && currAd.EnableAd == true)
        {
            currAd.LoadInterstitial();
        }
    }

    /// <summary>
    /// Walks the interstitial order list from startIndex, matching Admob and Chartboost by name.
    /// The first network with a loaded interstitial shows it and stops the walk.
    /// </summary>
    bool ShowInterstitial(int startIndex)
    {
        bool isShow = false;

        string[] interstitialOrderStringList = OGUtil.ConvertStringtoStringArray(OG.Remote.Config.OGAdMgrInterstitialOrderString);
        if (interstitialOrderStringList.Length > 0)
        {
            OGAdBase currAd = null;

            for (int i = startIndex; i < interstitialOrderStringList.Length; ++i)
            {
                string e = interstitialOrderStringList[i];
                currAd = m_admob;
                if (currAd != null && e.CompareTo(currAd.AdName) == 0 && isShow == false)
                {
                    isShow = this.ShowInterstitial(currAd);
                    if (isShow == true)
                    {
                        break;
                    }
                }
                currAd = m_chartboost;
                if (currAd != null && e.CompareTo(currAd.AdName) == 0 && isShow == false)
                {
                    isShow = this.ShowInterstitial(currAd);
                    if (isShow == true)
                    {
                        break;
                    }
                }
            }

            if (isShow == true)
            {
                if (m_logEnabled)
                {
                    Debug.LogFormat("[{0}] Show Interstitial name:{1}", this.GetType().Name, currAd.AdName);
                }
            }
        }
        return isShow;
    }

    /// <summary>
    /// A network must be non-null, enabled and report a loaded interstitial. Only then is
    /// ShowInterstitial called and true returned.
    /// </summary>
    bool ShowInterstitial(OGAdBase currAd)
    {
        if (currAd == null)
        {
            if (this.LogEnabled)
            {
                Debug.LogFormat("[{0}] {1} {2}", this.GetType().Name, currAd.AdName, "is null.");
            }
            return false;
        }

        if (currAd.EnableAd == false)
        {
            if (this.LogEnabled)
            {
                Debug.LogFormat("[{0}] {1} {2}", this.GetType().Name, currAd.AdName, "is disable Ad.");
            }
            return false;
        }

        if (currAd.HasInterstitial == false)
        {
            if (this.LogEnabled)
            {
                Debug.LogFormat("[{0}] {1} {2}", this.GetType().Name, currAd.AdName, "no interstitial.");
            }
            return false;
        }

        currAd.ShowInterstitial();
        return true;
    }
    #endregion

    #region Video:
    void LoadVideo()
    {
        // Only Chartboost is loaded here. Unity is not loaded through this method.
        m_chartboost.LoadVideo();
    }

    /// <summary>
    /// Walks the video order list from startIndex, matching Unity and Chartboost. The first network
    /// with a loaded video shows it.
    /// </summary>
    void ShowVideo(int startIndex)
    {
        bool isShow = false;
        string videoOrderString = OG.Remote.Config.OGAdMgrVideoOrderString;
        string[] videoOrderStringList = OGUtil.ConvertStringtoStringArray(videoOrderString);
        if (videoOrderStringList.Length > 0)
        {
            OGAdBase currAd = null;
            for (int i = startIndex; i < videoOrderStringList.Length; ++i)
            {
                string e = videoOrderStringList[i];
                currAd = m_unity;
                if (currAd != null && e.CompareTo(currAd.AdName) == 0 && isShow == false)
                {
                    isShow = this.ShowVideo(currAd);
                    if (isShow == true)
                    {
                        break;
                    }
                }
                currAd = m_chartboost;
                if (currAd != null && e.CompareTo(currAd.AdName) == 0 && isShow == false)
                {
                    isShow = this.ShowVideo(currAd);
                    if (isShow == true)
                    {
                        break;
                    }
                }
            }

            if (isShow == true)
            {
                if (m_logEnabled)
                {
                    Debug.LogFormat("[{0}] Show Video name:{1}", this.GetType().Name, currAd.AdName);
                }
            }
        }
    }

    bool ShowVideo(OGAdBase currAd)
    {
        if (currAd == null)
        {
            if (this.LogEnabled)
            {
                Debug.LogFormat("[{0}] {1} {2}", this.GetType().Name, currAd.AdName, "is null.");
            }
            return false;
        }

        if (currAd.EnableAd == false)
        {
            if (this.LogEnabled)
            {
                Debug.LogFormat("[{0}] {1} {2}", this.GetType().Name, currAd.AdName, "is disable Ad.");
            }
            return false;
        }

        if (currAd.HasVideo == false)
        {
            if (this.LogEnabled)
            {
                Debug.LogFormat("[{0}] {1} {2}", this.GetType().Name, currAd.AdName, "no video.");
            }
            return false;
        }

        currAd.ShowVideo();
        return true;
    }
    #endregion

    /// <summary>
    /// Adds debug-menu buttons. The unconditional show and refresh buttons call the private methods
    /// directly, bypassing the EnableTech, remove-ads and timing checks.
    /// </summary>
    public void _RegisterBackdoor()
    {
        OG.Backdoor.AddTitle("[ OGAdMgr ]");
        OG.Backdoor.AddButton("Enable/Disable Logs", delegate() {
            OG.AdMgr.LogEnabled = !OG.AdMgr.LogEnabled;
            OGUtil.SendStatusToBackdoor("AdMgr Log Enabled = " + OG.AdMgr.LogEnabled);
        });

        OG.Backdoor.AddButton("Print Info", delegate()
        {
            Debug.Log(
                "[OGAdMgr] Print Info " + "\n\n" +
                "Admob " + "Enable" + " [" + m_admob.EnableAd + "]" + "\n" +
                "Admob " + "Banner ID" + " [" + m_admob.BannerId + "]" + "\n" +
                "Admob " + "Interstitial Id" + " [" + m_admob.InterstitialId + "]" + "\n" +
                "Admob " + "Has Banner" + " [" + m_admob.HasBanner + "]" + "\n" +
                "Admob " + "Has Interstitial" + " [" + m_admob.HasInterstitial + "]" + "\n" +
                
                "\n" +
                
                "Chartboost " + "Enable" + " [" + m_chartboost.EnableAd + "]" + "\n" +
                "Chartboost " + "App Id" + " [" + m_chartboost.AppId + "]" + "\n" +
                "Chartboost " + "Signature" + " [" + m_chartboost.Signature + "]" + "\n" +
                "Chartboost " + "Has Interstitial" + " [" + m_chartboost.HasInterstitial + "]" + "\n" +
                "Chartboost " + "Has Video" + " [" + m_chartboost.HasVideo + "]" + "\n" +

                "\n" +

                "Unity " + "Enable" + " [" + m_unity.EnableAd + "]" + "\n" +
                "Unity " + "Id" + " [" + m_unity.AppId + "]" + "\n" +
                "Unity " + "HasVideo" + " [" + m_unity.HasVideo + "]" + "\n"
            );
        });

        OG.Backdoor.AddButton("Show Banner (無條件)", delegate()
        {
            this.ShowBanner(m_adPosition, 0);
        });

        OG.Backdoor.AddButton("Show Banner (Conditions & Timed)", OG.AdMgr.ShowBannerIfConditionsAndTimingOk);

        OG.Backdoor.AddButton("Hide Banner", OG.AdMgr.HideBanner);

        OG.Backdoor.AddButton("Refresh Banner", delegate()
        {
            this.RefreshBannerIfLongerThan(0);
        });

        OG.Backdoor.AddSpacing();

        OG.Backdoor.AddButton("Show Interstitial (無條件)", delegate()
        {
            this.ShowInterstitial(0);
        });

        OG.Backdoor.AddButton("Show Interstitial (Conditions & Timed)", delegate()
        {
            // Interstitial:
            OG.AdMgr.ShowInterstitialIfConditionsAndTimingOk();
        });

        OG.Backdoor.AddButton("Load Interstitial", OG.AdMgr.LoadInterstitial);

        OG.Backdoor.AddSpacing();

        OG.Backdoor.AddButton("Show Video", delegate()
        {
            // Video:
            this.ShowVideo(0);
        });

        OG.Backdoor.AddButton("Load Video", delegate()
        {
            // Video
            this.LoadVideo();
        });

        OG.Backdoor.AddSpacing();

        // Per-network buttons are added only for networks enabled when this runs, so it must be
        // called after Init to list any of them.
        if (m_admob != null && m_admob.EnableAd == true) {
            OG.Backdoor.AddButton("Show Banner Admob", delegate() {
                this.ShowBanner(m_admob);
            });

            OG.Backdoor.AddButton("Show Interstitial Admob", delegate() {
                this.ShowInterstitial(m_admob);
            });
        }

        if (m_chartboost != null && m_chartboost.EnableAd == true) {
            OG.Backdoor.AddButton("Show Interstitial Chartboost", delegate() {
                this.ShowInterstitial(m_chartboost);
            });

            OG.Backdoor.AddButton("Show Video Chartboost", delegate() {
                this.ShowVideo(m_chartboost);
            });
        }

        if (m_unity != null && m_unity.EnableAd == true) {
            OG.Backdoor.AddButton("Show Video Unity", delegate() {
                this.ShowVideo(m_unity);
            });
        }

        OG.Backdoor.AddSpacing();
    }

    #region For Android:
    /// <summary>
    /// These wrap the arguments into the same JSON shape the string handler parses, so both
    /// callback paths share one dispatch.
    /// </summary>
    public void __AdmobAdDelegate(string methodName, string detail)
    {
        this.AdDelegate(m_admob.AdName, methodName, detail);
    }

    public void __UnityDelegate(string methodName, string detail)
    {
        this.AdDelegate(m_unity.AdName, methodName, detail);
    }

    void AdDelegate(string adName, string methodName, string detail)
    {
        Dictionary<string, string> dic = new Dictionary<string, string>();
        dic.Add("adName", adName);
        dic.Add("methodName", methodName);
        dic.Add("detail", detail);
        this.AdDelegate(OGAdMgr_MiniJSON.Json.Serialize(dic));
    }
    #endregion
    #endregion
    
    public void _OnApplicationPause(bool pauseStatus)
    {
        // Only Chartboost receives pause state.
        if (m_chartboost != null)
        {
            m_chartboost._OnApplicationPause(pauseStatus);
        }
    }
}
