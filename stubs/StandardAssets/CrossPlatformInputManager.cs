// Stand-in for Unity Standard Assets' CrossPlatformInput: on desktop the virtual axes are the Input axes.
using UnityEngine;

namespace UnityStandardAssets.CrossPlatformInput
{
	public static class CrossPlatformInputManager
	{
		public static float GetAxis(string name) { return Input.GetAxis(name); }
	}
}
