/// <summary>
/// The ad networks of OGAdMgr, by the names used in the remote config strings.
/// </summary>
public enum OGAdName
{
    OGAdAdmob,
    OGAdChartboost,
    OGAdUnity
}

public enum OGAdPosition
{
    BottomCentered
}

/// <summary>
/// The callbacks that the ad networks report to OGAdMgr.AdDelegate, by name.
/// </summary>
public enum OGAdCallback
{
    OnBannerAdLoaded,
    OnBannerAdFailedToLoad,
    OnBannerAdOpened,
    OnBannerAdLeftApplication,
    OnInterstitialAdFailedToLoad,
    OnInterstitialAdOpened,
    OnInterstitialAdClosed,
    OnVideoAdFailedToLoad,
    OnVideoAdOpened,
    OnVideoAdClosed,
    OnVideoAdCompleteWithReward
}

public delegate void OGAdMgrDelegate();
