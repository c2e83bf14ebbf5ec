// Stand-in for Unity's engine (Unity does not run here): objects, components, the hierarchy and Unity's null.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		[NonSerialized] internal bool destroyed;
		[NonSerialized] string object_name = "";
		public virtual string name { get => object_name; set => object_name = value; }

		// Unity's null: a destroyed object compares equal to null and is false
		public static implicit operator bool(Object o) => !ReferenceEquals(o, null) && !o.destroyed;
		public static bool operator ==(Object a, Object b)
		{
			bool an = !a, bn = !b;
			return an || bn ? an && bn : ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) => !(a == b);
		public override bool Equals(object o) => o is Object u ? this == u : o == null && !this;
		public override int GetHashCode() => base.GetHashCode();
		public override string ToString() => name;

		// the components of the active objects
		public static T[] FindObjectsOfType<T>() => Player.objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<T>()).ToArray();

		public static void Destroy(Object obj, float seconds = 0f)
		{
			if (obj) Player.destroy_later(obj, Time.time + seconds);
		}

		// copies the hierarchy and the components' public fields; references inside it are remapped
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
		{
			GameObject source = original as GameObject ?? ((Component)(Object)original).gameObject;
			var map = new Dictionary<Object, Object>();
			GameObject copy = clone_tree(source, null, map);
			foreach (var pair in map)
				if (pair.Key is Component c && !(c is Transform)) copy_fields(c, (Component)pair.Value, map);
			copy.transform.position = position;
			copy.transform.rotation = rotation;
			if (copy.activeInHierarchy) Player.set_enabled(copy, true);
			return (T)map[original];
		}

		static GameObject clone_tree(GameObject source, Transform parent, Dictionary<Object, Object> map)
		{
			// The clone keeps the source's name here; Unity appends (Clone) to the new root's
			// name.
			var go = new GameObject(source.name) { tag = source.tag, layer = source.layer };
			go.self_active = source.self_active;
			map[source] = go;
			map[source.transform] = go.transform;
			Transform t = go.transform, s = source.transform;
			t.local_position = s.local_position; t.local_scale = s.local_scale; t.rotation = s.rotation;
			if (parent != null) { t.parent_transform = parent; parent.children.Add(t); }
			foreach (Component c in source.components)
			{
				if (c is Transform) continue;
				var n = (Component)Activator.CreateInstance(c.GetType());
				n.gameObject = go;
				go.components.Add(n);
				map[c] = n;
			}
			foreach (Transform child in s.children) clone_tree(child.gameObject, t, map);
			return go;
		}

		static void copy_fields(Component from, Component to, Dictionary<Object, Object> map)
		{
			for (Type type = from.GetType(); type != typeof(Object); type = type.BaseType)
				foreach (FieldInfo f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					bool engine = type.Assembly == typeof(Object).Assembly;
					// Private fields of game scripts are never copied here, even with
					// SerializeField, which Unity does copy.
					if (f.IsDefined(typeof(NonSerializedAttribute)) || f.IsInitOnly || !(engine || f.IsPublic)) continue;
					// A List held in a field ends up shared with the original here, while Unity
					// gives the clone its own copy.
					f.SetValue(to, remap(f.GetValue(from), map));
				}
		}

		static object remap(object value, Dictionary<Object, Object> map)
		{
			if (value is Object o && map.TryGetValue(o, out Object r)) return r;
			if (value is Array a)
			{
				var copy = (Array)a.Clone();
				for (int i = 0; i < a.Length; i++) copy.SetValue(remap(a.GetValue(i), map), i);
				return copy;
			}
			return value;
		}
	}

	public sealed class GameObject : Object
	{
		public string tag = "Untagged";
		public int layer;
		// stand-in only: a prefab is kept out of the scene (never active, never ticked), as an asset is
		public bool is_prefab;
		internal bool self_active = true;
		internal List<Component> components = new List<Component>();
		public Transform transform { get; }

		public GameObject() : this("New Game Object") { }
		public GameObject(string name)
		{
			this.name = name;
			transform = new Transform { gameObject = this };
			components.Add(transform);
			Player.objects.Add(this);
		}

		public bool activeSelf => self_active;
		public bool activeInHierarchy => !destroyed && self_active && !is_prefab && (transform.parent_transform == null || transform.parent_transform.gameObject.activeInHierarchy);

		public void SetActive(bool value)
		{
			if (self_active == value) return;
			bool was = activeInHierarchy;
			self_active = value;
			if (was != activeInHierarchy) Player.set_enabled(this, value);
		}

		public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

		public T AddComponent<T>() where T : Component, new()
		{
			var c = new T { gameObject = this };
			components.Add(c);
			if (activeInHierarchy && c is MonoBehaviour m) Player.enable(m, true);
			return c;
		}

		// active objects only, this one first
		public T[] GetComponentsInChildren<T>()
		{
			var found = new List<T>();
			collect(this, found);
			return found.ToArray();
		}

		static void collect<T>(GameObject go, List<T> found)
		{
			if (!go.activeInHierarchy) return;
			found.AddRange(go.components.OfType<T>());
			foreach (Transform child in go.transform.children.ToArray()) collect(child.gameObject, found);
		}

		public void SendMessage(string method, object value)
		{
			foreach (MonoBehaviour m in components.OfType<MonoBehaviour>().ToArray()) Player.send(m, method, value);
		}

		public static GameObject Find(string name) => Player.objects.FirstOrDefault(g => g.name == name && g.activeInHierarchy);
	}

	public class Component : Object
	{
		[NonSerialized] public GameObject gameObject;
		public Transform transform => gameObject.transform;
		public override string name { get => gameObject.name; set => gameObject.name = value; }
		public string tag { get => gameObject.tag; set => gameObject.tag = value; }
		public T GetComponent<T>() => gameObject.GetComponent<T>();
		public T[] GetComponentsInChildren<T>() => gameObject.GetComponentsInChildren<T>();
	}

	public class Behaviour : Component
	{
		public bool enabled = true;
	}

	public class WaitForSeconds
	{
		public float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public class MonoBehaviour : Behaviour
	{
		[NonSerialized] internal bool awoken, started;

		public void StartCoroutine(string method)
		{
			MethodInfo m = GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			StartCoroutine((IEnumerator)m.Invoke(this, null));
		}

		public void StartCoroutine(IEnumerator routine) => Player.start_coroutine(this, routine);
	}

	public class Transform : Component, IEnumerable
	{
		[NonSerialized] internal Vector3 local_position, local_scale = Vector3.one;
		[NonSerialized] internal Transform parent_transform;
		[NonSerialized] internal List<Transform> children = new List<Transform>();
		// 2D: rotation is kept as the world rotation and does not turn the children's positions
		public Quaternion rotation = Quaternion.identity;

		public Vector3 localPosition { get => local_position; set => local_position = value; }
		public Vector3 localScale { get => local_scale; set => local_scale = value; }
		public Vector3 lossyScale => parent_transform == null ? local_scale : Vector3.Scale(parent_transform.lossyScale, local_scale);

		// world position through the parents' position and scale
		public Vector3 position
		{
			get => parent_transform == null ? local_position : parent_transform.position + Vector3.Scale(parent_transform.lossyScale, local_position);
			set => local_position = parent_transform == null ? value : divide(value - parent_transform.position, parent_transform.lossyScale);
		}

		// keeps the world position and scale, as Unity does
		public Transform parent
		{
			get => parent_transform;
			set
			{
				Vector3 world = position, scale = lossyScale;
				bool was = gameObject.activeInHierarchy;
				parent_transform?.children.Remove(this);
				parent_transform = value;
				value?.children.Add(this);
				position = world;
				local_scale = value == null ? scale : divide(scale, value.lossyScale);
				if (was != gameObject.activeInHierarchy) Player.set_enabled(gameObject, !was);
			}
		}

		static Vector3 divide(Vector3 a, Vector3 b) => new Vector3(b.x == 0 ? 0 : a.x / b.x, b.y == 0 ? 0 : a.y / b.y, b.z == 0 ? 0 : a.z / b.z);

		public void Rotate(Vector3 eulers) { rotation = rotation * Quaternion.Euler(eulers.x, eulers.y, eulers.z); }

		// direct children, inactive ones too
		public Transform FindChild(string name) => children.FirstOrDefault(c => c.name == name);
		/// <summary>
		/// Only a direct child's exact name matches here; Unity's Find also follows paths such as
		/// a/b.
		/// </summary>
		public Transform Find(string name) => FindChild(name);
		public int childCount => children.Count;
		public IEnumerator GetEnumerator() => children.ToArray().GetEnumerator();
	}
}
