// Stand-in for UnityEngine.Object, GameObject, Component, Behaviour and MonoBehaviour: the object model the
// scripts run on. The frame loop, destruction and scene loading they hand on to live in Engine.cs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute { }

	public class Object
	{
		[NonSerialized] internal bool m_destroyed;
		[NonSerialized] string m_name = "";

		public string name { get { return GetName(); } set { SetName(value); } }
		internal virtual string GetName() { return m_name; }
		internal virtual void SetName(string value) { m_name = value; }

		// A destroyed object equals null, as in Unity.
		public static bool operator ==(Object x, Object y)
		{
			bool xnull = (object)x == null || x.m_destroyed;
			bool ynull = (object)y == null || y.m_destroyed;
			if (xnull || ynull) return xnull && ynull;
			return ReferenceEquals(x, y);
		}
		public static bool operator !=(Object x, Object y) { return !(x == y); }
		public override bool Equals(object other) { return (other == null || other is Object) && this == (Object)other; }
		public override int GetHashCode() { return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this); }
		public override string ToString() { return name + " (" + GetType().Name + ")"; }

		public static Object Instantiate(Object original) { return Engine.Clone(original, false, Vector3.zero, Quaternion.identity); }
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Engine.Clone(original, true, position, rotation); }
		public static void Destroy(Object obj) { Engine.QueueDestroy(obj, 0f); }
		public static void Destroy(Object obj, float t) { Engine.QueueDestroy(obj, t); }
		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject ?? ((Component)target).gameObject;
			go.transform.Root().gameObject.m_keep = true;
		}
	}

	public sealed class GameObject : Object
	{
		[NonSerialized] internal List<Component> m_components = new List<Component>();
		[NonSerialized] internal Transform m_transform;
		[NonSerialized] internal bool m_activeSelf = true;
		[NonSerialized] internal bool m_isAsset;
		[NonSerialized] internal bool m_keep;

		public GameObject() : this("New Game Object") { }
		public GameObject(string name)
		{
			this.name = name;
			tag = "Untagged";
			Engine.s_objects.Add(this);
			m_transform = new Transform();
			Attach(m_transform);
		}

		/// <summary>
		/// Any tag string is accepted and stored here; Unity throws a UnityException when a tag
		/// that is not defined in the tag manager is assigned.
		/// </summary>
		public string tag { get; set; }
		public int layer { get; set; }
		public Transform transform { get { return m_transform; } }
		public GameObject gameObject { get { return this; } }
		public bool activeSelf { get { return m_activeSelf; } }
		public bool activeInHierarchy
		{
			get
			{
				if (!m_activeSelf || m_destroyed) return false;
				Transform p = m_transform.m_parent;
				return (object)p == null ? !m_isAsset : p.gameObject.activeInHierarchy;
			}
		}
		public Animation animation { get { return GetComponent<Animation>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }

		internal void Attach(Component c)
		{
			c.m_gameObject = this;
			m_components.Add(c);
			MonoBehaviour mb = c as MonoBehaviour;
			if ((object)mb != null) Engine.s_behaviours.Add(mb);
		}

		public T AddComponent<T>() where T : Component
		{
			T c = (T)Activator.CreateInstance(typeof(T), true);
			Attach(c);
			Engine.Refresh(c);
			return c;
		}

		public T GetComponent<T>() where T : Component
		{
			foreach (Component c in m_components)
				if (c is T && !c.m_destroyed) return (T)c;
			return null;
		}

		public T GetComponentInChildren<T>() where T : Component
		{
			T[] all = GetComponentsInChildren<T>(false);
			return all.Length > 0 ? all[0] : null;
		}
		public T[] GetComponentsInChildren<T>() where T : Component { return GetComponentsInChildren<T>(false); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) where T : Component
		{
			List<T> found = new List<T>();
			Collect(this, includeInactive, found);
			return found.ToArray();
		}
		static void Collect<T>(GameObject go, bool includeInactive, List<T> found) where T : Component
		{
			if (!includeInactive && !go.activeInHierarchy) return;
			foreach (Component c in go.m_components)
				if (c is T && !c.m_destroyed) found.Add((T)c);
			foreach (Transform child in go.m_transform.m_children)
				Collect(child.gameObject, includeInactive, found);
		}

		public void SetActive(bool value)
		{
			m_activeSelf = value;
			Engine.RefreshTree(this);
		}
		public void SetActiveRecursively(bool state)
		{
			SetFlag(this, state);
			Engine.RefreshTree(this);
		}
		static void SetFlag(GameObject go, bool state)
		{
			go.m_activeSelf = state;
			foreach (Transform child in go.m_transform.m_children) SetFlag(child.gameObject, state);
		}

		public void SendMessage(string methodName) { Engine.SendMessage(this, methodName, null, false); }
		public void SendMessage(string methodName, object value) { Engine.SendMessage(this, methodName, value, true); }

		// "/A/B" is a path from a root, "A/B" an object B whose parent is A, a plain name any active object.
		public static GameObject Find(string name)
		{
			bool rooted = name.StartsWith("/");
			string[] path = name.Trim('/').Split('/');
			foreach (GameObject go in Engine.s_objects)
			{
				if (!go.activeInHierarchy) continue;
				Transform t = go.m_transform;
				int i = path.Length - 1;
				while (i >= 0 && (object)t != null && t.gameObject.name == path[i])
				{
					t = t.m_parent;
					i--;
				}
				if (i < 0 && (!rooted || (object)t == null)) return go;
			}
			return null;
		}
		/// <summary>
		/// Any tag is looked up, and one that matches nothing simply gives null; Unity throws a
		/// UnityException when the tag is not defined.
		/// </summary>
		public static GameObject FindGameObjectWithTag(string tag)
		{
			foreach (GameObject go in Engine.s_objects)
				if (go.activeInHierarchy && go.tag == tag) return go;
			return null;
		}
	}

	public class Component : Object
	{
		[NonSerialized] internal GameObject m_gameObject;

		internal override string GetName() { return m_gameObject.name; }
		internal override void SetName(string value) { if ((object)m_gameObject != null) m_gameObject.name = value; }

		public GameObject gameObject { get { return m_gameObject; } }
		public Transform transform { get { return m_gameObject.m_transform; } }
		public string tag { get { return m_gameObject.tag; } set { m_gameObject.tag = value; } }
		public Animation animation { get { return GetComponent<Animation>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Light light { get { return GetComponent<Light>(); } }
		public T GetComponent<T>() where T : Component { return m_gameObject.GetComponent<T>(); }
		public T GetComponentInChildren<T>() where T : Component { return m_gameObject.GetComponentInChildren<T>(); }
		public T[] GetComponentsInChildren<T>() where T : Component { return m_gameObject.GetComponentsInChildren<T>(); }
	}

	public class Behaviour : Component
	{
		[SerializeField] bool m_enabled = true;
		[NonSerialized] internal bool m_awoken;
		[NonSerialized] internal bool m_live;

		public bool enabled
		{
			get { return m_enabled; }
			set { m_enabled = value; Engine.Refresh(this); }
		}
	}

	public class MonoBehaviour : Behaviour
	{
		[NonSerialized] internal bool m_started;
		[NonSerialized] internal bool m_updateFound;
		[NonSerialized] internal MethodInfo m_update;

		public Coroutine StartCoroutine(IEnumerator routine) { return Engine.StartCoroutine(this, routine, null); }
		public Coroutine StartCoroutine(string methodName)
		{
			MethodInfo m = Engine.FindMethod(GetType(), methodName, null, false);
			return Engine.StartCoroutine(this, (IEnumerator)m.Invoke(this, null), methodName);
		}
		public void StopCoroutine(string methodName) { Engine.StopCoroutines(this, methodName); }
	}

	public class YieldInstruction { }

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float m_seconds;
		public WaitForSeconds(float seconds) { m_seconds = seconds; }
	}

	/// <summary>
	/// Yielded from a coroutine, an AsyncOperation here waits only one frame, since Step treats it
	/// like any object that is neither a Coroutine nor a WaitForSeconds; Unity resumes the
	/// coroutine only once the operation is done.
	/// </summary>
	public class AsyncOperation : YieldInstruction { }

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour m_owner;
		internal IEnumerator m_routine;
		internal string m_name;
		internal bool m_done;
		internal int m_waitFrame;
		internal float m_resumeAt = -1f;
		internal Coroutine m_waitFor;

		internal bool IsDue
		{
			get
			{
				if (m_waitFor != null) return m_waitFor.m_done;
				return Engine.s_frame > m_waitFrame && (m_resumeAt < 0f || Time.time >= m_resumeAt);
			}
		}

		internal void Step()
		{
			try
			{
				if (!m_routine.MoveNext())
				{
					m_done = true;
					return;
				}
			}
			catch (Exception e)
			{
				Debug.LogException(e);
				m_done = true;
				return;
			}
			object y = m_routine.Current;
			m_waitFrame = Engine.s_frame;
			m_waitFor = y as Coroutine;
			WaitForSeconds w = y as WaitForSeconds;
			m_resumeAt = w != null ? Time.time + w.m_seconds : -1f;
		}
	}
}
