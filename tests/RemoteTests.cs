/*
 * Tests OGRemote config loading: download when the server holds a newer version, reuse of an equal
 * on-disk copy, fallback to the local config when the server lacks the key, and the backdoor
 * actions; BackdoorTests checks that each manager's section runs its actions. The refresh delegate
 * is set after StartGame and caught on the following frame, reporting true for a new version and
 * false for a debug re-download of the same one.
 */
using System.IO;
using UnityEngine;
using Xunit;

public class RemoteTests {
	static readonly string ConfigFile = Path.Combine(Application.persistentDataPath, "OGRemote", "RemoteConfig.xml");

	/// <summary>
	/// File.WriteAllText does not create folders, so the directory is created first.
	/// </summary>
	static void SaveConfigOnDisk(int version) {
		Directory.CreateDirectory(Path.GetDirectoryName(ConfigFile));
		File.WriteAllText(ConfigFile, OGUtil.ConvertObjectToXmlString(new RemoteConfig { ConfigSource = "live", ConfigVersion = version }, null, false));
	}

	[Fact]
	public void AStaleConfigIsDownloadedSavedAndReportedAsANewVersion() {
		Harness.Fresh();
		Harness.ServeConfig("live", 9, inReview: true);
		Harness.StartGame();
		bool? isNewVersion = null;
		Singleton<OGRemote>.Instance.onRemoteConfigRefreshedDelegate = v => isNewVersion = v;
		EngineHost.Frame();
		Assert.True(isNewVersion);
		Assert.Equal(9, OG.Remote.Config.ConfigVersion);
		Assert.True(OG.Remote.Config.InReview);
		Assert.Contains("<ConfigVersion>9</ConfigVersion>", File.ReadAllText(ConfigFile));

		// After restart version 9 is read back from the saved file.
		Harness.Restart();
		Assert.Equal(9, OG.Remote.Config.ConfigVersion);
	}

	[Fact]
	public void AFreshConfigOnDiskIsUsedWithoutDownloadUnlessDebug() {
		Harness.Fresh();
		SaveConfigOnDisk(5);
		Harness.ServeConfig("live", 5);
		Harness.StartGame();
		bool? isNewVersion = null;
		Singleton<OGRemote>.Instance.onRemoteConfigRefreshedDelegate = v => isNewVersion = v;
		EngineHost.Run(1f);
		Assert.Equal(5, OG.Remote.Config.ConfigVersion);
		// Disk and server both hold version 5, so nothing is downloaded and the delegate never
		// fires.
		Assert.Null(isNewVersion);

		// In debug the same version is downloaded anyway and reported as not new.
		OGKeyTech.IsDebug = true;
		Harness.Restart();
		Singleton<OGRemote>.Instance.onRemoteConfigRefreshedDelegate = v => isNewVersion = v;
		EngineHost.Frame();
		Assert.False(isNewVersion);
	}

	[Fact]
	public void AKeyTheServerDoesNotHaveKeepsTheCurrentConfig() {
		Harness.Fresh();
		Harness.StartGame();
		bool called = false;
		Singleton<OGRemote>.Instance.onRemoteConfigRefreshedDelegate = v => called = true;
		EngineHost.Frame();
		Assert.False(called);
		// With no served config the local config stays, nothing is written and a warning is
		// logged.
		Assert.Equal(OGRemote.ConfigSourceLocal, OG.Remote.Config.ConfigSource);
		Assert.False(File.Exists(ConfigFile));
		Assert.True(Harness.Logged(LogType.Warning, "not found in OGServer"));
	}

	[Fact]
	public void BackdoorDownloadsStagingLoadsLocalPrintsAndClears() {
		Harness.Fresh();
		Harness.ServeConfig("staging", 12);
		Harness.StartGame();
		Assert.True(EngineHost.Click("OGRemoteConfig", "Download Staging"));
		EngineHost.Run(1f);
		Assert.Equal("staging", OG.Remote.Config.ConfigSource);
		Assert.Equal("[OGRemote] :: Config downloaded.", OG.Backdoor.Status);

		Assert.True(EngineHost.Click("OGRemoteConfig", "Print Current Remote Config"));
		Assert.True(Harness.Logged(LogType.Log, "CONFIG FROM [ staging ]"));
		Assert.True(EngineHost.Click("OGRemoteConfig", "Copy Remote Config for Upload"));
		// The copied output carries ConfigSource local even though the current config came from
		// staging.
		Assert.True(Harness.Logged(LogType.Log, "<ConfigSource>local</ConfigSource>"));

		Assert.True(EngineHost.Click("OGRemoteConfig", "Load Local"));
		Assert.Equal(OGRemote.ConfigSourceLocal, OG.Remote.Config.ConfigSource);
		Assert.True(File.Exists(ConfigFile));
		Assert.True(EngineHost.Click("OGRemoteConfig", "Reset Data"));
		Assert.False(File.Exists(ConfigFile));
		Assert.Equal("OGRemote Data Reset!", OG.Backdoor.Status);
	}
}

/// <summary>
/// Every section's log toggle reports True on first click from a fresh start; an entry name absent
/// from a section makes Click return false.
/// </summary>
public class BackdoorTests {
	[Fact]
	public void EveryManagerRegistersItsSectionAndAClickRunsItsAction() {
		Harness.Fresh();
		Harness.StartGame();
		Assert.True(EngineHost.Click("OGDatastore", "Print all Db"));
		Assert.Equal("Data printed on log. See log.", OG.Backdoor.Status);
		Assert.True(EngineHost.Click("OGRemoteConfig", "Enable/Disable Logs"));
		Assert.Equal("Remote Log Enabled = True", OG.Backdoor.Status);
		Assert.True(EngineHost.Click("OGAdMgr", "Enable/Disable Logs"));
		Assert.Equal("AdMgr Log Enabled = True", OG.Backdoor.Status);
		Assert.True(EngineHost.Click("OGFacebook", "Enable/Disable Logs"));
		Assert.Equal("Facebook Log Enabled = True", OG.Backdoor.Status);
		Assert.True(EngineHost.Click("OGRateUs", "Enable/Disable Logs"));
		Assert.Equal("RateUs Log Enabled = True", OG.Backdoor.Status);
		Assert.False(EngineHost.Click("OGRateUs", "Print all Db"));
	}
}
