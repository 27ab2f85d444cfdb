// Stand-ins for Unity's engine components and assets. There is no renderer, audio or physics simulation here:
// each holds the state the scripts set, the camera projects onto the screen, and a ray finds the box colliders.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	[Serializable]
	public sealed class AnimationState
	{
		[SerializeField] string m_name;
		public string name { get { return m_name; } set { m_name = value; } }
		public float speed = 1f;
		public float time;
		/// <summary>
		/// Always 1 here, whatever the clip; in Unity, length is the clip's length in seconds.
		/// </summary>
		public float length { get { return 1f; } }
	}

	public sealed class Animation : Behaviour, IEnumerable
	{
		[SerializeField] List<AnimationState> m_states = new List<AnimationState>();
		[NonSerialized] internal string m_playing;

		// A clip is there once it is asked for; the host names the scene's clips the same way.
		public AnimationState this[string name]
		{
			get
			{
				AnimationState s = m_states.Find(a => a.name == name);
				if (s == null)
				{
					s = new AnimationState();
					s.name = name;
					m_states.Add(s);
				}
				return s;
			}
		}
		public IEnumerator GetEnumerator() { return m_states.GetEnumerator(); }
		public bool Play()
		{
			if (m_states.Count == 0) return false;
			m_playing = m_states[0].name;
			return true;
		}
		/// <summary>
		/// Always returns true, because the indexer makes any missing state; Unity returns false
		/// when there is no animation of that name.
		/// </summary>
		public bool Play(string animation)
		{
			m_playing = this[animation].name;
			return true;
		}
		public void Stop() { m_playing = null; }
	}

	public sealed class Animator : Behaviour
	{
		[NonSerialized] internal Dictionary<string, object> m_parameters = new Dictionary<string, object>();
		[NonSerialized] internal Dictionary<int, float> m_layerWeights = new Dictionary<int, float>();
		public float speed = 1f;
		public void SetBool(string name, bool value) { m_parameters[name] = value; }
		public void SetFloat(string name, float value) { m_parameters[name] = value; }
		public void SetLayerWeight(int layerIndex, float weight) { m_layerWeights[layerIndex] = weight; }
	}

	public sealed class AudioClip : Object { }

	public sealed class AudioListener : Behaviour { }

	public sealed class AudioSource : Behaviour
	{
		[SerializeField] AudioClip m_clip;
		[NonSerialized] bool m_isPlaying;
		public AudioClip clip { get { return m_clip; } set { m_clip = value; } }
		public bool isPlaying { get { return m_isPlaying; } }
		public bool loop;
		public bool playOnAwake = true;
		public float volume = 1f;
		public int priority = 128;
		/// <summary>
		/// isPlaying stays true until Stop, as nothing plays or ends here; in Unity it turns false
		/// when a clip that does not loop finishes.
		/// </summary>
		public void Play() { m_isPlaying = m_clip != null; }
		/// <summary>
		/// The clip is ignored and isPlaying does not change; Unity plays the clip once.
		/// </summary>
		public void PlayOneShot(AudioClip clip) { }
		public void Stop() { m_isPlaying = false; }
	}

	public sealed class Camera : Behaviour
	{
		public float fieldOfView = 60f;
		public float pixelWidth { get { return Screen.width; } }
		public float pixelHeight { get { return Screen.height; } }
		public static Camera main
		{
			get
			{
				GameObject go = GameObject.FindGameObjectWithTag("MainCamera");
				return go == null ? null : go.GetComponent<Camera>();
			}
		}
		// A perspective view through the camera onto the screen: fieldOfView is the vertical angle, as in Unity, and
		// the screen's z is the distance in front of the camera.
		float UnitsPerHalfHeight { get { return (float)Math.Tan(fieldOfView * Math.PI / 360.0); } }
		public Ray ScreenPointToRay(Vector3 position)
		{
			float half = Screen.height / 2f, tan = UnitsPerHalfHeight;
			Vector3 local = new Vector3((position.x - Screen.width / 2f) / half * tan, (position.y - half) / half * tan, 1f);
			return new Ray(transform.position, (transform.rotation * local).normalized);
		}
		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			float half = Screen.height / 2f, scale = half / (local.z * UnitsPerHalfHeight);
			return new Vector3(Screen.width / 2f + local.x * scale, half + local.y * scale, local.z);
		}
	}

	public class Collider : Component
	{
		public bool enabled = true;

		// Where a ray enters the collider, if it does within the distance.
		internal virtual bool Hit(Ray ray, float distance, out float at) { at = 0f; return false; }
	}

	public class BoxCollider : Collider
	{
		public Vector3 center = Vector3.zero;
		public Vector3 size = Vector3.one;

		// The box stands in its object's position and scale, its sides along the world's axes.
		internal override bool Hit(Ray ray, float distance, out float at)
		{
			Vector3 scale = transform.lossyScale;
			Vector3 middle = transform.position + Vector3.Scale(center, scale), extent = Vector3.Scale(size, scale) * 0.5f;
			float near = 0f, far = distance;
			float[] o = { ray.origin.x - middle.x, ray.origin.y - middle.y, ray.origin.z - middle.z };
			float[] d = { ray.direction.x, ray.direction.y, ray.direction.z };
			float[] e = { Math.Abs(extent.x), Math.Abs(extent.y), Math.Abs(extent.z) };
			for (int i = 0; i < 3; i++)
			{
				if (d[i] == 0f)
				{
					if (Math.Abs(o[i]) > e[i]) { at = 0f; return false; }
					continue;
				}
				float t1 = (-e[i] - o[i]) / d[i], t2 = (e[i] - o[i]) / d[i];
				near = Math.Max(near, Math.Min(t1, t2));
				far = Math.Min(far, Math.Max(t1, t2));
			}
			at = near;
			return near <= far;
		}
	}

	public class Renderer : Component
	{
		public Material material;
		public bool enabled = true;
	}

	public class Material : Object
	{
		/// <summary>
		/// The shader argument is dropped, unlike Unity, where the material takes it as its shader.
		/// </summary>
		public Material(Shader shader) { }
		public Texture mainTexture;
	}

	public sealed class Shader : Object
	{
		/// <summary>
		/// Any name gives a new shader here; Unity returns null for a shader it cannot find.
		/// </summary>
		public static Shader Find(string name)
		{
			Shader s = new Shader();
			s.name = name;
			return s;
		}
	}

	public class Texture : Object { }

	public sealed class Light : Behaviour { }

	public class ParticleSystem : Component { }

	public class TextAsset : Object
	{
		public TextAsset(string text) { this.text = text; }
		public string text { get; private set; }
	}

	public struct Ray
	{
		internal Vector3 origin, direction;
		internal Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction; }
	}

	public struct RaycastHit
	{
		internal Collider m_collider;
		public Collider collider { get { return m_collider; } }
	}

	// Rays only: a ray hits the nearest enabled collider of an active object on a layer the mask takes. Triggers are
	// not fired here.
	public sealed class Physics
	{
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance) { return Raycast(ray, out hitInfo, distance, ~(1 << 2)); }
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance, int layerMask)
		{
			hitInfo = new RaycastHit();
			float nearest = distance, at;
			foreach (GameObject go in Engine.s_objects)
			{
				if (!go.activeInHierarchy || (layerMask & (1 << go.layer)) == 0) continue;
				foreach (Component c in go.m_components)
				{
					Collider box = c as Collider;
					if ((object)box != null && box.enabled && !box.m_destroyed && box.Hit(ray, nearest, out at))
					{
						nearest = at;
						hitInfo.m_collider = box;
					}
				}
			}
			return (object)hitInfo.m_collider != null;
		}
	}

	public class GUI
	{
		public static Color color { get; set; }
		public static void DrawTexture(Rect position, Texture image) { }
	}

	public sealed class Gizmos
	{
		public static Color color { get; set; }
		public static void DrawCube(Vector3 center, Vector3 size) { }
	}
}

namespace UnityEngine.SocialPlatforms
{
	public interface IAchievement
	{
		string id { get; set; }
		double percentCompleted { get; set; }
		void ReportProgress(Action<bool> callback);
	}
}
