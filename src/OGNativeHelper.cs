using System;
using UnityEngine;

/// <summary>
/// The device's native UI: alerts, keyboard and app store, handed on to the device.
/// </summary>
public class OGNativeHelper : Singleton<OGNativeHelper>
{
	public delegate void OnAlertDismissed(int buttonIndex);
	public delegate void OnKeyboardDone(string text);

	#region Alert
	/// <summary>
	/// Shows an alert with two buttons; callback gets 0 for cancelButton, 1 for okButton.
	/// </summary>
	public void ShowAlert(string title, string message, string cancelButton, string okButton, OnAlertDismissed callback) {
		Device.ShowAlert(title, message, new string[] { cancelButton, okButton }, callback == null ? null : new Action<int>(callback));
	}

	public void ShowAlert(string title, string message, string button) {
		Device.ShowAlert(title, message, new string[] { button }, null);
	}
	#endregion

	#region Keyboard
	public void OpenKeyboard(string prefill, OnKeyboardDone callback) {
		Device.OpenKeyboard(prefill, callback == null ? null : new Action<string>(callback));
	}
	#endregion

	#region App Store
	public void OpenDeviceAppStore(string appleAppId, string androidPackageName) {
		Device.OpenAppStore(appleAppId, androidPackageName);
	}
	#endregion
}
