// Stand-in for Unity's object model (UnityEngine.Object, GameObject, Component, Behaviour, MonoBehaviour,
// ScriptableObject): components on game objects, activation, lifecycle messages found by reflection,
// Instantiate as a deep copy, Destroy at the end of the frame, Find by name and tag over active objects.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		static int nextId;
		readonly int id = ++nextId;
		string objectName = "";
		internal bool destroyed;

		public virtual string name { get { return objectName; } set { objectName = value; } }
		public int GetInstanceID() { return id; }
		public override string ToString() { return name + " (" + GetType().Name + ")"; }

		static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }
		public static implicit operator bool(Object o) { return !IsNull(o); }
		public static bool operator ==(Object a, Object b)
		{
			if (IsNull(a) || IsNull(b)) return IsNull(a) && IsNull(b);
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public override bool Equals(object o) { return o is Object u ? this == u : o == null && IsNull(this); }
		public override int GetHashCode() { return id; }

		public static T Instantiate<T>(T original) where T : Object { return (T)Cloner.Clone(original, null); }
		public static T Instantiate<T>(T original, Transform parent) where T : Object { return (T)Cloner.Clone(original, parent); }
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
		{
			// Awake and OnEnable already ran inside Clone, with the copy at the source's world
			// position and rotation, before these lines move it. Unity places the instance first,
			// so Awake there already sees the given position.
			T copy = (T)Cloner.Clone(original, null);
			Transform t = copy is GameObject g ? g.transform : ((Component)(Object)copy).transform;
			t.position = position;
			t.rotation = rotation;
			return copy;
		}
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Instantiate<Object>(original, position, rotation); }

		public static void Destroy(Object o) { Destroy(o, 0); }
		public static void Destroy(Object o, float t) { if (o) Host.ScheduleDestroy(o, t); }
		public static void DestroyObject(Object o) { Destroy(o, 0); }
		public static void DestroyObject(Object o, float t) { Destroy(o, t); }
		public static void DestroyImmediate(Object o) { if (o) Host.DestroyNow(o); }
		public static void DontDestroyOnLoad(Object o)
		{
			GameObject g = o is Component c ? c.gameObject : o as GameObject;
			if (g) g.transform.root.gameObject.keepOnLoad = true;
		}

		public static T FindObjectOfType<T>() where T : Object { return FindObjectsOfType<T>().FirstOrDefault(); }
		public static T[] FindObjectsOfType<T>() where T : Object
		{
			return Host.ActiveObjects().SelectMany(g => g.components).OfType<T>().ToArray();
		}
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool active = true;
		internal bool keepOnLoad;
		public string tag = "Untagged";
		public int layer;

		public GameObject() : this("New Game Object") { }
		public GameObject(string name)
		{
			this.name = name;
			Host.objects.Add(this);
			AddComponentInternal(typeof(Transform), false);
		}
		public GameObject(string name, params Type[] types) : this(name)
		{
			foreach (Type t in types) AddComponent(t);
		}

		public Transform transform { get { return (Transform)components[0]; } }
		public GameObject gameObject { get { return this; } }
		public bool activeSelf { get { return active; } }
		public bool activeInHierarchy
		{
			get { return active && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}

		public void SetActive(bool value)
		{
			if (value == active) return;
			bool was = activeInHierarchy;
			active = value;
			if (was != activeInHierarchy) Host.HierarchyActivated(this, !was);
		}

		public bool CompareTag(string t) { return tag == t; }

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(Type type) { return AddComponentInternal(type, true); }

		Component AddComponentInternal(Type type, bool messages)
		{
			foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
				foreach (Type req in new[] { r.m_Type0, r.m_Type1, r.m_Type2 })
					if (req != null && GetComponent(req) == null) AddComponent(req);
			Component c = (Component)Activator.CreateInstance(type, true);
			// The serializer gives every serialized event field an (empty) event.
			foreach (FieldInfo f in type.GetFields(BindingFlags.Instance | BindingFlags.Public))
				if (f.GetValue(c) == null && (f.FieldType.Namespace == "UnityEngine.Events" || f.FieldType.BaseType?.Namespace == "UnityEngine.Events"))
					f.SetValue(c, Activator.CreateInstance(f.FieldType));
			c.gameObject = this;
			c.name = name;
			if (c is RectTransform rect && !(components[0] is RectTransform))
			{
				rect.TakePlaceOf(transform);
				components[0] = rect;
				return rect;
			}
			components.Add(c);
			if (messages && activeInHierarchy) Host.Activate(c);
			return c;
		}

		public Component GetComponent(Type type) { return components.FirstOrDefault(c => type.IsInstanceOfType(c) && !c.destroyed); }
		public T GetComponent<T>() { return components.OfType<T>().FirstOrDefault(c => !((Object)(object)c).destroyed); }
		public T[] GetComponents<T>() { return components.OfType<T>().ToArray(); }
		public T GetComponentInChildren<T>() { return transform.GetComponentInChildren<T>(false); }
		public T GetComponentInChildren<T>(bool includeInactive) { return transform.GetComponentInChildren<T>(includeInactive); }
		public T[] GetComponentsInChildren<T>() { return transform.GetComponentsInChildren<T>(false); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) { return transform.GetComponentsInChildren<T>(includeInactive); }
		public T GetComponentInParent<T>() { return transform.GetComponentInParent<T>(); }

		public static GameObject Find(string name)
		{
			if (name.Contains("/"))
			{
				string[] path = name.Trim('/').Split('/');
				foreach (GameObject root in Host.ActiveObjects().Where(g => g.transform.parent == null && g.name == path[0]))
				{
					Transform t = root.transform.Find(string.Join("/", path.Skip(1)));
					if (path.Length == 1) return root;
					if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
				}
				return null;
			}
			return Host.ActiveObjects().FirstOrDefault(g => g.name == name);
		}
		public static GameObject FindWithTag(string tag) { return FindGameObjectWithTag(tag); }
		/// <summary>
		/// A tag that is not defined gives null in this stub. Unity throws for a tag that is not
		/// defined.
		/// </summary>
		public static GameObject FindGameObjectWithTag(string tag) { return Host.ActiveObjects().FirstOrDefault(g => g.tag == tag); }
		public static GameObject[] FindGameObjectsWithTag(string tag) { return Host.ActiveObjects().Where(g => g.tag == tag).ToArray(); }
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject.transform; } }
		public override string name { get { return gameObject != null ? gameObject.name : base.name; } set { if (gameObject != null) gameObject.name = value; else base.name = value; } }
		public string tag { get { return gameObject.tag; } set { gameObject.tag = value; } }
		public bool CompareTag(string t) { return gameObject.CompareTag(t); }
		public Component GetComponent(Type type) { return gameObject.GetComponent(type); }
		public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
		public T[] GetComponents<T>() { return gameObject.GetComponents<T>(); }
		public T GetComponentInChildren<T>() { return gameObject.GetComponentInChildren<T>(false); }
		public T GetComponentInChildren<T>(bool includeInactive) { return gameObject.GetComponentInChildren<T>(includeInactive); }
		public T[] GetComponentsInChildren<T>() { return gameObject.GetComponentsInChildren<T>(false); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) { return gameObject.GetComponentsInChildren<T>(includeInactive); }
		public T GetComponentInParent<T>() { return gameObject.GetComponentInParent<T>(); }
	}

	public class Behaviour : Component
	{
		internal bool isEnabled = true;
		public bool enabled
		{
			get { return isEnabled; }
			set
			{
				if (value == isEnabled) return;
				isEnabled = value;
				if (this is MonoBehaviour m && gameObject.activeInHierarchy && m.awoken)
					m.SendMessageToSelf(value ? "OnEnable" : "OnDisable", null);
			}
		}
		public bool isActiveAndEnabled { get { return isEnabled && gameObject.activeInHierarchy; } }
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, started;
		internal readonly List<Coroutine> coroutines = new List<Coroutine>();

		static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

		internal static MethodInfo FindMethod(Type type, string name)
		{
			if (methods.TryGetValue((type, name), out MethodInfo m)) return m;
			for (Type t = type; t != null && m == null; t = t.BaseType)
				m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.FirstOrDefault(x => x.Name == name && x.GetParameters().Length <= 1);
			return methods[(type, name)] = m;
		}

		internal object SendMessageToSelf(string method, object arg)
		{
			MethodInfo m = FindMethod(GetType(), method);
			if (m == null) return null;
			object result = m.Invoke(this, m.GetParameters().Length == 1 ? new[] { arg } : null);
			if (result is IEnumerator routine) StartCoroutine(routine);
			return result;
		}

		internal bool Has(string method) { return FindMethod(GetType(), method) != null; }

		public void Invoke(string method, float time) { Host.AddInvoke(this, method, time, -1); }
		public void InvokeRepeating(string method, float time, float repeatRate) { Host.AddInvoke(this, method, time, repeatRate); }
		public void CancelInvoke() { Host.invokes.RemoveAll(i => i.target == this); }
		public void CancelInvoke(string method) { Host.invokes.RemoveAll(i => i.target == this && i.method == method); }
		public bool IsInvoking() { return Host.invokes.Any(i => i.target == this); }
		public bool IsInvoking(string method) { return Host.invokes.Any(i => i.target == this && i.method == method); }

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			Coroutine c = new Coroutine(this, routine);
			coroutines.Add(c);
			c.Step();
			return c;
		}
		public Coroutine StartCoroutine(string method) { return StartCoroutine((IEnumerator)FindMethod(GetType(), method).Invoke(this, null)); }
		public void StopCoroutine(Coroutine c) { if (c != null) c.done = true; }
		public void StopCoroutine(IEnumerator routine) { foreach (Coroutine c in coroutines) if (c.Runs(routine)) c.done = true; }
		public void StopCoroutine(string method) { foreach (Coroutine c in coroutines) if (c.method == method) c.done = true; }
		public void StopAllCoroutines() { foreach (Coroutine c in coroutines) c.done = true; }

		public static void print(object message) { Debug.Log(message); }
	}

	public class ScriptableObject : Object
	{
		/// <summary>
		/// Only constructs the object and sends no Awake or OnEnable. Unity calls both on a newly
		/// created ScriptableObject.
		/// </summary>
		public static T CreateInstance<T>() where T : ScriptableObject { return Activator.CreateInstance<T>(); }
	}

	// Instantiate: a deep copy of the object, its children and its components' fields; references that point
	// into the original hierarchy are pointed at the copy.
	static class Cloner
	{
		internal static Object Clone(Object original, Transform parent)
		{
			// Only a GameObject or a Component can be cloned here. Any other Object, such as a
			// ScriptableObject, fails this cast, whereas Unity instantiates it as a copy.
			GameObject source = original is Component c ? c.gameObject : (GameObject)original;
			var map = new Dictionary<Object, Object>();
			GameObject copy = CopyTree(source, map);
			foreach (var pair in map.ToArray())
				if (pair.Key is Component from && !(from is Transform))
					CopyFields(from, (Component)pair.Value, map);
			copy.name = source.name + "(Clone)";
			copy.transform.SetParent(parent, false);
			if (parent == null)
			{
				copy.transform.localPosition = source.transform.position;
				copy.transform.localRotation = source.transform.rotation;
			}
			if (copy.activeInHierarchy) Host.HierarchyActivated(copy, true);
			return map[original];
		}

		static GameObject CopyTree(GameObject source, Dictionary<Object, Object> map)
		{
			GameObject g = new GameObject(source.name) { tag = source.tag, layer = source.layer };
			g.SetActive(false);
			map[source] = g;
			map[source.transform] = g.transform;
			g.transform.localPosition = source.transform.localPosition;
			g.transform.localRotation = source.transform.localRotation;
			g.transform.localScale = source.transform.localScale;
			foreach (Component c in source.components.Skip(1))
			{
				Component n = (Component)Activator.CreateInstance(c.GetType(), true);
				n.gameObject = g;
				g.components.Add(n);
				map[c] = n;
			}
			foreach (Transform child in source.transform.children)
				CopyTree(child.gameObject, map).transform.SetParent(g.transform, false);
			g.active = source.activeSelf;
			return g;
		}

		static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
		{
			// Copies every instance field, private and non-serialized ones included. Plain
			// reference values, such as nested class instances or lists of them, stay shared with
			// the original. Unity copies only serialized fields and gives the copy its own
			// instances of serializable nested classes.
			for (Type t = from.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					f.SetValue(to, Remap(f.GetValue(from), map));
			if (from is Behaviour b) ((Behaviour)to).isEnabled = b.enabled;
		}

		static object Remap(object value, Dictionary<Object, Object> map)
		{
			if (value is Object o) return map.TryGetValue(o, out Object n) ? n : o;
			if (value is Array a && typeof(Object).IsAssignableFrom(a.GetType().GetElementType()))
			{
				Array copy = (Array)a.Clone();
				for (int i = 0; i < copy.Length; i++) copy.SetValue(Remap(copy.GetValue(i), map), i);
				return copy;
			}
			if (value is IList list && value.GetType().IsGenericType && typeof(Object).IsAssignableFrom(value.GetType().GetGenericArguments()[0]))
			{
				IList copy = (IList)Activator.CreateInstance(value.GetType());
				foreach (object item in list) copy.Add(Remap(item, map));
				return copy;
			}
			return value;
		}
	}
}
