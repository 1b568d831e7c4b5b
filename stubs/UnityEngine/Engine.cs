// Stand-in for the Unity engine (UnityEngine): not the engine, a plain host that lets the project's scripts run.
// The host (example/, tests/) drives it through EngineHost: frames, pause and resume, backdoor clicks, assets.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
	public class Object
	{
		internal bool m_destroyed;
		string m_name = string.Empty;
		public HideFlags hideFlags;

		public virtual string name { get { return m_name; } set { m_name = value; } }

		static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.m_destroyed; }
		public static bool operator ==(Object a, Object b) { return IsNull(a) || IsNull(b) ? IsNull(a) && IsNull(b) : ReferenceEquals(a, b); }
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return !IsNull(o); }
		public override bool Equals(object o) { return o == null ? IsNull(this) : ReferenceEquals(this, o); }
		public override int GetHashCode() { return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this); }
		/// <summary>
		/// ToString gives only the name here, whereas Unity's gives the name followed by the type
		/// in parentheses.
		/// </summary>
		public override string ToString() { return name; }

		/// <summary>
		/// Only a GameObject can be cloned in this stub, and any other Object fails the cast with
		/// InvalidCastException, unlike Unity, which also instantiates components and other assets.
		/// </summary>
		public static Object Instantiate(Object original) { return EngineHost.Clone((GameObject)original); }
		public static T Instantiate<T>(T original) where T : Object { return (T)Instantiate((Object)original); }
		public static void Destroy(Object obj) { EngineHost.Destroy(obj); }
		public static Object[] FindObjectsOfType(Type type) { return EngineHost.LiveComponents().Where(type.IsInstanceOfType).ToArray(); }
		public static Object FindObjectOfType(Type type) { return FindObjectsOfType(type).FirstOrDefault(); }
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> m_components = new List<Component>();
		internal bool m_activeSelf = true;
		internal bool m_isAsset;
		public string tag = "Untagged";

		public GameObject() : this("New Game Object") { }
		public GameObject(string name)
		{
			this.name = name;
			m_isAsset = EngineHost.s_buildingAsset;
			transform = (Transform)AddComponentInternal(typeof(Transform));
			EngineHost.Register(this);
		}

		public Transform transform { get; private set; }
		public GameObject gameObject { get { return this; } }
		public bool activeSelf { get { return m_activeSelf; } }
		public bool activeInHierarchy { get { return m_activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }

		public void SetActive(bool value)
		{
			if (m_activeSelf == value) return;
			m_activeSelf = value;
			// Activation here sends only Awake, and only to components not yet awoken; Unity also
			// calls OnEnable on enabled behaviours each time the object becomes active, and
			// OnDisable on deactivation, which this stub never does.
			if (value && activeInHierarchy) EngineHost.AwakeHierarchy(this);
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(Type type)
		{
			foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
			{
				if (GetComponent(req.m_Type0) == null) AddComponent(req.m_Type0);
			}
			Component c = AddComponentInternal(type);
			if (activeInHierarchy) EngineHost.CallAwake(c);
			return c;
		}

		internal Component AddComponentInternal(Type type)
		{
			Component c = (Component)Activator.CreateInstance(type, true);
			c.m_gameObject = this;
			m_components.Add(c);
			return c;
		}

		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
		public Component GetComponent(Type type) { return m_components.FirstOrDefault(c => !c.m_destroyed && type.IsInstanceOfType(c)); }
		public T[] GetComponents<T>() { return m_components.Where(c => !c.m_destroyed).OfType<T>().ToArray(); }

		public T GetComponentInChildren<T>()
		{
			if (!activeInHierarchy) return default(T);
			T found = GetComponent<T>();
			if (found != null) return found;
			foreach (Transform child in transform.m_children)
			{
				found = child.gameObject.GetComponentInChildren<T>();
				if (found != null) return found;
			}
			return default(T);
		}

		/// <summary>
		/// A method name that no component has is silently ignored here, unlike Unity, whose
		/// default SendMessage option logs an error when there is no receiver.
		/// </summary>
		public void SendMessage(string methodName, object value = null)
		{
			foreach (Component c in m_components.ToArray())
			{
				MethodInfo m = EngineHost.FindMethod(c.GetType(), methodName);
				if (m != null) m.Invoke(c, m.GetParameters().Length == 0 ? null : new object[] { value });
			}
		}

		/// <summary>
		/// Matches the whole name only, whereas Unity's GameObject.Find also accepts a
		/// slash-separated path through the hierarchy.
		/// </summary>
		public static GameObject Find(string name) { return EngineHost.s_objects.FirstOrDefault(o => o.name == name && o.activeInHierarchy); }
	}

	public class Component : Object
	{
		internal GameObject m_gameObject;
		internal bool m_awoken, m_started;

		public GameObject gameObject { get { return m_gameObject; } }
		public Transform transform { get { return m_gameObject.transform; } }
		public override string name { get { return m_gameObject.name; } set { m_gameObject.name = value; } }
		public T GetComponent<T>() { return m_gameObject.GetComponent<T>(); }
		public T[] GetComponents<T>() { return m_gameObject.GetComponents<T>(); }
		public T GetComponentInChildren<T>() { return m_gameObject.GetComponentInChildren<T>(); }
		public void SendMessage(string methodName, object value = null) { m_gameObject.SendMessage(methodName, value); }
	}

	public class Behaviour : Component
	{
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour
	{
		public Coroutine StartCoroutine(IEnumerator routine) { return EngineHost.StartCoroutine(this, routine, null); }
		public Coroutine StartCoroutine(string methodName)
		{
			IEnumerator routine = (IEnumerator)EngineHost.FindMethod(GetType(), methodName).Invoke(this, null);
			return EngineHost.StartCoroutine(this, routine, methodName);
		}
		public void StopCoroutine(string methodName) { EngineHost.s_routines.RemoveAll(r => r.owner == this && r.name == methodName); }
	}

	public class Transform : Component
	{
		Transform m_parent;
		internal readonly List<Transform> m_children = new List<Transform>();

		public Vector3 localPosition { get; set; }
		public Vector3 localScale { get; set; } = Vector3.one;

		public Transform parent
		{
			get { return m_parent; }
			set
			{
				Vector3 world = position;
				if (m_parent != null) m_parent.m_children.Remove(this);
				m_parent = value;
				if (value != null) value.m_children.Add(this);
				position = world;
			}
		}

		public Vector3 position
		{
			// World position is the sum of local positions up the parent chain, and parent
			// rotation and scale are ignored, unlike Unity. A child at local (1,0,0) under a
			// parent at (5,0,0) with scale 2 is at (6,0,0) here but at (7,0,0) in Unity.
			get { return m_parent == null ? localPosition : m_parent.position + localPosition; }
			set { localPosition = m_parent == null ? value : value - m_parent.position; }
		}

		public Vector3 lossyScale { get { return m_parent == null ? localScale : Vector3.Scale(m_parent.lossyScale, localScale); } }
		public int childCount { get { return m_children.Count; } }
		public Transform GetChild(int index) { return m_children[index]; }
	}

	public class YieldInstruction { }

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal string name;
		internal IEnumerator routine;
		internal Func<bool> ready;
		internal bool done;
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float m_Seconds;
		public WaitForSeconds(float seconds) { m_Seconds = seconds; }
	}

	public enum HideFlags { None = 0, HideInInspector = 2 }

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute
	{
		public Type m_Type0;
		public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
	}

	public sealed class ExecuteInEditMode : Attribute { }
	public sealed class HideInInspector : Attribute { }
	public sealed class SerializeReference : Attribute { }

	/// <summary>The host's side of the stand-in engine: what Unity's player loop does, run by example/ and tests/.</summary>
	public static class EngineHost
	{
		internal static bool s_buildingAsset;
		internal static readonly List<GameObject> s_objects = new List<GameObject>();
		internal static readonly List<Coroutine> s_routines = new List<Coroutine>();
		static readonly Dictionary<string, MethodInfo> s_methods = new Dictionary<string, MethodInfo>();
		static string s_clickSection, s_clickLabel;
		static bool s_clicked;
		public static int frameCount;

		/// <summary>Ends the running game as a quit would: every object goes; disk, PlayerPrefs and assets stay.</summary>
		public static void Reset()
		{
			foreach (GameObject o in s_objects.ToArray()) Destroy(o);
			s_objects.Clear();
			s_routines.Clear();
			Time.Reset();
			Input.Reset();
			Debug.Entries.Clear();
		}

		/// <summary>Runs one frame of dt seconds: Start, FixedUpdate, Update, coroutines, audio, OnGUI.</summary>
		public static void Frame(float dt = 1f / 60f)
		{
			frameCount++;
			Time.Advance(dt);
			foreach (MonoBehaviour b in LiveBehaviours())
			{
				if (b.m_started) continue;
				b.m_started = true;
				Send(b, "Start");
			}
			// FixedUpdate is sent exactly once per frame whatever dt is, whereas Unity calls it on
			// its own fixed timestep, zero or several times per frame.
			foreach (MonoBehaviour b in LiveBehaviours()) Send(b, "FixedUpdate");
			foreach (MonoBehaviour b in LiveBehaviours()) Send(b, "Update");
			foreach (Coroutine r in s_routines.ToArray())
			{
				if (r.done || !s_routines.Contains(r)) continue;
				if (!r.owner || !r.owner.gameObject.activeInHierarchy) { Finish(r); continue; }
				if (r.ready()) Step(r);
			}
			foreach (AudioSource a in LiveComponents().OfType<AudioSource>()) a.Advance(dt);
			GUILayout.Begin(s_clickSection, s_clickLabel);
			foreach (MonoBehaviour b in LiveBehaviours()) Send(b, "OnGUI");
			if (GUILayout.End()) { s_clicked = true; s_clickSection = s_clickLabel = null; }
		}

		/// <summary>Runs frames of dt seconds until the given game time has passed.</summary>
		public static void Run(float seconds, float dt = 0.125f)
		{
			for (float t = 0; t < seconds - dt / 2; t += dt) Frame(dt);
		}

		/// <summary>The device pauses or resumes the app: OnApplicationPause reaches every live script.</summary>
		public static void Pause(bool paused)
		{
			foreach (MonoBehaviour b in LiveBehaviours()) Send(b, "OnApplicationPause", paused);
		}

		/// <summary>The player clicks the GUI button with this label under the GUI label that contains section; true when one was there.</summary>
		public static bool Click(string section, string label)
		{
			s_clickSection = section;
			s_clickLabel = label;
			s_clicked = false;
			Frame();
			s_clickSection = s_clickLabel = null;
			return s_clicked;
		}

		internal static void Register(GameObject o) { if (!o.m_isAsset) s_objects.Add(o); }

		internal static IEnumerable<Component> LiveComponents()
		{
			return s_objects.Where(o => o.activeInHierarchy).SelectMany(o => o.m_components).Where(c => !c.m_destroyed).ToArray();
		}

		static IEnumerable<MonoBehaviour> LiveBehaviours()
		{
			return LiveComponents().OfType<MonoBehaviour>().Where(b => b.enabled).ToArray();
		}

		internal static MethodInfo FindMethod(Type type, string name)
		{
			string key = type.FullName + ":" + name;
			MethodInfo m;
			if (s_methods.TryGetValue(key, out m)) return m;
			for (Type t = type; t != null && m == null; t = t.BaseType)
			{
				m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.FirstOrDefault(x => x.Name == name && x.GetParameters().Length <= 1);
			}
			s_methods[key] = m;
			return m;
		}

		static void Send(Component c, string message, object arg = null)
		{
			MethodInfo m = FindMethod(c.GetType(), message);
			if (m == null || c.m_destroyed) return;
			try
			{
				m.Invoke(c, m.GetParameters().Length == 0 ? null : new object[] { arg });
			}
			catch (TargetInvocationException e)
			{
				Debug.LogError(e.InnerException.ToString());
			}
		}

		internal static void CallAwake(Component c)
		{
			if (c.m_awoken || c.gameObject.m_isAsset) return;
			c.m_awoken = true;
			if (c is MonoBehaviour) Send(c, "Awake");
		}

		internal static void AwakeHierarchy(GameObject o)
		{
			if (!o.activeInHierarchy) return;
			foreach (Component c in o.m_components.ToArray()) CallAwake(c);
			foreach (Transform child in o.transform.m_children.ToArray()) AwakeHierarchy(child.gameObject);
		}

		internal static void Destroy(Object obj)
		{
			if (ReferenceEquals(obj, null)) return;
			GameObject go = obj as GameObject;
			if (go == null)
			{
				obj.m_destroyed = true;
				return;
			}
			foreach (Transform child in go.transform.m_children.ToArray()) Destroy(child.gameObject);
			if (go.transform.parent != null) go.transform.parent.m_children.Remove(go.transform);
			foreach (Component c in go.m_components) c.m_destroyed = true;
			go.m_destroyed = true;
			s_objects.Remove(go);
		}

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string name)
		{
			Coroutine r = new Coroutine { owner = owner, routine = routine, name = name };
			s_routines.Add(r);
			Step(r);
			return r;
		}

		static void Step(Coroutine r)
		{
			try
			{
				if (!r.routine.MoveNext()) { Finish(r); return; }
			}
			catch (Exception e)
			{
				Debug.LogError(e.ToString());
				Finish(r);
				return;
			}
			object y = r.routine.Current;
			int frame = frameCount;
			double time = Time.s_time;
			if (y is WaitForSeconds) r.ready = () => Time.s_time >= time + ((WaitForSeconds)y).m_Seconds - 1e-6;
			else if (y is WWW) r.ready = () => frameCount > frame && ((WWW)y).isDone;
			else if (y is Coroutine) r.ready = () => ((Coroutine)y).done;
			else if (y is IEnumerator)
			{
				Coroutine inner = StartCoroutine(r.owner, (IEnumerator)y, null);
				r.ready = () => inner.done;
			}
			else r.ready = () => frameCount > frame;
		}

		static void Finish(Coroutine r)
		{
			r.done = true;
			s_routines.Remove(r);
		}

		/// <summary>Instantiate: clones the hierarchy and points the clone's references at its own objects.</summary>
		internal static GameObject Clone(GameObject original)
		{
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			GameObject root = CloneObjects(original, null, map);
			root.name = original.name + "(Clone)";
			foreach (KeyValuePair<Object, Object> pair in map.ToArray())
			{
				if (!(pair.Key is Component) || pair.Key is Transform) continue;
				for (Type t = pair.Key.GetType(); t != typeof(Component); t = t.BaseType)
				{
					// Every instance field is copied, private unmarked ones included, whereas
					// Unity's Instantiate copies only serialized fields.
					foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					{
						object value = f.GetValue(pair.Key);
						Object mapped;
						if (value is Object && map.TryGetValue((Object)value, out mapped)) value = mapped;
						f.SetValue(pair.Value, AsSerialized(f, value));
					}
				}
			}
			AwakeHierarchy(root);
			return root;
		}

		/// <summary>Unity serialises a plain [Serializable] field as its declared type: a subclass held there comes back as that type, unless the field is [SerializeReference].</summary>
		static object AsSerialized(FieldInfo f, object value)
		{
			Type t = f.FieldType;
			if (value == null || value is Object || value.GetType() == t || t.Assembly == typeof(object).Assembly || !t.IsSerializable || f.IsDefined(typeof(SerializeReference), false)) return value;
			object copy = Activator.CreateInstance(t);
			for (; t != typeof(object); t = t.BaseType)
			{
				foreach (FieldInfo b in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) b.SetValue(copy, b.GetValue(value));
			}
			return copy;
		}

		static GameObject CloneObjects(GameObject source, Transform parent, Dictionary<Object, Object> map)
		{
			GameObject copy = new GameObject(source.name);
			copy.m_activeSelf = source.m_activeSelf;
			copy.tag = source.tag;
			copy.transform.parent = parent;
			copy.transform.localPosition = source.transform.localPosition;
			copy.transform.localScale = source.transform.localScale;
			map[source] = copy;
			map[source.transform] = copy.transform;
			foreach (Component c in source.m_components)
			{
				if (!(c is Transform)) map[c] = copy.AddComponentInternal(c.GetType());
			}
			foreach (Transform child in source.transform.m_children) CloneObjects(child.gameObject, copy.transform, map);
			return copy;
		}
	}

	public static class Time
	{
		internal static double s_time;
		public static float time { get { return (float)s_time; } }
		public static float deltaTime { get; private set; }
		public static float unscaledDeltaTime { get; private set; }
		internal static void Advance(float dt) { s_time += dt; deltaTime = unscaledDeltaTime = dt; }
		internal static void Reset() { s_time = 0; deltaTime = unscaledDeltaTime = 0; }
	}

	/// <summary>
	/// Unity's LogType has five members (Error, Assert, Warning, Log, Exception), so Warning and
	/// Log have different numeric values here than in Unity.
	/// </summary>
	public enum LogType { Error, Warning, Log }

	public static class Debug
	{
		/// <summary>Everything logged since the last EngineHost.Reset, for the host to read.</summary>
		public static readonly List<KeyValuePair<LogType, string>> Entries = new List<KeyValuePair<LogType, string>>();
		/// <summary>Whether the log is also written to the console.</summary>
		public static bool Echo = true;

		static void Write(LogType type, object message)
		{
			string text = message == null ? "Null" : message.ToString();
			Entries.Add(new KeyValuePair<LogType, string>(type, text));
			if (Echo) Console.WriteLine((type == LogType.Log ? "" : type + ": ") + text);
		}

		static string Format(string format, object[] args) { return args == null || args.Length == 0 ? format : string.Format(format, args); }

		public static void Log(object message) { Write(LogType.Log, message); }
		public static void LogFormat(string format, params object[] args) { Write(LogType.Log, Format(format, args)); }
		public static void LogWarning(object message) { Write(LogType.Warning, message); }
		public static void LogWarningFormat(string format, params object[] args) { Write(LogType.Warning, Format(format, args)); }
		public static void LogError(object message) { Write(LogType.Error, message); }
		public static void LogErrorFormat(string format, params object[] args) { Write(LogType.Error, Format(format, args)); }
	}

	public static class Application
	{
		/// <summary>Set by the host before the first script touches it.</summary>
		public static string persistentDataPath { get; set; } = Path.Combine(Path.GetTempPath(), "og-persistent");
		public static bool isEditor { get; set; }
		/// <summary>
		/// Always true here; in Unity it is false in edit mode.
		/// </summary>
		public static bool isPlaying { get { return true; } }
	}

	/// <summary>PlayerPrefs, kept on disk in a JSON file beside the persistent data.</summary>
	public static class PlayerPrefs
	{
		static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); } }

		static Dictionary<string, int> Read()
		{
			return File.Exists(FilePath) ? JsonSerializer.Deserialize<Dictionary<string, int>>(File.ReadAllText(FilePath)) : new Dictionary<string, int>();
		}

		static void Write(Dictionary<string, int> prefs)
		{
			Directory.CreateDirectory(Application.persistentDataPath);
			File.WriteAllText(FilePath, JsonSerializer.Serialize(prefs));
		}

		public static int GetInt(string key, int defaultValue = 0)
		{
			int value;
			return Read().TryGetValue(key, out value) ? value : defaultValue;
		}

		public static void SetInt(string key, int value)
		{
			Dictionary<string, int> prefs = Read();
			prefs[key] = value;
			Write(prefs);
		}

		public static bool HasKey(string key) { return Read().ContainsKey(key); }
		public static void DeleteAll() { if (File.Exists(FilePath)) File.Delete(FilePath); }
	}

	/// <summary>Resources: the assets that the host registers under their paths.</summary>
	public static class Resources
	{
		static readonly List<KeyValuePair<string, Object>> s_assets = new List<KeyValuePair<string, Object>>();

		/// <summary>Registers what build makes under path; objects it creates are assets, outside the scene. Replaces an asset of the same path and name.</summary>
		public static void Add(string path, Func<Object> build)
		{
			Object asset;
			EngineHost.s_buildingAsset = true;
			try { asset = build(); }
			finally { EngineHost.s_buildingAsset = false; }
			s_assets.RemoveAll(a => a.Key == path && a.Value.name == asset.name);
			s_assets.Add(new KeyValuePair<string, Object>(path, asset));
		}

		public static Object Load(string path) { return Load<Object>(path); }
		public static T Load<T>(string path) where T : Object { return LoadAll<T>(path).FirstOrDefault(); }
		public static T[] LoadAll<T>(string path) where T : Object
		{
			return s_assets.Where(a => a.Key == path || a.Key.StartsWith(path + "/")).Select(a => a.Value).OfType<T>().ToArray();
		}
	}
}
