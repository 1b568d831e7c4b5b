using System;
using UnityEngine;

/// <summary>
/// The device's native UI: alerts, keyboard and app store, handed on to the device.
/// </summary>
public class OGNativeHelper : Singleton<OGNativeHelper>
{
	public delegate void OnAlertDismissed(int buttonIndex);
	public delegate void OnKeyboardDone(string text);

	private bool m_logEnabled = false;

	#region Alert
	/// <summary>
	/// Shows an alert with two buttons; callback gets 0 for cancelButton, 1 for okButton.
	/// </summary>
	public void ShowAlert(string title, string message, string cancelButton, string okButton, OnAlertDismissed callback) {
		if (m_logEnabled) Debug.Log("[OGNativeHelper] ShowAlert :: title=[ " + title + " ], buttons=[ " + cancelButton + " | " + okButton + " ]");
		Device.ShowAlert(title, message, new string[] { cancelButton, okButton }, callback == null ? null : new Action<int>(callback));
	}

	public void ShowAlert(string title, string message, string button) {
		if (m_logEnabled) Debug.Log("[OGNativeHelper] ShowAlert :: title=[ " + title + " ], button=[ " + button + " ]");
		Device.ShowAlert(title, message, new string[] { button }, null);
	}
	#endregion

	#region Keyboard
	public void OpenKeyboard(string prefill, OnKeyboardDone callback) {
		if (m_logEnabled) Debug.Log("[OGNativeHelper] OpenKeyboard :: prefill=[ " + prefill + " ]");
		Device.OpenKeyboard(prefill, callback == null ? null : new Action<string>(callback));
	}
	#endregion

	#region App Store
	public void OpenDeviceAppStore(string appleAppId, string androidPackageName) {
		if (m_logEnabled) Debug.Log("[OGNativeHelper] OpenDeviceAppStore :: appleAppId=[ " + appleAppId + " ], androidPackageName=[ " + androidPackageName + " ]");
		Device.OpenAppStore(appleAppId, androidPackageName);
	}
	#endregion
}
