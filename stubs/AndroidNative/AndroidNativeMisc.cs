// Stand-in for the Android plugin's settings, status bar and popups.
using System;
using System.Collections.Generic;
using UnityEngine;

public class AndroidNativeSettings {
	public static AndroidNativeSettings Instance = new AndroidNativeSettings();
	public bool EnableGamesAPI;
}

public static class SA_StatusBar {
	static string _text = "";

	public static string text {
		get { return _text; }
		set { _text = value; Player.note("status: " + value); }
	}

	public static void reset() { _text = ""; }
}

public static class AN_PoupsProxy {
	public static string last_title;
	public static string last_message;

	/// <summary>
	/// No popup appears here; the title and message are only kept and noted.
	/// </summary>
	public static void showMessage(string title, string message) {
		last_title = title;
		last_message = message;
		Player.note("popup: " + title + ": " + message);
	}

	public static void reset() { last_title = null; last_message = null; }
}
