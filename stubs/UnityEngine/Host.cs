// Stand-in for the part of Unity's player that runs the game: the frame loop (Start, FixedUpdate with the
// physics step, Update, the animators' step, Invoke, coroutines, LateUpdate, end of frame, Destroy, scene loads) and Time.
// Host is the host-side entry that the example and the tests drive: frames, scenes and input.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public static class Time
	{
		/// <summary>
		/// No cap applies here, so one long frame gives an equally long deltaTime. Unity clamps it
		/// to Time.maximumDeltaTime.
		/// </summary>
		public static float deltaTime { get { return Host.inFixedStep ? fixedDeltaTime : Host.frameTime * timeScale; } }
		public static float fixedDeltaTime = 0.02f;
		public static float timeScale = 1f;
		/// <summary>
		/// Stays at the frame's time while FixedUpdate runs. In Unity, Time.time read inside
		/// FixedUpdate returns the fixed-step time instead.
		/// </summary>
		public static float time { get; internal set; }
		/// <summary>
		/// Advances by Host.frameTime each frame rather than by the wall clock. In Unity it reads
		/// the real time that has passed.
		/// </summary>
		public static float realtimeSinceStartup { get; internal set; }
		public static float timeSinceLevelLoad { get { return time - Host.levelLoadTime; } }
	}

	public static class Host
	{
		/// <summary>Real seconds that one frame lasts.</summary>
		public static float frameTime = 0.02f;
		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<InvokeCall> invokes = new List<InvokeCall>();
		static readonly List<(Object target, float due)> destroyQueue = new List<(Object, float)>();
		static readonly Dictionary<string, (int index, Action build)> scenes = new Dictionary<string, (int, Action)>();
		/// <summary>The project's Script Execution Order: scripts with a lower number run first (0 when not listed).</summary>
		public static readonly Dictionary<Type, int> executionOrder = new Dictionary<Type, int>();
		internal static bool inFixedStep;
		internal static float levelLoadTime;
		static float fixedTime;
		static string pendingScene;

		internal class InvokeCall
		{
			public MonoBehaviour target; public string method; public float due, repeat;
		}

		/// <summary>Registers a scene of the build settings: its index and the builder that creates its objects.</summary>
		public static void RegisterScene(string name, int buildIndex, Action build) { scenes[name] = (buildIndex, build); }
		internal static bool HasScene(string name) { return scenes.ContainsKey(name); }
		internal static int SceneIndex(string name) { return scenes.TryGetValue(name, out var s) ? s.index : -1; }
		internal static string SceneName(int index) { return scenes.FirstOrDefault(s => s.Value.index == index).Key; }

		/// <summary>Loads a registered scene now, as the player does for the first scene.</summary>
		public static void LoadScene(string name) { pendingScene = null; LoadNow(name); }
		internal static void RequestScene(string name) { pendingScene = name; }

		public static void SetKey(KeyCode key, bool down) { Input.Set(key, down); }
		public static void SetMouseButton(int button, bool down) { Input.Set(KeyCode.Mouse0 + button, down); }
		public static void SetAxis(string axis, float value) { Input.axes[axis] = value; }

		/// <summary>Clears every object, queue, input and time, for a fresh start (PlayerPrefs stay).</summary>
		public static void Reset()
		{
			foreach (GameObject g in objects.Where(o => o.transform.parent == null).ToList()) DestroyNow(g);
			objects.Clear(); invokes.Clear(); destroyQueue.Clear(); scenes.Clear(); executionOrder.Clear();
			Input.Clear(); Physics.Clear();
			pendingScene = null; SceneManagement.SceneManager.active = default;
			Time.time = 0; Time.timeScale = 1; Time.fixedDeltaTime = 0.02f; fixedTime = 0; levelLoadTime = 0;
		}

		/// <summary>Runs the given number of frames.</summary>
		public static void Frames(int count = 1)
		{
			for (int i = 0; i < count; i++) Frame();
		}

		/// <summary>Runs frames for the given real seconds.</summary>
		public static void Seconds(float seconds) { Frames((int)Math.Ceiling(seconds / frameTime)); }

		static void Frame()
		{
			// A Destroy the host made between frames (a click) belongs to the frame that just ended: done
			// before this frame's scripts run.
			DestroyDue();
			Input.BeginFrame();
			Time.time += Time.deltaTime;
			Time.realtimeSinceStartup += frameTime;
			foreach (MonoBehaviour b in Running()) StartOnce(b);
			float fixedEnd = Time.time - 1e-4f;
			while (fixedTime + Time.fixedDeltaTime <= fixedEnd && Time.timeScale > 0)
			{
				fixedTime += Time.fixedDeltaTime;
				inFixedStep = true;
				try
				{
					Call("FixedUpdate");
					Physics.Simulate(Time.fixedDeltaTime);
				}
				finally { inFixedStep = false; }
			}
			if (Time.timeScale == 0) fixedTime = Time.time;
			Call("Update");
			foreach (Animator a in ActiveObjects().SelectMany(g => g.components.OfType<Animator>()).Where(a => a.enabled).ToList())
				a.Advance(Time.deltaTime);
			RunInvokes();
			RunCoroutines(false);
			Call("LateUpdate");
			RunCoroutines(true);
			DestroyDue();
			if (pendingScene != null)
			{
				string name = pendingScene;
				pendingScene = null;
				LoadNow(name);
			}
		}

		static void DestroyDue()
		{
			foreach (var d in destroyQueue.Where(d => d.due <= Time.time).ToList())
			{
				destroyQueue.Remove(d);
				if (d.target) DestroyNow(d.target);
			}
		}

		internal static IEnumerable<GameObject> ActiveObjects() { return objects.Where(g => g.activeInHierarchy).ToList(); }

		static List<MonoBehaviour> Running()
		{
			return objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<MonoBehaviour>())
				.Where(b => b.enabled && !b.destroyed).OrderBy(b => executionOrder.TryGetValue(b.GetType(), out int order) ? order : 0).ToList();
		}

		static void StartOnce(MonoBehaviour b)
		{
			if (b.started || !b.awoken) return;
			b.started = true;
			b.SendMessageToSelf("Start", null);
		}

		static void Call(string message)
		{
			foreach (MonoBehaviour b in Running())
			{
				if (!b.isActiveAndEnabled || b.destroyed) continue;
				StartOnce(b);
				b.SendMessageToSelf(message, null);
			}
		}

		/// <summary>Sends a message to every running behaviour, as the player does for OnApplicationPause and OnApplicationQuit.</summary>
		public static void Broadcast(string message, object argument = null)
		{
			foreach (MonoBehaviour b in Running()) b.SendMessageToSelf(message, argument);
		}

		internal static void AddInvoke(MonoBehaviour target, string method, float time, float repeat)
		{
			invokes.Add(new InvokeCall { target = target, method = method, due = Time.time + time, repeat = repeat });
		}

		static void RunInvokes()
		{
			foreach (InvokeCall call in invokes.Where(c => c.due <= Time.time + 1e-5f).ToList())
			{
				if (!invokes.Contains(call)) continue;
				if (call.target.destroyed) { invokes.Remove(call); continue; }
				if (call.repeat > 0) call.due += call.repeat; else invokes.Remove(call);
				call.target.SendMessageToSelf(call.method, null);
			}
		}

		static void RunCoroutines(bool endOfFrame)
		{
			foreach (MonoBehaviour b in objects.SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList())
			{
				// A coroutine started during Update or an Invoke that yields null passes Ready
				// here and steps again in the same frame. In Unity, yield return null resumes only
				// after the next frame's Update.
				foreach (Coroutine c in b.coroutines.ToList())
					if (!c.done && c.Ready(endOfFrame)) c.Step();
				b.coroutines.RemoveAll(c => c.done);
			}
		}

		// Awake once, then OnEnable, for a component whose object is (now) active.
		internal static void Activate(Component c)
		{
			if (!(c is MonoBehaviour m) || m.destroyed) return;
			if (!m.awoken)
			{
				m.awoken = true;
				m.SendMessageToSelf("Awake", null);
			}
			if (m.enabled && m.gameObject.activeInHierarchy && !m.destroyed) m.SendMessageToSelf("OnEnable", null);
		}

		// destroying: the active hierarchy is about to go, so its behaviours get OnDisable as on deactivation.
		internal static void HierarchyActivated(GameObject g, bool active, bool destroying = false)
		{
			foreach (Transform t in g.transform.SelfAndDescendants(true).ToList())
			{
				if (t.gameObject.activeInHierarchy != (active || destroying) || (t != g.transform && !t.gameObject.activeSelf)) continue;
				foreach (MonoBehaviour m in t.gameObject.components.OfType<MonoBehaviour>().ToList())
				{
					if (active) Activate(m);
					else
					{
						if (m.enabled && m.awoken) m.SendMessageToSelf("OnDisable", null);
						m.StopAllCoroutines();
					}
				}
			}
		}

		internal static void ScheduleDestroy(Object o, float delay) { destroyQueue.Add((o, Time.time + delay)); }

		/// <summary>
		/// A Transform passed here skips both branches and is only marked destroyed. Unity refuses
		/// to destroy a Transform component and logs an error.
		/// </summary>
		internal static void DestroyNow(Object o)
		{
			if (o.destroyed) return;
			if (o is GameObject g)
			{
				if (g.activeInHierarchy) HierarchyActivated(g, false, true);
				foreach (Transform t in g.transform.SelfAndDescendants(true).ToList())
				{
					foreach (Component c in t.gameObject.components.ToList()) Remove(c);
					t.gameObject.destroyed = true;
					objects.Remove(t.gameObject);
				}
				g.transform.SetParentQuietly(null);
			}
			else if (o is Component c && !(c is Transform))
			{
				if (c is MonoBehaviour m && m.enabled && m.awoken && m.gameObject.activeInHierarchy) m.SendMessageToSelf("OnDisable", null);
				Remove(c);
				c.gameObject.components.Remove(c);
			}
			else o.destroyed = true;
		}

		static void Remove(Component c)
		{
			if (c is MonoBehaviour m)
			{
				if (m.awoken) m.SendMessageToSelf("OnDestroy", null);
				m.StopAllCoroutines();
				invokes.RemoveAll(i => i.target == m);
			}
			if (c is Collider col) Physics.Forget(col);
			c.destroyed = true;
		}

		static void LoadNow(string name)
		{
			if (!scenes.TryGetValue(name, out var scene)) { Debug.LogError("Scene '" + name + "' is not in the build settings"); return; }
			foreach (GameObject g in objects.Where(o => o.transform.parent == null && !o.keepOnLoad).ToList()) DestroyNow(g);
			SceneManagement.Scene previous = SceneManagement.SceneManager.active;
			SceneManagement.SceneManager.active = new SceneManagement.Scene(name, scene.index);
			levelLoadTime = Time.time;
			scene.build();
			SceneManagement.SceneManager.RaiseLoaded(previous);
		}
	}

	public sealed class Coroutine : YieldInstruction
	{
		readonly MonoBehaviour owner;
		readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal readonly string method;
		internal bool done;
		object wait;
		float resumeAt;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine)
		{
			this.owner = owner;
			stack.Push(routine);
			method = routine.GetType().Name.Split('>')[0].TrimStart('<');
		}

		internal bool Runs(IEnumerator routine) { return stack.Contains(routine); }

		internal bool Ready(bool endOfFrame)
		{
			if (wait is WaitForEndOfFrame) return endOfFrame;
			if (endOfFrame) return false;
			if (wait is WaitForSeconds) return Time.time >= resumeAt - 1e-5f;
			if (wait is WaitForSecondsRealtime) return Time.realtimeSinceStartup >= resumeAt - 1e-5f;
			if (wait is Coroutine other) return other.done;
			return true;
		}

		internal void Step()
		{
			while (!done && stack.Count > 0)
			{
				if (owner.destroyed || !owner.gameObject.activeInHierarchy) { done = true; return; }
				IEnumerator top = stack.Peek();
				if (!top.MoveNext()) { stack.Pop(); continue; }
				wait = top.Current;
				if (wait is IEnumerator nested) { stack.Push(nested); continue; }
				if (wait is WaitForSeconds w) resumeAt = Time.time + w.seconds;
				if (wait is WaitForSecondsRealtime r) resumeAt = Time.realtimeSinceStartup + r.seconds;
				return;
			}
			done = true;
		}
	}

	public class YieldInstruction { }
	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}
	public class WaitForSecondsRealtime : YieldInstruction
	{
		internal readonly float seconds;
		public WaitForSecondsRealtime(float seconds) { this.seconds = seconds; }
	}
	public sealed class WaitForEndOfFrame : YieldInstruction { }
}
