using UnityEngine;

/// <summary>
/// Design events for the analytics service: the id is the parts joined by ':'.
/// </summary>
public class OGAnalytics : Singleton<OGAnalytics>
{
	private const string OnlyOnceKeyPrefix = "OGAnalytics.OnlyOnce.";

	#region Design Events
	public void DesignEventSplitNTimes(string part1, string part2, string part3, int value) {
		string eventId = part1 + ":" + part2 + ":" + part3;
		Analytics.NewDesignEvent(eventId, value);
	}

	/// <summary>
	/// Sends the event only the first time for this key, ever (kept in PlayerPrefs).
	/// </summary>
	public void DesignEventOnlyOnce(string key, string part1, string part2, string part3, int value) {
		string prefKey = OnlyOnceKeyPrefix + key;
		if (PlayerPrefs.HasKey(prefKey)) return;
		PlayerPrefs.SetInt(prefKey, 1);
		DesignEventSplitNTimes(part1, part2, part3, value);
	}
	#endregion
}
