/*
 * Common base for the ad network components. Subclasses override only the virtual load and show
 * hooks for the formats they serve. Listen subscribes to an AdNetwork's Events and turns each
 * format and event pair into an OGAdCallback name through CallbackName. It then hands that name to
 * the subclass's send delegate. OnFailedToReceiveInterstitial and OnFailedToReceiveVideo wait the
 * given seconds in a coroutine and then call the subclass's LoadInterstitial or LoadVideo.
 * Subclasses fill the protected-set ids in their own Awake.
 */
using System.Collections;
using System.Reflection;

using UnityEngine;

/// <summary>
/// Base of the ad networks that OGAdMgr drives: each subclass serves some of banner, interstitial and video,
/// and reports its network's events back to OGAdMgr by OGAdCallback name.
/// </summary>
public class OGAdBase : MonoBehaviour
{
    #region Properties:
    public string AdName { get; set; }
    public OGAdPosition OGAdPosition { get; set; }
    public bool EnableAd { get; set; }

    // Set by OGAdMgr when the banner has loaded.
    public bool HasBanner { get; set; }
    /// <summary>
    /// False by default, so a network that does not override it never reports interstitials, and
    /// the same holds for HasVideo.
    /// </summary>
    public virtual bool HasInterstitial { get { return false; } }
    public virtual bool HasVideo { get { return false; } }

    public string BannerId { get; protected set; }
    public string InterstitialId { get; protected set; }
    public string AppId { get; protected set; }
    public string Signature { get; protected set; }
    #endregion

    #region Methods:
    /// <summary>
    /// Each hook is an empty default. Calling a format a network does not serve does nothing rather
    /// than failing, and only Chartboost overrides the pause hook.
    /// </summary>
    public virtual void Init() {}

    public virtual void LoadBanner() {}
    public virtual void ShowBanner() {}
    public virtual void HideBanner() {}

    public virtual void LoadInterstitial() {}
    public virtual void ShowInterstitial() {}

    public virtual void LoadVideo() {}
    public virtual void ShowVideo() {}

    public virtual void _OnApplicationPause(bool pauseStatus) {}

    /// <summary>
    /// Each call starts its own coroutine, which waits secs seconds and then reloads.
    /// </summary>
    public void OnFailedToReceiveInterstitial(int secs)
    {
        if (OG.AdMgr.LogEnabled)
        {
            Debug.LogFormat("[{0}] {1} {2}", this.GetType(), MethodBase.GetCurrentMethod(), "Load again in " + secs + " s.");
        }
        this.StartCoroutine(this.LoadInterstitialAfter(secs));
    }

    public void OnFailedToReceiveVideo(int secs)
    {
        if (OG.AdMgr.LogEnabled)
        {
            Debug.LogFormat("[{0}] {1} {2}", this.GetType(), MethodBase.GetCurrentMethod(), "Load again in " + secs + " s.");
        }
        this.StartCoroutine(this.LoadVideoAfter(secs));
    }
    #endregion

    #region Protected:
    // The OGAdCallback name of a network event, or null when OGAdMgr has no callback for it.
    protected static string CallbackName(AdFormat format, AdEvent adEvent)
    {
        OGAdCallback callback;
        // The first matching pair wins. For example, Banner with Clicked gives OnBannerAdOpened.
        // Pairs not listed, such as Interstitial with Loaded, fall to the final else and give
        // null.
        if (format == AdFormat.Banner && adEvent == AdEvent.Loaded) callback = OGAdCallback.OnBannerAdLoaded;
        else if (format == AdFormat.Banner && adEvent == AdEvent.FailedToLoad) callback = OGAdCallback.OnBannerAdFailedToLoad;
        else if (format == AdFormat.Banner && adEvent == AdEvent.Clicked) callback = OGAdCallback.OnBannerAdOpened;
        else if (format == AdFormat.Interstitial && adEvent == AdEvent.FailedToLoad) callback = OGAdCallback.OnInterstitialAdFailedToLoad;
        else if (format == AdFormat.Interstitial && adEvent == AdEvent.Opened) callback = OGAdCallback.OnInterstitialAdOpened;
        else if (format == AdFormat.Interstitial && adEvent == AdEvent.Closed) callback = OGAdCallback.OnInterstitialAdClosed;
        else if (format == AdFormat.Video && adEvent == AdEvent.FailedToLoad) callback = OGAdCallback.OnVideoAdFailedToLoad;
        else if (format == AdFormat.Video && adEvent == AdEvent.Opened) callback = OGAdCallback.OnVideoAdOpened;
        else if (format == AdFormat.Video && adEvent == AdEvent.Closed) callback = OGAdCallback.OnVideoAdClosed;
        else if (format == AdFormat.Video && adEvent == AdEvent.Rewarded) callback = OGAdCallback.OnVideoAdCompleteWithReward;
        else return null;
        // An enum's ToString gives the member name, such as "OnInterstitialAdClosed", which is the
        // string the receivers get.
        return callback.ToString();
    }

    // Passes each event of the network that OGAdMgr has a callback for on to send; an ad of an ended game stops listening.
    protected void Listen(AdNetwork network, System.Action<string, string, AdEvent> send)
    {
        // Declared as null first so the lambda can refer to itself when it unsubscribes.
        System.Action<AdFormat, AdEvent, string> handler = null;
        handler = delegate(AdFormat format, AdEvent adEvent, string detail)
        {
            // Unity's overloaded equality makes a destroyed component compare equal to null. The
            // handler therefore removes itself on the first event after the component is
            // destroyed.
            if (this == null)
            {
                network.Events -= handler;
                return;
            }
            string methodName = CallbackName(format, adEvent);
            if (methodName != null)
            {
                // adEvent goes along with the name so a subclass can act on the raw event, as
                // OGAdUnity does to reload.
                send(methodName, detail, adEvent);
            }
            else if (OG.AdMgr.LogEnabled)
            {
                Debug.LogFormat("[{0}] {1} {2} {3}", this.GetType(), format, adEvent, detail);
            }
        };
        network.Events += handler;
    }
    #endregion

    #region Private:
    IEnumerator LoadInterstitialAfter(int secs)
    {
        // WaitForSeconds counts scaled game time, so the wait does not advance while
        // Time.timeScale is 0.
        yield return new WaitForSeconds(secs);
        this.LoadInterstitial();
    }

    IEnumerator LoadVideoAfter(int secs)
    {
        yield return new WaitForSeconds(secs);
        this.LoadVideo();
    }
    #endregion
}
