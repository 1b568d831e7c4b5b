/*
 * Stats model read and saved through OG.Datastore. Both date fields default to the current UTC
 * date on creation, so a fresh install counts zero days. The Rounded properties bucket raw counts
 * through OGUtil.RoundUpToNearestNumber against fixed steps, and minutes are floored from the
 * accumulated seconds.
 */
using System;
using UnityEngine;

public class OGStatsDb {

	public float accumAppTimeInSeconds;
	public int numOfDaysInstalled;
	public int numOfDaysActive;

	public DateTime dateTimeFirstActive = DateTime.UtcNow.Date; // This is for numOfDaysInstalled as device has no API for installation date
	public DateTime dateTimeLastActive = DateTime.UtcNow.Date; // This is for calculation of numOfDaysActive.

	public long lastCallbackMinute = -1;
	public long lastCallbackSecond = -1;

	public int numOfDaysInstalledRounded {
		get { return OGUtil.RoundUpToNearestNumber(numOfDaysInstalled, new int[] {0, 1, 3, 5, 10, 15, 20, 25, 30, 60, 90, 180}); }
	}

	public int numOfDaysActiveRounded {
		get { return OGUtil.RoundUpToNearestNumber(numOfDaysActive, new int[] {0, 1, 3, 5, 10, 15, 20, 25, 30, 60, 90, 180}); }
	}

	public int accumAppTimeInMinutes {
		get { return Mathf.FloorToInt(accumAppTimeInSeconds / 60); }
	}

	public int accumAppTimeInMinutesRounded {
		get { return OGUtil.RoundUpToNearestNumber(accumAppTimeInMinutes, new int[] {0, 1, 3, 5, 10, 20, 30, 60, 120, 300, 600, 1800}); }
	}
}
