// Stand-in for the Android plugin's singleton holder, plus one reset for the host and tests.
using System;
using System.Collections.Generic;

public class SA_Singleton<T> where T : new() {
	static T _instance;
	static bool made;

	// Created on first use.
	public static T instance {
		get {
			if (!made) { _instance = new T(); made = true; }
			return _instance;
		}
	}

	// Nothing is destroyed here: no scene teardown.
	public static bool IsDestroyed { get { return false; } }

	// Drops the instance; the next use makes a new one.
	public static void reset() {
		_instance = default(T);
		made = false;
	}
}

// The host's and tests' fresh start: every instance and static the plugin keeps.
public static class AndroidNative {
	public static void reset() {
		SA_Singleton<AndroidAdMobController>.reset();
		SA_Singleton<GooglePlayConnection>.reset();
		SA_Singleton<GooglePlayManager>.reset();
		GooglePlayConnection.state = GPConnectionState.STATE_DISCONNECTED;
		GooglePlayManager.reset_event();
		AndroidNativeSettings.Instance = new AndroidNativeSettings();
		SA_StatusBar.reset();
		AN_PoupsProxy.reset();
		com.werplay.androidutilities.CallActivity.reset();
	}
}
