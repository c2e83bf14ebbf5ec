// Stand-in for the Java dialog plugin com.werplay.androidutilities.CallActivity (reached through AndroidJavaClass).
using System;
using System.Collections.Generic;
using UnityEngine;

namespace com.werplay.androidutilities {
	public class CallActivity {
		static CallActivity shared;

		public string object_name;
		// The open dialog; a missing button's text is null.
		public bool dialog_open;
		public string title, message, positive, negative, neutral, icon, tag;

		public static CallActivity getInstance() { return shared ?? (shared = new CallActivity()); }
		public static void reset() { shared = null; }

		public void setObjectName(string name) { object_name = name; }

		public void dialogBoxWithOneButton(string title, string message, string positive, string icon, string tag) {
			dialogBoxWithThreeButtons(title, message, positive, null, null, icon, tag);
		}

		public void dialogBoxWithTwoButtons(string title, string message, string positive, string negative, string icon, string tag) {
			dialogBoxWithThreeButtons(title, message, positive, negative, null, icon, tag);
		}

		/// <summary>
		/// No dialog is shown here: the texts are only kept and noted, and press stands in for the
		/// user's tap.
		/// </summary>
		public void dialogBoxWithThreeButtons(string title, string message, string positive, string negative, string neutral, string icon, string tag) {
			this.title = title; this.message = message; this.icon = icon; this.tag = tag;
			this.positive = positive; this.negative = negative; this.neutral = neutral;
			dialog_open = true;
			Player.note("dialog: " + title + ": " + message + " [" + string.Join("] [", new List<string> { positive, negative, neutral }.FindAll(b => b != null)) + "]");
		}

		/// <summary>
		/// Toasts are only noted here, not shown on screen.
		/// </summary>
		public void toastLong(string text) { Player.note("toast (long): " + text); }
		public void toastShort(string text) { Player.note("toast (short): " + text); }

		// Presses "positive", "negative" or "neutral" on the open dialog; sends pressedX(tag) as the Java side does.
		public bool press(string which) {
			string text = which == "positive" ? positive : which == "negative" ? negative : which == "neutral" ? neutral : null;
			if (!dialog_open || text == null) return false;
			dialog_open = false;
			Player.note("dialog: pressed " + text);
			GameObject go = object_name != null ? GameObject.Find(object_name) : null;
			if (go != null) go.SendMessage("pressed" + char.ToUpper(which[0]) + which.Substring(1), tag);
			return true;
		}
	}
}
