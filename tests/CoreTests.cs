using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class DatastoreTests {
	/// <summary>
	/// Path of a saved model: for "GameDb" it is persistentDataPath/Datastores/GameDb.xml, which is
	/// the naming the assertions below rely on.
	/// </summary>
	static string ModelFile(string name) { return Path.Combine(Application.persistentDataPath, "Datastores", name + ".xml"); }

	[Fact]
	public void SavedModelsAreReadBackByARestartedEngine() {
		Harness.Fresh();
		Harness.StartGame();
		OG.Datastore.GetModel<GameDb>().dbSchemaVersion = 7;
		OG.Datastore.SaveModelToDisk<GameDb>();
		Assert.Contains("<dbSchemaVersion>7</dbSchemaVersion>", Singleton<OGDatastore>.Instance.__ReadModelFromDiskAsXmlString<GameDb>());

		Harness.Restart();
		Assert.Equal(7, OG.Datastore.GetModel<GameDb>().dbSchemaVersion);
		Assert.Contains("<dbSchemaVersion>7</dbSchemaVersion>", Singleton<OGDatastore>.Instance._ReadAllModelsFromDiskAsXmlString());
	}

	[Fact]
	public void PauseSavesEveryCachedModel() {
		Harness.Fresh();
		Harness.StartGame();
		OG.Datastore.GetModel<GameDb>().isVirginDb = false;
		// The file must be absent before the pause, so a file found afterwards can only have been
		// written by the OnApplicationPause handling.
		Assert.False(File.Exists(ModelFile("GameDb")));
		EngineHost.Pause(true);
		Assert.Contains("<isVirginDb>false</isVirginDb>", File.ReadAllText(ModelFile("GameDb")));
	}

	[Fact]
	public void DeleteModelAndDeleteAllClearDiskCacheAndPlayerPrefs() {
		Harness.Fresh();
		Harness.StartGame();
		OG.Datastore.GetModel<GameDb>().dbSchemaVersion = 3;
		OG.Datastore.SaveAllModelsToDisk();
		OGUtil.SetTimeInSecondsReached("Timing");
		OG.Datastore.__DeleteModelFromDisk<GameDb>();
		Assert.False(File.Exists(ModelFile("GameDb")));
		// The test expects 0 here, not the 3 that was saved, so deleting the model from disk must
		// also drop the copy held in memory.
		Assert.Equal(0, OG.Datastore.GetModel<GameDb>().dbSchemaVersion);
		// Only GameDb was deleted; the stats model written by SaveAllModelsToDisk has to survive.
		Assert.True(File.Exists(ModelFile("OGStatsDb")));

		// Click runs one frame with OnGUI and is true only if a "Reset all Data" button appeared
		// under a GUI label containing "OGDatastore".
		Assert.True(EngineHost.Click("OGDatastore", "Reset all Data"));
		Assert.False(Directory.Exists(Path.GetDirectoryName(ModelFile("GameDb"))));
		Assert.False(PlayerPrefs.HasKey("Timing.ShowCount"));
		Assert.Equal("[OGDatastore] All data reset. Please restart app.", OG.Backdoor.Status);
	}

	[Fact]
	public void AModelFileThatNoLongerDeserialisesGivesNullAndAnError() {
		Harness.Fresh();
		Directory.CreateDirectory(Path.GetDirectoryName(ModelFile("GameDb")));
		// "seven" cannot be read as the integer version field, so loading this file is meant to
		// fail.
		File.WriteAllText(ModelFile("GameDb"), "<GameDb><dbSchemaVersion>seven</dbSchemaVersion></GameDb>");
		Harness.StartGame();
		Assert.Null(OG.Datastore.GetModel<GameDb>());
		Assert.True(Harness.Logged(LogType.Error, "Failed to deserialize DB"));
	}
}

public class StatsTests {
	[Fact]
	public void TimeGrowsWithFramesAndDelegatesFireOncePerSecondAndMinute() {
		Harness.Fresh();
		Harness.StartGame();
		int seconds = 0, minutes = 0;
		Singleton<OGStats>.Instance.onEverySecondDelegate = s => seconds++;
		Singleton<OGStats>.Instance.onEveryMinuteDelegate = m => minutes++;
		// Run(61, 0.25) loops while t < 60.875, so it runs 244 frames of 0.25 s, which is exactly
		// 61 s of game time: 61 second callbacks and 1 minute callback.
		EngineHost.Run(61f, 0.25f);
		Assert.Equal(61, OG.Stats.AppTimeInSeconds);
		Assert.Equal(61, Singleton<OGStats>.Instance.SessionTimeInSeconds);
		Assert.Equal(1, Singleton<OGStats>.Instance.AppTimeInMinutes);
		Assert.Equal(61, seconds);
		Assert.Equal(1, minutes);
		// The file is expected to show 60, not the in-memory 61, because it was last written when
		// the minute came round.
		Assert.Contains("<accumAppTimeInSeconds>60", File.ReadAllText(Path.Combine(Application.persistentDataPath, "Datastores", "OGStatsDb.xml")));
	}

	[Fact]
	public void DaysInstalledAndActiveDaysComeFromTheDates() {
		Harness.Fresh();
		Harness.StartGame();
		OGStatsDb db = OG.Stats.db;
		// First active 12 days ago gives 12 days installed; rounding up to the next step gives 15.
		db.dateTimeFirstActive = DateTime.UtcNow.Date.AddDays(-12);
		db.dateTimeLastActive = DateTime.UtcNow.Date.AddDays(-1);
		OG.Datastore.SaveModelToDisk<OGStatsDb>();
		Harness.Restart();
		Assert.Equal(12, OG.Stats.db.numOfDaysInstalled);
		Assert.Equal(15, OG.Stats.db.numOfDaysInstalledRounded);

		// Two pause and resume cycles on the same day must leave the active-day count at 1, so a
		// resume on a day already counted adds nothing.
		EngineHost.Pause(true);
		EngineHost.Pause(false);
		Assert.Equal(1, OG.Stats.db.numOfDaysActive);
		EngineHost.Pause(true);
		EngineHost.Pause(false);
		Assert.Equal(1, OG.Stats.db.numOfDaysActive);
	}

	[Fact]
	public void PauseStopsTheClockAndResumeStartsANewSession() {
		Harness.Fresh();
		Harness.StartGame();
		// Each Run(5) here is 40 frames of 0.125 s. The 5 s run while paused must not count, so
		// app time is 5 + 2 = 7 and the session, restarted by the resume, is 2.
		EngineHost.Run(5f);
		EngineHost.Pause(true);
		EngineHost.Run(5f);
		Assert.Equal(5, OG.Stats.AppTimeInSeconds);
		EngineHost.Pause(false);
		EngineHost.Run(2f);
		Assert.Equal(7, OG.Stats.AppTimeInSeconds);
		Assert.Equal(2, Singleton<OGStats>.Instance.SessionTimeInSeconds);
	}

	[Fact]
	public void PrintStatsLogsTheFigures() {
		Harness.Fresh();
		Harness.StartGame();
		// 130 frames of 1 s gives 2 whole minutes, which rounds up to the step 3.
		EngineHost.Run(130f, 1f);
		Assert.True(EngineHost.Click("OGDatastore", "Print OG Stats"));
		Assert.True(Harness.Logged(LogType.Log, "accumAppTimeInMinutes=[ 2 minutes ]"));
		Assert.Equal(3, OG.Stats.db.accumAppTimeInMinutesRounded);
		Assert.Equal("OGStats printed on log. See log.", OG.Backdoor.Status);
	}

	[Fact]
	public void RoundingGivesTheSmallestStepNotBelowTheValue() {
		int[] steps = { 0, 1, 3, 5, 10 };
		// With steps 0, 1, 3, 5 and 10: 0 stays 0, 2 goes to the next step 3, 5 equals a step and
		// stays 5, and 40 lies past the last step and gives 10.
		Assert.Equal(0, OGUtil.RoundUpToNearestNumber(0, steps));
		Assert.Equal(3, OGUtil.RoundUpToNearestNumber(2, steps));
		Assert.Equal(5, OGUtil.RoundUpToNearestNumber(5, steps));
		Assert.Equal(10, OGUtil.RoundUpToNearestNumber(40, steps));
	}
}

public class TimingTests {
	[Fact]
	public void TheTimingStringSpacesTheShowsInAppTime() {
		Harness.Fresh();
		Harness.StartGame();
		// With "10,20,5", the first show is due after 10 s. Each SetTimeInSecondsReached then
		// starts the next gap: 20 s (false at 19, true at 20), then 5 s. Right after the third
		// set, the check is false again, and an empty timing string is never due.
		Assert.False(OGUtil.CheckTimeInSecondsReached("10,20,5", "Id"));
		EngineHost.Run(10f);
		Assert.True(OGUtil.CheckTimeInSecondsReached("10,20,5", "Id"));
		OGUtil.SetTimeInSecondsReached("Id");
		EngineHost.Run(19f);
		Assert.False(OGUtil.CheckTimeInSecondsReached("10,20,5", "Id"));
		EngineHost.Run(1f);
		Assert.True(OGUtil.CheckTimeInSecondsReached("10,20,5", "Id"));
		OGUtil.SetTimeInSecondsReached("Id");
		EngineHost.Run(5f);
		Assert.True(OGUtil.CheckTimeInSecondsReached("10,20,5", "Id"));
		OGUtil.SetTimeInSecondsReached("Id");
		Assert.False(OGUtil.CheckTimeInSecondsReached("10,20,5", "Id"));
		Assert.False(OGUtil.CheckTimeInSecondsReached("", "Other"));
	}
}
