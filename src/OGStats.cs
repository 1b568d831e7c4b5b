/*
 * Tracks app and session play time for the OGStats singleton and keeps the totals in an OGStatsDb
 * model loaded from OG.Datastore. Init must run first, because Update does nothing while _db is
 * null. While the app is not paused, Update adds unscaled frame time, fires the per-second and
 * per-minute delegates once per new whole value, and saves all models at each new minute.
 * _OnApplicationPause resets session time on resume and counts a new active day when the UTC date
 * has moved on.
 */
using System;
using UnityEngine;

/// <summary>
/// OGStats is for normal Unity games only, so no need for Native IL2CPP stuffs.
/// </summary>
public class OGStats : Singleton<OGStats>, IOGStats {

	private bool m_logEnabled;

	public delegate void OnEveryMinuteDelegate(int appTimeInMinute);
	public delegate void OnEverySecondDelegate(int appTimeInSecond);

	private OGStatsDb _db;

	private float sessionTimeInSeconds;
	private bool isAppPaused;
	
	public bool LogEnabled {
		get { return m_logEnabled; }
		set { m_logEnabled = value; }
	}
	
	public OGStatsDb db {
		get { return _db; }
	}

#region Public Methods
	public void Init() {
		_db = OG.Datastore.GetModel<OGStatsDb>();

		// Counts days since first activity by UTC calendar date, and clamps to 0 if the device
		// clock now reads earlier than the stored date; for example, first activity three days ago
		// gives 3.
		_db.numOfDaysInstalled = (DateTime.UtcNow.Date - _db.dateTimeFirstActive.Date).Days;
		if (_db.numOfDaysInstalled < 0) {
			_db.numOfDaysInstalled = 0;
		}

		OG.Datastore.SaveModelToDisk<OGStatsDb>();

		if (m_logEnabled) UnityEngine.Debug.LogFormat("OGStats :: Init Successful!\n");
	}

#endregion Public Methods


#region OGBackdoor methods
	public void _PrintOGConstant() {
		UnityEngine.Debug.Log(OGKeyUtil.PrintOGConstant());

		OGUtil.SendStatusToBackdoor("OG Constants printed on log. See log.");
	}

	public void PrintStats() {
		UnityEngine.Debug.LogFormat("Printing OGStats...\n\n" +
			"========== OGSTATS - APP STATS ==========\n\n" + 
			"accumAppTimeInSeconds=[ " + Mathf.FloorToInt(_db.accumAppTimeInSeconds) + " seconds ]\n" +
			"accumAppTimeInMinutes=[ " + _db.accumAppTimeInMinutes + " minutes ]\n" + 
			"numOfDaysInstalled=[ " + _db.numOfDaysInstalled + " days ]\n" + 
			"numOfDaysActive=[ " + _db.numOfDaysActive + " days ]\n\n" +
			"========== OGSTATS - Game Stats ========== \n\n" +
			OGUtil.ConvertObjectToXmlString<OGStatsDb>(_db, null, false) + 
			"\n\n\n");

		OGUtil.SendStatusToBackdoor("OGStats printed on log. See log.");
	}
	#endregion OGBackdoor methods
	
	public int SessionTimeInSeconds {
		get { return Mathf.FloorToInt(sessionTimeInSeconds); }
	}
	
	public int AppTimeInSeconds {
		get {
			return Mathf.FloorToInt(_db.accumAppTimeInSeconds); 
		}
	}

	public int AppTimeInMinutes {
		get { 
			return Mathf.FloorToInt( _db.accumAppTimeInSeconds / 60);
		}
	}
	
	public int SessionTimeInMinutes {
		get { return Mathf.FloorToInt(sessionTimeInSeconds / 60); }
	}

	public OnEverySecondDelegate onEverySecondDelegate {
		set;
		get;
	}

	public OnEveryMinuteDelegate onEveryMinuteDelegate {
		set;
		get;
	}

	void Update() {
		if (isAppPaused == false && _db != null) {
			_db.accumAppTimeInSeconds += Time.unscaledDeltaTime;
			sessionTimeInSeconds += Time.unscaledDeltaTime;
			
			// lastCallbackSecond and lastCallbackMinute start at -1 and persist, so second 0 and
			// minute 0 also fire. Comparing whole values fires each callback at most once per
			// frame, even when a long frame skips several units. For example, going from 59.9 s to
			// 60.1 s fires the second callback with 60 and the minute callback with 1.
			if (AppTimeInSeconds > OG.Stats.db.lastCallbackSecond) {
				OG.Stats.db.lastCallbackSecond = AppTimeInSeconds;
				if (onEverySecondDelegate != null) onEverySecondDelegate(AppTimeInSeconds);
			}

			if (AppTimeInMinutes > OG.Stats.db.lastCallbackMinute) {
				OG.Stats.db.lastCallbackMinute = AppTimeInMinutes;
				if (onEveryMinuteDelegate != null) onEveryMinuteDelegate(AppTimeInMinutes);

				// Save models to disk every minute
				OG.Datastore.SaveAllModelsToDisk();
			}
		}
	}

	public void _OnApplicationPause(bool pauseStatus) {
		isAppPaused = pauseStatus;
		if (!isAppPaused) {
			sessionTimeInSeconds = 0;
			if (DateTime.UtcNow.Date > _db.dateTimeLastActive.Date) {
				_db.numOfDaysActive++;
				_db.dateTimeLastActive = DateTime.UtcNow.Date;
				OG.Datastore.SaveModelToDisk<OGStatsDb>();
			}
		}
	}
}
