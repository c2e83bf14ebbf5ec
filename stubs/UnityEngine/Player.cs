// Stand-in for Unity's engine (Unity does not run here): the player loop that calls the scripts' messages.
// Player is the stand-in's own entry for the host: it runs frames, keeps the event log and resets the world.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Player
	{
		internal static List<GameObject> objects = new List<GameObject>();
		static List<(Object obj, float when)> doomed = new List<(Object, float)>();
		static List<(MonoBehaviour owner, IEnumerator routine, float wake)> routines = new List<(MonoBehaviour, IEnumerator, float)>();
		static Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
		// what the stand-ins did since the host last read it
		public static List<string> events = new List<string>();
		public static bool quit;

		public static void note(string what) { events.Add(what); }

		public static void reset()
		{
			objects.Clear(); doomed.Clear(); routines.Clear(); events.Clear(); errors.Clear();
			quit = false;
			Time.time = 0;
			Input.reset();
			Camera.cached = null;
			Physics2D.touching.Clear();
		}

		// one frame of 0.02 s: Start, FixedUpdate, physics, OnMouseDown, Update, coroutines, destroys
		public static void frame()
		{
			// deltaTime is always the fixed 0.02 s here, while Unity's varies with the real frame
			// time.
			Time.deltaTime = Time.fixedDeltaTime;
			Time.time += Time.deltaTime;
			start_pending();
			// Exactly one FixedUpdate runs per frame here, where Unity may run none or several,
			// depending on elapsed time.
			call_all("FixedUpdate");
			Physics2D.step(Time.fixedDeltaTime);
			if (Input.GetMouseButtonDown(0))
			{
				RaycastHit2D hit = Physics2D.Raycast(Camera.main.ScreenToWorldPoint(Input.mousePosition), Vector2.zero);
				if (hit) hit.collider.gameObject.SendMessage("OnMouseDown", null);
			}
			start_pending();
			call_all("Update");
			run_coroutines();
			foreach (var d in doomed.Where(d => d.when <= Time.time + 1e-4f).ToArray())
			{
				doomed.Remove(d);
				destroy_now(d.obj);
			}
			Input.end_frame();
		}

		public static void run(float seconds)
		{
			for (int i = 0; i < Math.Round(seconds / Time.fixedDeltaTime) && !quit; i++) frame();
		}

		static IEnumerable<MonoBehaviour> live() => objects.ToArray().Where(g => g.activeInHierarchy)
			.SelectMany(g => g.components.OfType<MonoBehaviour>().ToArray());

		static void start_pending()
		{
			foreach (MonoBehaviour m in live().Where(m => !m.started && m.enabled).ToArray())
			{
				m.started = true;
				send(m, "Start", null);
			}
		}

		static void call_all(string message)
		{
			foreach (MonoBehaviour m in live().ToArray())
				if (m && m.enabled && m.gameObject.activeInHierarchy) send(m, message, null);
		}

		public static void call_everywhere(string message)
		{
			foreach (MonoBehaviour m in live().ToArray()) send(m, message, null);
		}

		// calls a message by reflection, as Unity does; an exception is printed and the frame goes on
		internal static void send(MonoBehaviour m, string message, object value)
		{
			Type type = m.GetType();
			if (!methods.TryGetValue((type, message), out MethodInfo mi))
				methods[(type, message)] = mi = type.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			if (mi == null) return;
			try
			{
				mi.Invoke(m, BindingFlags.DoNotWrapExceptions, null, mi.GetParameters().Length == 0 ? null : new[] { value }, null);
			}
			catch (Exception e)
			{
				Debug.Log(e.GetType().Name + " in " + type.Name + "." + message + ": " + e.Message);
				errors.Add(e);
			}
		}
		public static List<Exception> errors = new List<Exception>();

		// Awake and OnEnable when a behaviour becomes active, OnDisable when it stops
		internal static void enable(MonoBehaviour m, bool on)
		{
			if (!on && !m.awoken) return;
			if (on && !m.awoken) { m.awoken = true; send(m, "Awake", null); }
			if (m.enabled) send(m, on ? "OnEnable" : "OnDisable", null);
		}

		internal static void set_enabled(GameObject go, bool on)
		{
			if (!go.self_active || go.is_prefab) return;
			foreach (MonoBehaviour m in go.components.OfType<MonoBehaviour>().ToArray()) enable(m, on);
			foreach (Transform child in go.transform.children.ToArray()) set_enabled(child.gameObject, on);
		}

		internal static void destroy_later(Object obj, float when) { doomed.Add((obj, when)); }

		static void destroy_now(Object obj)
		{
			if (!obj) return;
			if (obj is GameObject go)
			{
				if (go.activeInHierarchy) set_enabled(go, false);
				destroy_tree(go);
				go.transform.parent_transform?.children.Remove(go.transform);
			}
			else if (obj is Component c)
			{
				// Destroying a lone component here sends it neither OnDisable nor OnDestroy,
				// unlike Unity, which calls both on a MonoBehaviour.
				c.gameObject.components.Remove(c);
				c.destroyed = true;
			}
		}

		static void destroy_tree(GameObject go)
		{
			foreach (MonoBehaviour m in go.components.OfType<MonoBehaviour>()) send(m, "OnDestroy", null);
			foreach (Component c in go.components) c.destroyed = true;
			go.destroyed = true;
			objects.Remove(go);
			foreach (Transform child in go.transform.children.ToArray()) destroy_tree(child.gameObject);
		}

		internal static void start_coroutine(MonoBehaviour owner, IEnumerator routine)
		{
			var r = (owner, routine, 0f);
			if (step(ref r)) routines.Add(r);
		}

		static bool step(ref (MonoBehaviour owner, IEnumerator routine, float wake) r)
		{
			if (!r.routine.MoveNext()) return false;
			// Any yielded value other than WaitForSeconds resumes on the next frame, including a
			// nested coroutine; Unity waits for a nested coroutine to finish.
			r.wake = r.routine.Current is WaitForSeconds w ? Time.time + w.seconds : 0;
			return true;
		}

		static void run_coroutines()
		{
			for (int i = 0; i < routines.Count; i++)
			{
				var r = routines[i];
				if (!r.owner || !r.owner.gameObject.activeInHierarchy) { routines.RemoveAt(i--); continue; }
				if (r.wake > Time.time + 1e-4f) continue;
				if (step(ref r)) routines[i] = r;
				else routines.RemoveAt(i--);
				if (quit) return;
			}
		}
	}

	public static class Time
	{
		public static float deltaTime = 0.02f;
		public static float fixedDeltaTime = 0.02f;
		// the simulated clock, so runs repeat
		public static float time;
		/// <summary>
		/// This returns the simulated clock rather than real elapsed time, unlike Unity.
		/// </summary>
		public static float realtimeSinceStartup => time;
	}

	public enum KeyCode { None, Escape, Space, Return }

	public static class Input
	{
		// screen position, set by the host
		public static Vector3 mousePosition;
		static bool held, was_held;
		static HashSet<KeyCode> keys = new HashSet<KeyCode>(), was_keys = new HashSet<KeyCode>();

		public static void set_mouse(bool down, Vector3 screen_position) { held = down; mousePosition = screen_position; }
		public static void set_key(KeyCode key, bool down) { if (down) keys.Add(key); else keys.Remove(key); }
		internal static void end_frame() { was_held = held; was_keys = new HashSet<KeyCode>(keys); }
		internal static void reset() { held = was_held = false; keys.Clear(); was_keys.Clear(); }

		/// <summary>
		/// Only button 0 is tracked; Unity also reports buttons 1 and 2.
		/// </summary>
		public static bool GetMouseButton(int button) => button == 0 && held;
		public static bool GetMouseButtonDown(int button) => button == 0 && held && !was_held;
		public static bool GetMouseButtonUp(int button) => button == 0 && !held && was_held;
		public static bool GetKeyDown(KeyCode key) => keys.Contains(key) && !was_keys.Contains(key);
		public static bool GetKeyUp(KeyCode key) => !keys.Contains(key) && was_keys.Contains(key);
	}

	public enum RuntimePlatform { WindowsEditor, LinuxPlayer, Android }

	public static class Application
	{
		// set by the host
		public static bool isEditor;
		public static RuntimePlatform platform = RuntimePlatform.Android;

		// ends the run after OnApplicationQuit
		public static void Quit()
		{
			// Quit ends the run even when isEditor is set, while Unity ignores Application.Quit in
			// the editor.
			Player.call_everywhere("OnApplicationQuit");
			Player.note("application quit");
			Player.quit = true;
		}
	}

	public static class Debug
	{
		public static void Log(object message) { Console.WriteLine(message); }
	}

	public static class Screen
	{
		/// <summary>
		/// Fixed at 540 by 960 here; Unity reports the real screen size.
		/// </summary>
		public static int width = 540, height = 960;
	}

	public class Camera : Behaviour
	{
		internal static Camera cached;
		public float orthographicSize = 5;
		public float aspect => (float)Screen.width / Screen.height;

		// the active camera tagged MainCamera
		public static Camera main
		{
			get
			{
				if (!cached || !cached.gameObject.activeInHierarchy)
					cached = Player.objects.Where(g => g.tag == "MainCamera" && g.activeInHierarchy).Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c != null);
				return cached;
			}
		}

		public Vector3 ScreenToWorldPoint(Vector3 p)
		{
			Vector3 c = transform.position;
			return new Vector3(c.x + (p.x / Screen.width - 0.5f) * 2 * orthographicSize * aspect, c.y + (p.y / Screen.height - 0.5f) * 2 * orthographicSize, c.z + p.z);
		}

		public Vector3 WorldToScreenPoint(Vector3 p)
		{
			Vector3 c = transform.position;
			return new Vector3(((p.x - c.x) / (2 * orthographicSize * aspect) + 0.5f) * Screen.width, ((p.y - c.y) / (2 * orthographicSize) + 0.5f) * Screen.height, p.z - c.z);
		}
	}
}
