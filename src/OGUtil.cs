using System;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using UnityEngine;

public static class OGUtil {

	// "a, b,c" -> ["a", "b", "c"]
	public static string[] ConvertStringtoStringArray(string str) {
		if (str == null) {
			return new string[0];
		}
		return str.Split(',').Select(s => s.Trim()).Where(s => s.Length > 0).ToArray();
	}

	// The smallest step not below the value (the last step for a larger value).
	public static int RoundUpToNearestNumber(int value, int[] steps) {
		foreach (int step in steps) {
			if (step >= value) {
				return step;
			}
		}
		return steps[steps.Length - 1];
	}

	/// <summary>
	/// The timing string lists seconds of app time: the first before the first show, each next one the gap after a show, the last repeating.
	/// </summary>
	public static bool CheckTimeInSecondsReached(string timingString, string identifier) {
		string[] timings = ConvertStringtoStringArray(timingString);
		if (timings.Length == 0) {
			return false;
		}
		int showCount = PlayerPrefs.GetInt(identifier + ".ShowCount");
		int lastShowTime = PlayerPrefs.GetInt(identifier + ".LastShowAppTimeInSeconds");
		return OG.Stats.AppTimeInSeconds >= lastShowTime + int.Parse(timings[Math.Min(showCount, timings.Length - 1)]);
	}

	public static void SetTimeInSecondsReached(string identifier) {
		PlayerPrefs.SetInt(identifier + ".ShowCount", PlayerPrefs.GetInt(identifier + ".ShowCount") + 1);
		PlayerPrefs.SetInt(identifier + ".LastShowAppTimeInSeconds", OG.Stats.AppTimeInSeconds);
	}

	public static string ConvertObjectToXmlString<T>(object obj, string title, bool isLog) {
		return ConvertObjectToXmlString(typeof(T), obj, title, isLog);
	}

	public static string ConvertObjectToXmlString(object obj, string title, bool isLog) {
		return ConvertObjectToXmlString(obj.GetType(), obj, title, isLog);
	}

	private static string ConvertObjectToXmlString(Type type, object obj, string title, bool isLog) {
		StringWriter writer = new StringWriter();
		new XmlSerializer(type).Serialize(writer, obj);
		if (isLog) {
			Debug.Log("[ " + title + " ]\n" + writer);
		}
		return writer.ToString();
	}

	public static void SendStatusToBackdoor(string status) {
		OG.Backdoor.Status = status;
	}

	public static void SendStatusWaitingToBackdoor() {
		SendStatusToBackdoor("Waiting ...");
	}
}
