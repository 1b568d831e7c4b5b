/// <summary>
/// The remote config from the OG server; its defaults are the local config.
/// </summary>
public class RemoteConfig {
	public bool InReview = false;
	/// <summary>
	/// Marks that these values are the built-in defaults and not an answer from the server.
	/// </summary>
	public string ConfigSource = OGRemote.ConfigSourceLocal;
	public int ConfigVersion = 1;
	public int OGRemoteConfigRefreshRateInHours = 4;

	// OGAdMgr
	public string OGAdMgrAndroidAdEnableString = "OGAdAdmob,OGAdChartboost,OGAdUnity";
	public string OGAdMgrBannerShowTimingString = "0";
	public string OGAdMgrBannerOrderString = "OGAdAdmob";
	public int OGAdMgrBannerAutoRefreshIntervalInSeconds = 30;
	/// <summary>
	/// Read the way OGUtil.CheckTimeInSecondsReached reads a timing string, "30,60" means the first
	/// show at 30 seconds of app time and then 60 seconds after each show.
	/// </summary>
	public string OGAdMgrInterstitialShowTimingString = "30,60";
	public string OGAdMgrInterstitialOrderString = "OGAdAdmob,OGAdChartboost";
	public string OGAdMgrVideoOrderString = "OGAdUnity,OGAdChartboost";

	// OGFacebook
	public int OGFacebookRequestMeGapInHours = 1;
	public int OGFacebookNumOfFriendsRequest = 100;
	public int OGFacebookNumOfAppRequest = 50;

	// OGRateUs
	public string OGRateUsInReviewShowTimingString = "60,300";
	public string OGRateUsShowTimingStringForV4 = "120,600";
}
