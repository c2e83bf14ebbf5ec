// Stand-in for the Android plugin's event dispatcher (UnionAssets.FLE).
using System;
using System.Collections.Generic;

namespace UnionAssets.FLE {
	public class CEvent {
		public string name;
		public object data;
		public CEvent(string name, object data) { this.name = name; this.data = data; }
	}

	public class EventDispatcher {
		// Listeners by event name, Action or Action<CEvent>, in the order added.
		Dictionary<string, List<Delegate>> listeners = new Dictionary<string, List<Delegate>>();

		List<Delegate> of(string name) {
			List<Delegate> l;
			if (!listeners.TryGetValue(name, out l)) listeners[name] = l = new List<Delegate>();
			return l;
		}

		public void addEventListener(string name, Action listener) { of(name).Add(listener); }
		public void addEventListener(string name, Action<CEvent> listener) { of(name).Add(listener); }
		public void removeEventListener(string name, Action listener) { of(name).Remove(listener); }
		public void removeEventListener(string name, Action<CEvent> listener) { of(name).Remove(listener); }

		// Calls every listener of that name; a copy, so a listener may remove itself.
		public void dispatch(string name, object data = null) {
			CEvent e = new CEvent(name, data);
			foreach (Delegate d in of(name).ToArray()) {
				if (d is Action action) action();
				else ((Action<CEvent>)d)(e);
			}
		}
	}
}
