// Stand-in for Unity's animation: Animator with parameters and states (the controller asset's part, its
// state behaviours and its parameter -> state transitions, is given by the host), StateMachineBehaviour,
// and the legacy Animation component.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class RuntimeAnimatorController : Object { }

	public struct AnimatorStateInfo
	{
		internal string state;
		public bool IsName(string name) { return state == name || (state != null && state.EndsWith("." + name)); }
	}

	public class StateMachineBehaviour : ScriptableObject
	{
		public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
		public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
		public virtual void OnStateMachineEnter(Animator animator, int stateMachinePathHash) { }
	}

	public class Animator : Behaviour
	{
		readonly Dictionary<string, object> parameters = new Dictionary<string, object>();
		readonly Dictionary<string, List<StateMachineBehaviour>> behaviours = new Dictionary<string, List<StateMachineBehaviour>>();
		readonly Dictionary<string, string> transitions = new Dictionary<string, string>();
		readonly Dictionary<string, (string to, float exitTime)> exits = new Dictionary<string, (string, float)>();
		string state;
		float stateTime;
		public RuntimeAnimatorController runtimeAnimatorController;
		public float speed = 1;

		/// <summary>Host side (the controller asset): a behaviour on a state ("Machine.State") or on a sub-state machine ("Machine").</summary>
		public void AddStateBehaviour(string stateOrMachine, StateMachineBehaviour behaviour)
		{
			if (!behaviours.TryGetValue(stateOrMachine, out var list)) behaviours[stateOrMachine] = list = new List<StateMachineBehaviour>();
			list.Add(behaviour);
		}
		/// <summary>Host side (the controller asset): setting this bool true, or this trigger, moves to the state.</summary>
		public void AddTransition(string parameter, string toState) { transitions[parameter] = toState; }
		/// <summary>Host side (the controller asset): the state moves on to toState once it has played exitTime seconds.</summary>
		public void AddExitTransition(string fromState, string toState, float exitTime) { exits[fromState] = (toState, exitTime); }

		// The frame's animation step, after Update.
		internal void Advance(float deltaTime)
		{
			stateTime += deltaTime * speed;
			if (state != null && exits.TryGetValue(state, out var exit) && stateTime >= exit.exitTime) Play(exit.to);
		}

		public void Play(string stateName)
		{
			string previous = state;
			foreach (StateMachineBehaviour b in Behaviours(previous)) b.OnStateExit(this, GetCurrentAnimatorStateInfo(0), 0);
			state = stateName;
			stateTime = 0;
			string machine = Machine(stateName);
			if (machine != null && machine != Machine(previous))
				foreach (StateMachineBehaviour b in Behaviours(machine)) b.OnStateMachineEnter(this, machine.GetHashCode());
			foreach (StateMachineBehaviour b in Behaviours(stateName)) b.OnStateEnter(this, GetCurrentAnimatorStateInfo(0), 0);
		}

		static string Machine(string s) { int i = s == null ? -1 : s.LastIndexOf('.'); return i < 0 ? null : s.Substring(0, i); }
		List<StateMachineBehaviour> Behaviours(string s)
		{
			return s != null && behaviours.TryGetValue(s, out var list) ? list.ToList() : new List<StateMachineBehaviour>();
		}

		/// <summary>
		/// The layer is ignored; this stub keeps a single state for all layers.
		/// </summary>
		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layer) { return new AnimatorStateInfo { state = state }; }

		void Set(string name, object value)
		{
			bool rising = value is bool b && b && !GetBool(name);
			parameters[name] = value;
			// The transition and its exit and enter callbacks run at once inside SetBool, whereas
			// Unity evaluates transitions in its next animator update.
			if (rising && transitions.TryGetValue(name, out string to)) Play(to);
		}

		public void SetBool(string name, bool value) { Set(name, value); }
		public void SetFloat(string name, float value) { Set(name, value); }
		/// <summary>
		/// dampTime and deltaTime are ignored and the value jumps at once, unlike Unity, which
		/// eases the parameter toward it.
		/// </summary>
		public void SetFloat(string name, float value, float dampTime, float deltaTime) { Set(name, value); }
		public bool GetBool(string name) { return parameters.TryGetValue(name, out object v) && v is bool b && b; }
		public float GetFloat(string name) { return parameters.TryGetValue(name, out object v) && v is float f ? f : 0; }
	}

	public enum WrapMode { Once = 1, Loop = 2, PingPong = 4, Default = 0, ClampForever = 8 }

	public class AnimationClip : Object { public float length = 1; }

	public class AnimationState
	{
		public string name;
		public float time, speed = 1;
		public AnimationClip clip;
	}

	public class Animation : Behaviour
	{
		readonly Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();
		public AnimationClip clip;
		public WrapMode wrapMode;
		public bool isPlaying { get; private set; }
		public AnimationState this[string name]
		{
			get
			{
				if (!states.TryGetValue(name, out AnimationState s)) states[name] = s = new AnimationState { name = name, clip = clip };
				return s;
			}
		}
		public bool Play() { isPlaying = clip != null; return isPlaying; }
		public bool Play(string name) { isPlaying = true; return true; }
		public void Stop() { isPlaying = false; }
	}
}
