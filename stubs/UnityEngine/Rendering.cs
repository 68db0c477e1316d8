// Stand-in for Unity's rendering, sound, animation and particles (UnityEngine), plain: nothing is drawn
// or heard. Cameras project points for the host; a renderer is visible while enabled, active and in
// front of the main camera, and gets OnBecameInvisible when that ends. The rest keeps state only.
namespace UnityEngine
{
	/// <summary>
	/// Cameras project points from fieldOfView and screen aspect; a renderer counts as visible when
	/// enabled, active, not an asset and more than nearClipPlane ahead of the main camera, and
	/// CheckVisibility sends OnBecameInvisible when that ends. Sound, animation and particles only
	/// keep state.
	/// </summary>
	public class Camera : Behaviour
	{
		public float fieldOfView = 60f;
		public float nearClipPlane = 0.3f;

		public static Camera main
		{
			get
			{
				foreach (var go in Engine.Live())
				{
					if (go.tag != "MainCamera" || !go.activeInHierarchy) continue;
					var camera = go.GetComponent<Camera>();
					if (camera != null && camera.enabled) return camera;
				}
				return null;
			}
		}

		float TanHalf { get { return Mathf.Sin(fieldOfView * 0.5f * Mathf.Deg2Rad) / Mathf.Cos(fieldOfView * 0.5f * Mathf.Deg2Rad); } }
		static float Aspect { get { return (float)Screen.width / Screen.height; } }

		public Ray ScreenPointToRay(Vector3 position)
		{
			float x = (position.x / Screen.width * 2f - 1f) * TanHalf * Aspect;
			float y = (position.y / Screen.height * 2f - 1f) * TanHalf;
			return new Ray(transform.position, transform.rotation * new Vector3(x, y, 1f));
		}

		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 p = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			float x = (p.x / (p.z * TanHalf * Aspect) + 1f) * 0.5f * Screen.width;
			float y = (p.y / (p.z * TanHalf) + 1f) * 0.5f * Screen.height;
			return new Vector3(x, y, p.z);
		}
	}

	public class Material : Object
	{
		public Color color = Color.white;
	}

	public static class RenderSettings
	{
		public static Material skybox;
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		public Material material;
		internal bool wasVisible;

		public Bounds bounds { get { return new Bounds(transform.position, transform.lossyScale); } }

		public bool isVisible { get { return VisibleFrom(Camera.main); } }

		bool VisibleFrom(Camera main)
		{
			if (destroyed || !enabled || !gameObject.activeInHierarchy || Engine.IsAsset(gameObject)) return false;
			return main != null && Vector3.Dot(transform.position - main.transform.position, main.transform.forward) > main.nearClipPlane;
		}

		internal static void CheckVisibility()
		{
			Camera main = Camera.main;
			foreach (var go in Engine.Live())
			{
				var renderer = go.GetComponent<Renderer>();
				if (renderer == null) continue;
				bool visible = renderer.VisibleFrom(main);
				if (renderer.wasVisible && !visible) go.SendMessage("OnBecameInvisible");
				renderer.wasVisible = visible;
			}
		}
	}

	public class AudioClip : Object
	{
		public AudioClip(string name, float length)
		{
			this.name = name;
			this.length = length;
		}

		public float length { get; private set; }
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1f;
		public bool mute;
		public bool playOnAwake = true;
		public AudioRolloffMode rolloffMode;

		public bool isPlaying { get; private set; }

		public void Play() { isPlaying = true; }
		/// <summary>
		/// The delay is ignored here, unlike Unity, where playback starts after it.
		/// </summary>
		public void Play(ulong delay) { isPlaying = true; }
		public void Stop() { isPlaying = false; }
	}

	public class Animation : Behaviour
	{
		public bool isPlaying { get; private set; }

		public void Play() { isPlaying = true; }
		public void Stop() { isPlaying = false; }
	}

	public class ParticleSystem : Component
	{
		public float emissionRate = 10f;
		public float startSize = 1f;
		public Color startColor = Color.white;
	}
}
