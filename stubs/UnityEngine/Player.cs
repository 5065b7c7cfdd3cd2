// Stand-in for Unity's player services: Application, Screen, Cursor, Debug, PlayerPrefs (in memory), Input
// (set by the host), Camera (with a real perspective projection), attributes, and SceneManagement.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	/// <summary>
	/// Player services are held in static memory for a host to set and read. Log text goes to the
	/// console and to logMessageReceived, opened URLs go to a list and preferences to a dictionary.
	/// Key state moves forward once per BeginFrame, and scene loads are handed to Host.
	/// </summary>
	public enum RuntimePlatform { OSXEditor, OSXPlayer, WindowsPlayer, OSXWebPlayer, WindowsWebPlayer, WindowsEditor, IPhonePlayer, Android, LinuxPlayer, tvOS }
	public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }
	public enum LogType { Error, Assert, Warning, Log, Exception }

	public static class Application
	{
		public delegate void LogCallback(string condition, string stackTrace, LogType type);
		public static event LogCallback logMessageReceived;
		/// <summary>Set by the host: whether the machine is online.</summary>
		public static NetworkReachability internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
		/// <summary>
		/// These are fixed values here, while Unity reports the platform and editor state it is
		/// actually running in.
		/// </summary>
		public static RuntimePlatform platform { get { return RuntimePlatform.WindowsPlayer; } }
		public static bool isEditor { get { return false; } }
		public static string identifier = "com.company.game";
		/// <summary>The addresses the game opened, in order.</summary>
		public static readonly List<string> openedUrls = new List<string>();
		/// <summary>
		/// The address is only recorded here, unlike Unity, which opens it.
		/// </summary>
		public static void OpenURL(string url) { openedUrls.Add(url); }
		public static int loadedLevel { get { return SceneManagement.SceneManager.GetActiveScene().buildIndex; } }
		public static string loadedLevelName { get { return SceneManagement.SceneManager.GetActiveScene().name; } }
		public static void LoadLevel(string name) { SceneManagement.SceneManager.LoadScene(name); }
		public static void LoadLevel(int index) { SceneManagement.SceneManager.LoadScene(index); }
		public static bool CanStreamedLevelBeLoaded(string name) { return Host.HasScene(name); }
		public static bool CanStreamedLevelBeLoaded(int index) { return Host.SceneName(index) != null; }
		internal static void Log(string text, LogType type)
		{
			Console.WriteLine((type == LogType.Log ? "" : type + ": ") + text);
			logMessageReceived?.Invoke(text, "", type);
		}
	}

	public static class Screen
	{
		public static int width = 1280, height = 720;
		public static bool lockCursor;
		public static int sleepTimeout;
	}

	public static class SleepTimeout { public const int NeverSleep = -1; }

	public static class Cursor { public static bool visible = true; }

	public static class Debug
	{
		public static void Log(object message) { Application.Log(message + "", LogType.Log); }
		public static void LogWarning(object message) { Application.Log(message + "", LogType.Warning); }
		/// <summary>
		/// context is ignored here, while Unity uses it to link the message to an object.
		/// </summary>
		public static void LogWarning(object message, Object context) { LogWarning(message); }
		public static void LogError(object message) { Application.Log(message + "", LogType.Error); }
	}

	public static class PlayerPrefs
	{
		static readonly Dictionary<string, object> values = new Dictionary<string, object>();
		public static int GetInt(string key, int defaultValue = 0) { return values.TryGetValue(key, out object v) && v is int i ? i : defaultValue; }
		public static float GetFloat(string key, float defaultValue = 0) { return values.TryGetValue(key, out object v) && v is float f ? f : defaultValue; }
		public static string GetString(string key, string defaultValue = "") { return values.TryGetValue(key, out object v) && v is string s ? s : defaultValue; }
		public static void SetInt(string key, int value) { values[key] = value; }
		public static void SetFloat(string key, float value) { values[key] = value; }
		public static void SetString(string key, string value) { values[key] = value; }
		public static bool HasKey(string key) { return values.ContainsKey(key); }
		public static void DeleteKey(string key) { values.Remove(key); }
		public static void DeleteAll() { values.Clear(); }
		/// <summary>
		/// Save does nothing and values live only in memory, unlike Unity, which writes them to
		/// disk so they last between runs.
		/// </summary>
		public static void Save() { }
	}

	public enum KeyCode { None = 0, Space = 32, Escape = 27, LeftShift = 304, Mouse0 = 323, Mouse1 = 324, Mouse2 = 325 }
	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public struct Touch
	{
		public Vector2 position;
		public TouchPhase phase;
	}

	public static class Input
	{
		static readonly HashSet<KeyCode> held = new HashSet<KeyCode>(), pressed = new HashSet<KeyCode>();
		static readonly HashSet<KeyCode> heldLastFrame = new HashSet<KeyCode>(), next = new HashSet<KeyCode>();
		internal static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
		public static Touch[] touches { get; internal set; } = new Touch[0];
		public static int touchCount { get { return touches.Length; } }
		public static Vector3 mousePosition;

		internal static void Set(KeyCode key, bool down) { if (down) next.Add(key); else next.Remove(key); }
		internal static void Clear() { held.Clear(); pressed.Clear(); heldLastFrame.Clear(); next.Clear(); axes.Clear(); touches = new Touch[0]; }
		internal static void BeginFrame()
		{
			heldLastFrame.Clear(); heldLastFrame.UnionWith(held);
			held.Clear(); held.UnionWith(next);
			pressed.Clear(); pressed.UnionWith(held.Except(heldLastFrame));
		}

		public static bool GetKey(KeyCode key) { return held.Contains(key); }
		public static bool GetKeyDown(KeyCode key) { return pressed.Contains(key); }
		public static bool GetMouseButtonDown(int button) { return GetKeyDown(KeyCode.Mouse0 + button); }
		public static float GetAxis(string name) { return axes.TryGetValue(name, out float v) ? v : 0; }
	}

	public class Camera : Behaviour
	{
		public float fieldOfView = 60f;
		public static Camera main
		{
			get { return Host.ActiveObjects().Where(g => g.tag == "MainCamera").Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c != null && c.enabled); }
		}
		public Vector3 WorldToScreenPoint(Vector3 p)
		{
			Vector3 local = transform.InverseTransformDirection(p - transform.position);
			float h = (float)Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad) * local.z;
			float w = h * Screen.width / Screen.height;
			return new Vector3((local.x / w + 1) * 0.5f * Screen.width, (local.y / h + 1) * 0.5f * Screen.height, local.z);
		}
	}

	[AttributeUsage(AttributeTargets.Field, AllowMultiple = true)] public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
	[AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }
	[AttributeUsage(AttributeTargets.Field)] public class HideInInspector : Attribute { }
	[AttributeUsage(AttributeTargets.Field, AllowMultiple = true)] public class SpaceAttribute : Attribute { public SpaceAttribute() { } public SpaceAttribute(float height) { } }
	[AttributeUsage(AttributeTargets.Field)] public class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }
	[AttributeUsage(AttributeTargets.Method)] public class ContextMenu : Attribute { public ContextMenu(string item) { } }
	[AttributeUsage(AttributeTargets.Class)] public class CreateAssetMenuAttribute : Attribute { public string fileName, menuName; public int order; }
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public class RequireComponent : Attribute
	{
		public Type m_Type0, m_Type1, m_Type2;
		public RequireComponent(Type type) { m_Type0 = type; }
		public RequireComponent(Type type, Type type2) { m_Type0 = type; m_Type1 = type2; }
		public RequireComponent(Type type, Type type2, Type type3) { m_Type0 = type; m_Type1 = type2; m_Type2 = type3; }
	}
}

namespace UnityEngine.SceneManagement
{
	public struct Scene
	{
		public string name { get; }
		public int buildIndex { get; }
		internal Scene(string name, int buildIndex) { this.name = name; this.buildIndex = buildIndex; }
	}

	public static class SceneManager
	{
		internal static Scene active;
		public static event UnityEngine.Events.UnityAction<Scene, Scene> activeSceneChanged;
		public static Scene GetActiveScene() { return active; }
		public static void LoadScene(string name) { Host.RequestScene(name); }
		public static void LoadScene(int index) { Host.RequestScene(Host.SceneName(index)); }
		internal static void RaiseLoaded(Scene previous)
		{
			activeSceneChanged?.Invoke(previous, active);
		}
	}

	public static class SceneUtility
	{
		// A scene of the build settings, by its path or its name; -1 when it isn't there.
		public static int GetBuildIndexByScenePath(string scenePath) { return Host.SceneIndex(System.IO.Path.GetFileNameWithoutExtension(scenePath)); }
	}
}

namespace UnityEngine.SocialPlatforms
{
	// Only the namespace is used (a using directive); this keeps it in existence.
	internal static class Placeholder { }
}
