// Stand-in for the Unity player loop, as the host drives it: it ticks frames (Starts, Updates, due coroutines,
// then destruction and a pending scene load), builds the scenes the host supplies by name and holds the assets
// the host registers. Tick, AddScene, LoadScene, RegisterAsset and Reset are the host's hooks.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Reflection.Emit;

namespace UnityEngine
{
	public static class Engine
	{
		public const float FrameTime = 1f / 30f;

		internal static List<GameObject> s_objects = new List<GameObject>();
		internal static List<MonoBehaviour> s_behaviours = new List<MonoBehaviour>();
		internal static List<MonoBehaviour> s_pendingStart = new List<MonoBehaviour>();
		internal static List<Coroutine> s_coroutines = new List<Coroutine>();
		internal static List<KeyValuePair<Object, float>> s_destroyQueue = new List<KeyValuePair<Object, float>>();
		internal static List<string> s_sceneNames = new List<string>();
		internal static Dictionary<string, Action> s_scenes = new Dictionary<string, Action>();
		internal static Dictionary<string, Object> s_assets = new Dictionary<string, Object>(StringComparer.OrdinalIgnoreCase);
		internal static Dictionary<string, MethodInfo> s_methods = new Dictionary<string, MethodInfo>();
		internal static string s_pendingLoad;
		internal static int s_frame;

		#region host
		/// <summary>Runs one frame, in Unity's order.</summary>
		public static void Tick()
		{
			s_frame++;
			// Each tick is a fixed 1/30 second of game time scaled by timeScale, unlike Unity,
			// where deltaTime follows the real time the frame took.
			Time.s_deltaTime = FrameTime * Time.timeScale;
			Time.s_time += Time.s_deltaTime;
			Time.s_timeSinceLevelLoad += Time.s_deltaTime;

			foreach (MonoBehaviour mb in s_pendingStart.ToArray())
			{
				if (mb.m_destroyed || mb.m_started || !mb.m_live) continue;
				mb.m_started = true;
				object r = Call(mb, "Start", null, false);
				if (r is IEnumerator) StartCoroutine(mb, (IEnumerator)r, null);
			}
			s_pendingStart.RemoveAll(b => b.m_started || b.m_destroyed);
			// Only Update is sent each frame; Unity also sends FixedUpdate, LateUpdate and OnGUI,
			// which nothing here calls.
			foreach (MonoBehaviour mb in s_behaviours.ToArray())
			{
				if (!mb.m_live || !mb.m_started || mb.m_destroyed) continue;
				if (!mb.m_updateFound)
				{
					mb.m_update = FindMethod(mb.GetType(), "Update", null, false);
					mb.m_updateFound = true;
				}
				if (mb.m_update != null) Call(mb, mb.m_update, null);
			}
			foreach (Coroutine co in s_coroutines.ToArray())
				if (!co.m_done && co.IsDue) co.Step();
			s_coroutines.RemoveAll(c => c.m_done);

			for (int i = 0; i < s_destroyQueue.Count; i++)
			{
				if (s_destroyQueue[i].Value > Time.time) continue;
				Object o = s_destroyQueue[i].Key;
				s_destroyQueue.RemoveAt(i--);
				DestroyNow(o);
			}
			Sweep();
			if (s_pendingLoad != null) LoadScene(s_pendingLoad);
		}

		public static void Tick(int frames)
		{
			for (int i = 0; i < frames; i++) Tick();
		}

		/// <summary>Ticks frames until the given seconds of game time have passed.</summary>
		public static void TickSeconds(float seconds) { Tick((int)Math.Ceiling(seconds / FrameTime)); }

		/// <summary>Supplies the objects of a scene; scenes are numbered in the order they are added.</summary>
		public static void AddScene(string name, Action build)
		{
			if (!s_scenes.ContainsKey(name)) s_sceneNames.Add(name);
			s_scenes[name] = build;
		}

		/// <summary>Destroys every object not kept, then builds the named scene.</summary>
		public static void LoadScene(string name)
		{
			s_pendingLoad = null;
			Action build;
			if (!s_scenes.TryGetValue(name, out build))
			{
				Debug.LogError("Level '" + name + "' couldn't be loaded because it has not been added to the build settings.");
				return;
			}
			foreach (GameObject go in s_objects.ToArray())
				if (go.m_transform.m_parent == null && !go.m_keep && !go.m_isAsset && !go.m_destroyed) DestroyNow(go);
			Sweep();
			Application.s_loadedLevelName = name;
			Application.s_loadedLevel = s_sceneNames.IndexOf(name);
			Time.s_timeSinceLevelLoad = 0f;
			build();
		}

		/// <summary>Makes an object loadable with Resources.Load; a GameObject becomes a prefab, out of the scene.</summary>
		public static void RegisterAsset(string path, Object asset)
		{
			GameObject go = asset as GameObject;
			if (go != null)
			{
				go.m_isAsset = true;
				RefreshTree(go);
			}
			if (string.IsNullOrEmpty(asset.name)) asset.name = path.Substring(path.LastIndexOf('/') + 1);
			s_assets[path] = asset;
		}

		/// <summary>A new start of the player: every object, scene, asset and static value of the game is gone.</summary>
		public static void Reset()
		{
			foreach (GameObject go in s_objects)
			{
				go.m_destroyed = true;
				foreach (Component c in go.m_components) c.m_destroyed = true;
			}
			Assembly stubs = typeof(Engine).Assembly;
			string stubsName = stubs.GetName().Name;
			foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
			{
				if (a != stubs && !a.GetReferencedAssemblies().Any(r => r.Name == stubsName)) continue;
				foreach (Type t in a.GetTypes())
				{
					if (t.ContainsGenericParameters || t.IsEnum || t.IsInterface) continue;
					foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
						if (!f.IsLiteral && !f.IsInitOnly) f.SetValue(null, null);
					if (t.TypeInitializer == null) continue;
					// Reflection runs a type initializer only once; a call from IL runs it again.
					DynamicMethod init = new DynamicMethod("init", null, null, t.Module, true);
					ILGenerator il = init.GetILGenerator();
					il.Emit(OpCodes.Call, t.TypeInitializer);
					il.Emit(OpCodes.Ret);
					init.Invoke(null, null);
				}
			}
		}
		#endregion

		#region objects
		/// <summary>Awake the first time the object is active, then OnEnable or OnDisable as its state changes.</summary>
		internal static void Refresh(Component c)
		{
			Behaviour b = c as Behaviour;
			if ((object)b == null || b.m_destroyed) return;
			bool active = b.gameObject.activeInHierarchy;
			MonoBehaviour mb = b as MonoBehaviour;
			if (active && !b.m_awoken)
			{
				b.m_awoken = true;
				if ((object)mb != null)
				{
					s_pendingStart.Add(mb);
					Call(mb, "Awake", null, false);
				}
			}
			bool live = b.gameObject.activeInHierarchy && b.m_awoken && b.enabled && !b.m_destroyed;
			if (live != b.m_live)
			{
				b.m_live = live;
				if ((object)mb != null) Call(mb, live ? "OnEnable" : "OnDisable", null, false);
			}
			if ((object)mb != null && !b.gameObject.activeInHierarchy) StopCoroutines(mb, null);
		}

		internal static void RefreshTree(GameObject go)
		{
			foreach (Component c in go.m_components.ToArray()) Refresh(c);
			foreach (Transform child in go.m_transform.m_children.ToArray()) RefreshTree(child.gameObject);
		}

		internal static void QueueDestroy(Object obj, float t)
		{
			if (obj == null) return;
			s_destroyQueue.Add(new KeyValuePair<Object, float>(obj, Time.time + t));
		}

		static void DestroyNow(Object o)
		{
			if (o.m_destroyed) return;
			GameObject go = o as GameObject;
			if ((object)go != null)
			{
				foreach (Transform child in go.m_transform.m_children.ToArray()) DestroyNow(child.gameObject);
				foreach (Component c in go.m_components.ToArray()) DestroyNow(c);
				go.m_destroyed = true;
				Transform p = go.m_transform.m_parent;
				if ((object)p != null) p.m_children.RemoveAll(c => ReferenceEquals(c, go.m_transform));
				return;
			}
			Component comp = o as Component;
			if ((object)comp == null)
			{
				o.m_destroyed = true;
				return;
			}
			Behaviour b = comp as Behaviour;
			MonoBehaviour mb = comp as MonoBehaviour;
			if ((object)b != null && b.m_live)
			{
				b.m_live = false;
				if ((object)mb != null) Call(mb, "OnDisable", null, false);
			}
			if ((object)mb != null)
			{
				StopCoroutines(mb, null);
				if (mb.m_awoken) Call(mb, "OnDestroy", null, false);
			}
			comp.m_destroyed = true;
			if (!(comp is Transform)) comp.m_gameObject.m_components.RemoveAll(c => ReferenceEquals(c, comp));
		}

		static void Sweep()
		{
			s_objects.RemoveAll(g => g.m_destroyed);
			s_behaviours.RemoveAll(b => b.m_destroyed);
			s_pendingStart.RemoveAll(b => b.m_destroyed);
		}

		/// <summary>Copies a GameObject with its children and components; references into the copy point to the copies.</summary>
		internal static Object Clone(Object original, bool place, Vector3 position, Quaternion rotation)
		{
			if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject src = original as GameObject;
			if ((object)src == null && original is Component) src = ((Component)original).gameObject;
			if ((object)src == null)
			{
				Object copy = (Object)Activator.CreateInstance(original.GetType(), true);
				CopyFields(original, copy, new Dictionary<object, object>());
				copy.name = original.name + "(Clone)";
				return copy;
			}
			Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			GameObject root = CloneTree(src, null, map);
			foreach (KeyValuePair<object, object> pair in map.ToArray())
				if (pair.Key is Component && !(pair.Key is Transform)) CopyFields(pair.Key, pair.Value, map);
			root.name = src.name + "(Clone)";
			if (place)
			{
				root.m_transform.m_localPosition = position;
				root.m_transform.m_localRotation = rotation;
			}
			root.m_isAsset = false;
			RefreshTree(root);
			return (Object)map[original];
		}

		static GameObject CloneTree(GameObject src, GameObject parent, Dictionary<object, object> map)
		{
			GameObject go = new GameObject(src.name);
			go.m_isAsset = (object)parent == null;
			go.m_activeSelf = src.m_activeSelf;
			go.tag = src.tag;
			go.layer = src.layer;
			Transform t = go.m_transform, st = src.m_transform;
			t.m_localPosition = st.m_localPosition;
			t.m_localRotation = st.m_localRotation;
			t.m_localScale = st.m_localScale;
			if ((object)parent != null)
			{
				t.m_parent = parent.m_transform;
				parent.m_transform.m_children.Add(t);
			}
			map[src] = go;
			map[st] = t;
			foreach (Component c in src.m_components)
			{
				if (c is Transform || c.m_destroyed) continue;
				Component copy = (Component)Activator.CreateInstance(c.GetType(), true);
				go.Attach(copy);
				map[c] = copy;
			}
			foreach (Transform child in st.m_children) CloneTree(child.gameObject, go, map);
			return go;
		}

		// What Unity serializes: public and [SerializeField] fields, not [NonSerialized], readonly or delegates.
		static void CopyFields(object src, object dst, Dictionary<object, object> map)
		{
			for (Type t = src.GetType(); t != null && t != typeof(Object); t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.IsNotSerialized || f.IsInitOnly || typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
					if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), false)) continue;
					object value;
					if (CopyValue(f.GetValue(src), map, out value)) f.SetValue(dst, value);
				}
			}
		}

		static bool CopyValue(object v, Dictionary<object, object> map, out object copy)
		{
			copy = v;
			if (v == null || v is string || v.GetType().IsValueType) return true;
			if (v is Object)
			{
				object mapped;
				if (map.TryGetValue(v, out mapped)) copy = mapped;
				return true;
			}
			Type type = v.GetType();
			if (type.IsArray)
			{
				Array a = (Array)v, b = Array.CreateInstance(type.GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++)
				{
					object e;
					if (CopyValue(a.GetValue(i), map, out e)) b.SetValue(e, i);
				}
				copy = b;
				return true;
			}
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList a = (IList)v, b = (IList)Activator.CreateInstance(type);
				foreach (object item in a)
				{
					object e;
					b.Add(CopyValue(item, map, out e) ? e : null);
				}
				copy = b;
				return true;
			}
			string ns = type.Namespace ?? "";
			if (type.IsDefined(typeof(SerializableAttribute), false) && ns != "System" && !ns.StartsWith("System."))
			{
				copy = Activator.CreateInstance(type, true);
				CopyFields(v, copy, map);
				return true;
			}
			return false;
		}
		#endregion

		#region messages
		/// <summary>A message method by name, public or not, declared on the type or a base.</summary>
		internal static MethodInfo FindMethod(Type type, string name, object value, bool withValue)
		{
			string key = type.FullName + ":" + name + ":" + (withValue ? (value == null ? "null" : value.GetType().FullName) : "");
			MethodInfo found;
			if (s_methods.TryGetValue(key, out found)) return found;
			MethodInfo none = null, one = null;
			for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
			{
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (m.Name != name) continue;
					ParameterInfo[] ps = m.GetParameters();
					if (ps.Length == 0 && none == null) none = m;
					if (ps.Length == 1 && one == null && (value == null ? !ps[0].ParameterType.IsValueType || !withValue : ps[0].ParameterType.IsInstanceOfType(value))) one = m;
				}
			}
			found = withValue ? (one ?? none) : (none ?? one);
			s_methods[key] = found;
			return found;
		}

		/// <summary>Calls a message; an exception in it is logged and the frame goes on, as in Unity.</summary>
		internal static object Call(MonoBehaviour mb, string name, object value, bool withValue)
		{
			MethodInfo m = FindMethod(mb.GetType(), name, value, withValue);
			return m == null ? null : Call(mb, m, value);
		}

		static object Call(MonoBehaviour mb, MethodInfo m, object value)
		{
			try
			{
				object[] args = m.GetParameters().Length == 0 ? null : new object[] { value };
				return m.Invoke(mb, args);
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException);
				return null;
			}
		}

		internal static void SendMessage(GameObject go, string name, object value, bool withValue)
		{
			if (!go.activeInHierarchy) return;
			bool received = false;
			foreach (Component c in go.m_components.ToArray())
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if ((object)mb == null || mb.m_destroyed || FindMethod(mb.GetType(), name, value, withValue) == null) continue;
				received = true;
				Call(mb, name, value, withValue);
			}
			if (!received) Debug.LogError("SendMessage " + name + " has no receiver!");
		}
		#endregion

		#region coroutines
		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string name)
		{
			if (!owner.gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
				return null;
			}
			Coroutine co = new Coroutine();
			co.m_owner = owner;
			co.m_routine = routine;
			co.m_name = name;
			co.Step();
			if (!co.m_done) s_coroutines.Add(co);
			return co;
		}

		internal static void StopCoroutines(MonoBehaviour owner, string name)
		{
			foreach (Coroutine co in s_coroutines)
				if (ReferenceEquals(co.m_owner, owner) && (name == null || co.m_name == name)) co.m_done = true;
		}
		#endregion
	}
}
