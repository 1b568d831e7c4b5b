// Stand-in for the device's native UI: alerts, keyboard, app store. Nothing is drawn: the game side (OGNativeHelper) shows and opens,
// and the host or a test plays the player: it reads what is open and answers it; each answer invokes the game's callback at once.
using System;
using System.Collections.Generic;

public static class Device
{
	public class Alert
	{
		public string Title;
		public string Message;
		public string[] Buttons;
		public Action<int> Callback;	// null for alerts without a callback (one-button alerts)
		public int PressedButton = -1;	// -1 while the alert waits for the player
	}

	public class AppStoreOpening
	{
		public string AppleAppId;
		public string AndroidPackageName;
	}

	static Action<string> s_keyboardCallback;

	/// <summary>Every alert shown, in order, answered or not.</summary>
	public static readonly List<Alert> Alerts = new List<Alert>();

	/// <summary>Every app-store opening, in order.</summary>
	public static readonly List<AppStoreOpening> AppStoreOpenings = new List<AppStoreOpening>();

	/// <summary>Whether the keyboard is open, waiting for the player to finish.</summary>
	public static bool KeyboardOpen { get; private set; }

	/// <summary>The text in the keyboard's field: the prefill when it opens, then what the player types.</summary>
	public static string KeyboardText { get; private set; }

	/// <summary>The alert in front of the player: the first one shown that is not answered yet; null when none.</summary>
	public static Alert OpenAlert
	{
		get { return Alerts.Find(a => a.PressedButton < 0); }
	}

	#region Game side (OGNativeHelper)
	public static void ShowAlert(string title, string message, string[] buttons, Action<int> callback)
	{
		Alerts.Add(new Alert { Title = title, Message = message, Buttons = buttons, Callback = callback });
	}

	public static void OpenKeyboard(string prefill, Action<string> callback)
	{
		KeyboardOpen = true;
		KeyboardText = prefill;
		s_keyboardCallback = callback;
	}

	public static void OpenAppStore(string appleAppId, string androidPackageName)
	{
		AppStoreOpenings.Add(new AppStoreOpening { AppleAppId = appleAppId, AndroidPackageName = androidPackageName });
	}
	#endregion

	#region Player side (host, tests)
	/// <summary>The player presses button index (0 = first) of the open alert; its callback, if any, gets the index.</summary>
	public static void PressButton(int index)
	{
		Alert alert = OpenAlert;
		if (alert == null) throw new InvalidOperationException("No alert is open.");
		if (index < 0 || index >= alert.Buttons.Length) throw new ArgumentOutOfRangeException("index", "The open alert \"" + alert.Title + "\" has " + alert.Buttons.Length + " button(s).");
		alert.PressedButton = index;
		if (alert.Callback != null) alert.Callback(index);
	}

	/// <summary>The player replaces the text in the open keyboard's field.</summary>
	public static void Type(string text)
	{
		if (!KeyboardOpen) throw new InvalidOperationException("The keyboard is not open.");
		KeyboardText = text;
	}

	/// <summary>The player finishes the keyboard: it closes and its callback gets the text in the field.</summary>
	public static void FinishKeyboard()
	{
		if (!KeyboardOpen) throw new InvalidOperationException("The keyboard is not open.");
		Action<string> callback = s_keyboardCallback;
		KeyboardOpen = false;
		s_keyboardCallback = null;
		if (callback != null) callback(KeyboardText);
	}

	/// <summary>Forgets every alert, the keyboard and the app-store openings.</summary>
	public static void Reset()
	{
		Alerts.Clear();
		AppStoreOpenings.Clear();
		KeyboardOpen = false;
		KeyboardText = null;
		s_keyboardCallback = null;
	}
	#endregion
}
