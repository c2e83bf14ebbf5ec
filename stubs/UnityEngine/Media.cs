// Stand-in for Unity's engine (Unity does not run here): sprites, animation, audio, saved prefs, the Java
// bridge and the attributes the scripts use. Nothing is drawn or heard: the state is kept to be read.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Texture : Object
	{
		public int width, height;
	}

	public class Texture2D : Texture
	{
		public Texture2D(int width, int height) { this.width = width; this.height = height; }
	}

	public class Sprite : Object
	{
		public Texture2D texture;
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit) => new Sprite { texture = texture, name = "created" };
	}

	public class SpriteRenderer : Behaviour
	{
		public Sprite sprite;
		public Color color = Color.white;
		public int sortingOrder;
	}

	public class Animator : Behaviour
	{
		static Dictionary<int, string> names = new Dictionary<int, string>();
		// the last state played
		public string state = "";
		public static int StringToHash(string name) { int h = name.GetHashCode(); names[h] = name; return h; }
		public void Play(int hash) { state = names.TryGetValue(hash, out string n) ? n : hash.ToString(); }
	}

	public class AudioClip : Object { }

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public bool loop;
		public bool isPlaying;
		public void Play() { isPlaying = clip; Player.note("music " + (clip ? clip.name : "none")); }
		public void Stop() { if (isPlaying) Player.note("music stopped"); isPlaying = false; }
		public void PlayOneShot(AudioClip one) { Player.note("sound " + one.name); }
	}

	// kept in a file whose path the host sets
	public static class PlayerPrefs
	{
		public static string path;
		static Dictionary<string, string> values;

		static Dictionary<string, string> all()
		{
			if (values == null)
				values = path != null && File.Exists(path) ? File.ReadAllLines(path).Select(l => l.Split('=')).Where(p => p.Length == 2).ToDictionary(p => p[0], p => p[1]) : new Dictionary<string, string>();
			return values;
		}

		public static void reload() { values = null; }
		public static int GetInt(string key, int fallback = 0) => all().TryGetValue(key, out string v) ? int.Parse(v) : fallback;
		public static void SetInt(string key, int value) { all()[key] = value.ToString(); }
		public static void Save() { if (path != null) File.WriteAllLines(path, all().Select(p => p.Key + "=" + p.Value)); }
	}

	// calls go to the class of that name in the loaded assemblies (the Java plugin's stand-in)
	public class AndroidJavaObject
	{
		protected Type type;
		protected object target;

		internal AndroidJavaObject(object target) { this.target = target; type = target?.GetType(); }

		object invoke(string method, object[] args)
		{
			MethodInfo m = type.GetMethods().First(x => x.Name == method && x.GetParameters().Length == args.Length);
			return m.Invoke(m.IsStatic ? null : target, args);
		}

		public void Call(string method, params object[] args) { invoke(method, args); }

		public T CallStatic<T>(string method, params object[] args)
		{
			object result = invoke(method, args);
			return typeof(T) == typeof(AndroidJavaObject) ? (T)(object)new AndroidJavaObject(result) : (T)result;
		}
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(null)
		{
			type = AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(className)).First(t => t != null);
		}
	}

	public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }

	public class GUIStyle { }

	[AttributeUsage(AttributeTargets.Field)]
	public class RangeAttribute : Attribute
	{
		public RangeAttribute(float min, float max) { }
	}
}

namespace UnityEngine.SceneManagement
{
	// the scripts only import this namespace
	public static class SceneManager { }
}

namespace TMPro
{
	// Stand-in for TextMesh Pro's 3D text: the text is kept, not drawn.
	public class TextMeshPro : UnityEngine.Behaviour
	{
		public string text = "";
		public int sortingOrder;
	}
}
