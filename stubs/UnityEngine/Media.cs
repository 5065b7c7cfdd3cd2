// Stand-in for Unity's assets and renderers: AudioSource/AudioClip (playing state only, no sound),
// Renderer, Material, Texture, Sprite, ParticleSystem, Projector, LightProbeGroup. Nothing is drawn.
namespace UnityEngine
{
	public class AudioClip : Object { public float length; }

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1, pitch = 1;
		public bool loop, mute, playOnAwake = true;
		public bool isPlaying { get; private set; }
		public void Play() { isPlaying = clip != null; }
		public void PlayOneShot(AudioClip c) { lastOneShot = c; }
		public void PlayOneShot(AudioClip c, float volumeScale) { lastOneShot = c; }
		/// <summary>The clip of the last PlayOneShot, for the host to see what sounded.</summary>
		public AudioClip lastOneShot { get; private set; }
		public void Stop() { isPlaying = false; }
		public void Pause() { isPlaying = false; }
	}

	public class Texture : Object { }
	public class Texture2D : Texture { }
	public class Sprite : Object { }

	public class Material : Object
	{
		public Color color = Color.white;
		public Texture mainTexture;
	}

	public class Renderer : Component
	{
		Material shared = new Material();
		public bool enabled = true;
		public int lightmapIndex = -1;
		public Vector4 lightmapScaleOffset;
		public Material material { get { return shared; } set { shared = value; } }
	}
	public class MeshRenderer : Renderer { }
	public class SkinnedMeshRenderer : Renderer { }

	public class ParticleSystem : Component
	{
		public bool isPlaying { get; private set; } = true;
		public void Play() { isPlaying = true; }
		public void Stop() { isPlaying = false; }
	}

	public class Projector : Behaviour { }

	public class LightProbeGroup : Behaviour { public Vector3[] probePositions = new Vector3[0]; }
}
