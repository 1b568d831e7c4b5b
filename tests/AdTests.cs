using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class AdTests {
	static int LoadsOf(AdNetwork network, AdFormat format) { return network.Loads.Count(f => f == format); }

	/// <summary>
	/// The folder may not exist yet. CreateDirectory does nothing when it already does. The file is
	/// written before StartGame so the enable string is read at start-up.
	/// </summary>
	static void SaveEnableStringOnDisk(string enable) {
		string file = Path.Combine(Application.persistentDataPath, "OGRemote", "RemoteConfig.xml");
		Directory.CreateDirectory(Path.GetDirectoryName(file));
		RemoteConfig config = new RemoteConfig { ConfigSource = "live", OGAdMgrAndroidAdEnableString = enable };
		File.WriteAllText(file, OGUtil.ConvertObjectToXmlString(config, null, false));
	}

	[Fact]
	public void InitStartsOnlyTheEnabledNetworksAndAdmobStaysOffAfterRemoveAds() {
		Harness.Fresh();
		SaveEnableStringOnDisk("OGAdAdmob,OGAdUnity");
		Harness.StartGame();
		// Only networks named in the enable string load. Chartboost is left out, so it must record
		// no load at all.
		Assert.Equal(1, LoadsOf(AdNetworks.Admob, AdFormat.Interstitial));
		Assert.Equal(1, LoadsOf(AdNetworks.UnityAds, AdFormat.Video));
		Assert.Empty(AdNetworks.Chartboost.Loads);

		OG.AdMgr.DisableBannerAndInterstitial();
		// Admob's log is emptied so that any Admob load after the restart would show up. This
		// proves the remove-ads state survives a restart.
		AdNetworks.Admob.Loads.Clear();
		Harness.Restart();
		Assert.Empty(AdNetworks.Admob.Loads);
		// Unity video loads once per start, so two starts give 2.
		Assert.Equal(2, LoadsOf(AdNetworks.UnityAds, AdFormat.Video));
		// Click returns false once the Admob banner button is no longer offered.
		Assert.False(EngineHost.Click("OGAdMgr", "Show Banner Admob"));
	}

	[Fact]
	public void BannerShowsOnTimingHidesRefreshesOnTheClockAndReportsClicks() {
		Harness.Fresh();
		Harness.StartGame();
		int clicks = 0;
		OG.AdMgr.OnBannerClick = () => clicks++;
		// "0,20" means the first show is due at 0 s of app time and the next one 20 s after that
		// show.
		OG.Remote.Config.OGAdMgrBannerShowTimingString = "0,20";
		OG.AdMgr.ShowBannerIfConditionsAndTimingOk();
		Assert.True(AdNetworks.Admob.BannerOnScreen);
		Assert.True(AdNetworks.Admob.ClickBanner());
		Assert.Equal(1, clicks);

		OG.AdMgr.HideBanner();
		Assert.False(AdNetworks.Admob.BannerVisible);
		// 19 s after the recorded show is one second short of the 20 s gap.
		EngineHost.Run(19f);
		OG.AdMgr.ShowBannerIfConditionsAndTimingOk();
		Assert.False(AdNetworks.Admob.BannerVisible);
		EngineHost.Run(1f);
		OG.AdMgr.ShowBannerIfConditionsAndTimingOk();
		Assert.True(AdNetworks.Admob.BannerOnScreen);

		// A refresh reloads even while a banner is on screen, and the banner stays visible through
		// the reload.
		OG.AdMgr.RefreshBannerIfNeeded();
		OG.AdMgr.RefreshBannerIfNeeded();
		Assert.Equal(2, LoadsOf(AdNetworks.Admob, AdFormat.Banner));
		Assert.True(AdNetworks.Admob.BannerOnScreen);
	}

	[Fact]
	public void BannerGoesOnlyToANetworkOfTheOrderAndANotYetLoadedOneAppearsOnRefresh() {
		Harness.Fresh();
		Harness.StartGame();
		// The order names only Chartboost, so no banner goes to Admob even though it is enabled.
		OG.Remote.Config.OGAdMgrBannerOrderString = "OGAdChartboost";
		OG.AdMgr.ShowBannerIfConditionsAndTimingOk();
		Assert.False(AdNetworks.Admob.BannerVisible);
		Assert.False(OG.AdMgr.IsShowingBannerAd);

		AdNetworks.Admob.NoFill = true;
		// The refresh fails for lack of fill, so the Admob banner asked for next has nothing
		// loaded to show.
		OG.AdMgr.RefreshBannerIfNeeded();
		OG.Remote.Config.OGAdMgrBannerOrderString = "OGAdAdmob";
		OG.AdMgr.ShowBannerIfConditionsAndTimingOk();
		Assert.False(AdNetworks.Admob.BannerOnScreen);
		AdNetworks.Admob.NoFill = false;
		// Once a refresh loads it, the banner that was asked for earlier appears without another
		// show call.
		Assert.True(EngineHost.Click("OGAdMgr", "Refresh Banner"));
		Assert.True(AdNetworks.Admob.BannerOnScreen);
	}

	[Fact]
	public void AutoRefreshReloadsTheBannerEveryIntervalOfGameTimeAndStopsAfterRemoveAds() {
		Harness.Fresh();
		Harness.StartGame();
		// The interval is in game time. With 10, the reloads come at 10 s and 20 s, and 9.5 s is
		// still short of the first.
		OG.AdMgr.StartCoroutine(OG.AdMgr.AutoRefreshBannerCoroutine(10));
		OG.AdMgr.RefreshBannerIfNeeded();
		EngineHost.Run(9.5f);
		Assert.Equal(1, LoadsOf(AdNetworks.Admob, AdFormat.Banner));
		EngineHost.Run(0.5f);
		Assert.Equal(2, LoadsOf(AdNetworks.Admob, AdFormat.Banner));
		EngineHost.Run(10f);
		Assert.Equal(3, LoadsOf(AdNetworks.Admob, AdFormat.Banner));

		OG.AdMgr.DisableBannerAndInterstitial();
		// The baseline is taken one interval after the purchase. From then on, 30 s must add no
		// reloads.
		EngineHost.Run(10f);
		int loads = LoadsOf(AdNetworks.Admob, AdFormat.Banner);
		EngineHost.Run(30f);
		Assert.Equal(loads, LoadsOf(AdNetworks.Admob, AdFormat.Banner));
	}

	[Fact]
	public void InterstitialGoesDownTheOrderAndRecordsTheTimingOnlyWhenOneShows() {
		Harness.Fresh();
		AdNetworks.Admob.NoFill = true;
		Harness.StartGame();
		int shows = 0, hides = 0;
		OG.AdMgr.OnInterstitialShow = () => shows++;
		OG.AdMgr.OnInterstitialHide = () => hides++;
		// At the default timing, no interstitial is due before 30 s of app time.
		EngineHost.Run(29f);
		Assert.False(OG.AdMgr.ShowInterstitialIfConditionsAndTimingOk());
		EngineHost.Run(1f);
		OG.Remote.Config.OGAdMgrInterstitialOrderString = "OGAdAdmob";
		// Admob has no fill, so an order with only Admob shows nothing even though the timing is
		// reached.
		Assert.False(OG.AdMgr.ShowInterstitialIfConditionsAndTimingOk());

		OG.Remote.Config.OGAdMgrInterstitialOrderString = "OGAdAdmob,OGAdChartboost";
		// Admob has nothing loaded, so the order falls through to Chartboost.
		Assert.True(OG.AdMgr.ShowInterstitialIfConditionsAndTimingOk());
		Assert.Equal(AdFormat.Interstitial, AdNetworks.Chartboost.Showing);
		Assert.Equal(1, shows);
		Assert.True(AdNetworks.Chartboost.Close());
		Assert.Equal(1, hides);
		Assert.True(AdNetworks.Chartboost.IsReady(AdFormat.Interstitial));
		// Chartboost is ready again, so this refusal comes from the timing that restarted at the
		// show.
		Assert.False(OG.AdMgr.ShowInterstitialIfConditionsAndTimingOk());
	}

	[Fact]
	public void FailedInterstitialLoadsAreRetriedOnGameTimeAndAClosedOneLoadsTheNextOfItsNetwork() {
		Harness.Fresh();
		AdNetworks.Admob.NoFill = true;
		AdNetworks.Chartboost.NoFill = true;
		Harness.StartGame();
		int interval = OGKeyTech.InterstitialFailReloadTimeIntervalInSecs;
		// Each network logs one failed load at start. The retry comes only once the full interval
		// of game time has passed.
		EngineHost.Run(interval - 1);
		Assert.Equal(1, LoadsOf(AdNetworks.Admob, AdFormat.Interstitial));
		Assert.Equal(1, LoadsOf(AdNetworks.Chartboost, AdFormat.Interstitial));
		EngineHost.Run(1f);
		Assert.Equal(2, LoadsOf(AdNetworks.Admob, AdFormat.Interstitial));
		Assert.Equal(2, LoadsOf(AdNetworks.Chartboost, AdFormat.Interstitial));

		AdNetworks.Admob.NoFill = false;
		AdNetworks.Chartboost.NoFill = false;
		// The third load of each network now fills, so both are ready.
		EngineHost.Run(interval);
		Assert.True(AdNetworks.Admob.IsReady(AdFormat.Interstitial));
		Assert.True(AdNetworks.Chartboost.IsReady(AdFormat.Interstitial));
		Assert.True(OG.AdMgr.ShowInterstitialIfConditionsAndTimingOk());
		Assert.Equal(AdFormat.Interstitial, AdNetworks.Admob.Showing);
		Assert.True(AdNetworks.Admob.Close());
		// Closing Admob's interstitial loads its next one. Chartboost was not shown, so it stays
		// at 3.
		Assert.Equal(4, LoadsOf(AdNetworks.Admob, AdFormat.Interstitial));
		Assert.Equal(3, LoadsOf(AdNetworks.Chartboost, AdFormat.Interstitial));
	}

	[Fact]
	public void VideoGoesDownTheOrderFiresItsEventsAndAFailedChartboostLoadIsRetried() {
		Harness.Fresh();
		AdNetworks.Chartboost.NoFill = true;
		Harness.StartGame();
		int shows = 0, completes = 0, hides = 0;
		OG.AdMgr.OnVideoShow = () => shows++;
		OG.AdMgr.OnVideoComplete = () => completes++;
		OG.AdMgr.OnVideoHide = () => hides++;
		Assert.True(OG.AdMgr.HasVideo());
		// Set before the show so that Unity's reload after the finished video fails and leaves no
		// video.
		AdNetworks.UnityAds.NoFill = true;
		OG.AdMgr.ShowVideo();
		Assert.True(AdNetworks.UnityAds.FinishVideo());
		Assert.Equal(new[] { 1, 1, 1 }, new[] { shows, completes, hides });
		Assert.False(OG.AdMgr.HasVideo());

		AdNetworks.Chartboost.NoFill = false;
		// The failed Chartboost load is retried after 30 s of game time.
		EngineHost.Run(29f);
		Assert.False(OG.AdMgr.HasVideo());
		EngineHost.Run(1f);
		Assert.True(OG.AdMgr.HasVideo());
		OG.AdMgr.ShowVideo();
		// Closing without finishing fires show and hide but no complete, so the counts become 2,
		// 1, 2.
		Assert.True(AdNetworks.Chartboost.Close());
		Assert.Equal(new[] { 2, 1, 2 }, new[] { shows, completes, hides });
		Assert.True(AdNetworks.Chartboost.IsReady(AdFormat.Video));
	}

	[Fact]
	public void AfterTheRemoveAdsPurchaseNoBannerNorInterstitialButVideoStill() {
		Harness.Fresh();
		Harness.StartGame();
		EngineHost.Run(30f);
		OG.AdMgr.ShowBannerIfConditionsAndTimingOk();
		OG.AdMgr.DisableBannerAndInterstitial();
		Assert.False(AdNetworks.Admob.BannerVisible);
		Assert.False(OG.AdMgr.IsShowingBannerAd);

		OG.AdMgr.ShowBannerIfConditionsAndTimingOk();
		OG.AdMgr.RefreshBannerIfNeeded();
		Assert.False(AdNetworks.Admob.BannerVisible);
		Assert.Equal(1, LoadsOf(AdNetworks.Admob, AdFormat.Banner));
		Assert.False(OG.AdMgr.ShowInterstitialIfConditionsAndTimingOk());
		Assert.Null(AdNetworks.Admob.Showing);
		Assert.Null(AdNetworks.Chartboost.Showing);
		// The remove-ads purchase leaves video untouched.
		OG.AdMgr.ShowVideo();
		Assert.Equal(AdFormat.Video, AdNetworks.UnityAds.Showing);
	}

	[Fact]
	public void BackdoorPrintsAdInfoAndPauseReachesChartboost() {
		Harness.Fresh();
		// Without fill, Unity's line in the printed info reads False.
		AdNetworks.UnityAds.NoFill = true;
		Harness.StartGame();
		Assert.True(EngineHost.Click("OGAdMgr", "Print Info"));
		Assert.True(Harness.Logged(LogType.Log, "Admob Has Interstitial [True]"));
		Assert.True(Harness.Logged(LogType.Log, "Chartboost Has Video [True]"));
		Assert.True(Harness.Logged(LogType.Log, "Unity HasVideo [False]"));

		EngineHost.Pause(true);
		Assert.True(AdNetworks.Chartboost.Paused);
		EngineHost.Pause(false);
		Assert.False(AdNetworks.Chartboost.Paused);
	}
}
