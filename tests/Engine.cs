using System;
using UnityEngine;

namespace Tests
{
	/// <summary>Test helpers that do the scene's part: fresh state and objects whose fields are set before Awake.</summary>
	static class Engine
	{
		public static void Fresh()
		{
			Host.Reset();
			PlayerPrefs.DeleteAll();
			Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
		}

		/// <summary>An inactive object with the component; set its fields, then Wake.</summary>
		public static T Make<T>(string name = null, Transform parent = null) where T : Component
		{
			GameObject g = new GameObject(name ?? typeof(T).Name);
			g.SetActive(false);
			if (parent != null) g.transform.SetParent(parent, false);
			return g.AddComponent<T>();
		}

		public static T Wake<T>(this T c) where T : Component
		{
			c.gameObject.SetActive(true);
			return c;
		}
	}
}
