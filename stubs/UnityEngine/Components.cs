// Stand-ins for Unity's engine components and assets. There is no renderer, physics or audio here: each holds
// the state the scripts set, and that is all.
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
		public void Play() { m_isPlaying = m_clip != null; }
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
		public Ray ScreenPointToRay(Vector3 position) { return new Ray(transform.position, transform.rotation * Vector3.forward); }
		// Nothing is drawn: every point is at the middle of the screen.
		public Vector3 WorldToScreenPoint(Vector3 position) { return new Vector3(Screen.width / 2f, Screen.height / 2f, 0f); }
	}

	public class Collider : Component
	{
		public bool enabled = true;
	}

	public class BoxCollider : Collider { }

	public class Renderer : Component
	{
		public Material material;
		public bool enabled = true;
	}

	public class Material : Object
	{
		public Material(Shader shader) { }
		public Texture mainTexture;
	}

	public sealed class Shader : Object
	{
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
		public Collider collider { get { return null; } }
	}

	// There is no physics world: a ray hits nothing.
	public sealed class Physics
	{
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance)
		{
			hitInfo = new RaycastHit();
			return false;
		}
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance, int layerMask) { return Raycast(ray, out hitInfo, distance); }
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
