// Stand-in for the Unity player loop (not part of UnityEngine's API): scenes registered by the host,
// the life cycle (Awake, OnEnable, Start, Update, OnDisable, OnDestroy, OnApplicationQuit), invokes,
// coroutines, destruction, Instantiate's copy and the frame step that the player and the tests drive.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		class Routine
		{
			public MonoBehaviour owner;
			public IEnumerator body;
			public string name;
			public int frame;
			public double time;
			public Coroutine handle;
		}

		class Invocation
		{
			public MonoBehaviour owner;
			public string method;
			public double time;
		}

		static List<GameObject> roots = new List<GameObject>();
		static List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		static List<Routine> routines = new List<Routine>();
		static List<Invocation> invokes = new List<Invocation>();
		static List<KeyValuePair<Object, double>> destroys = new List<KeyValuePair<Object, double>>();
		static Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		static string pendingLevel;
		static bool loading;
		static readonly Dictionary<Type, Dictionary<string, MethodInfo[]>> methods = new Dictionary<Type, Dictionary<string, MethodInfo[]>>();

		/// <summary>Where Debug.Log, print and the stand-ins write.</summary>
		public static TextWriter Output = Console.Out;
		/// <summary>Exceptions thrown by the game's callbacks, logged as Unity logs them.</summary>
		public static readonly List<Exception> Errors = new List<Exception>();
		/// <summary>Raised by Reset so that stand-ins drop their static state.</summary>
		public static event Action Resetting;
		public static string LoadedLevel { get; private set; }

		internal static void Log(string line) { Output.WriteLine(line); }

		public static void RegisterScene(string name, Action build) { scenes[name] = build; }

		/// <summary>Builds a registered scene at once, as a build loads its first scene.</summary>
		public static void LoadScene(string name)
		{
			if (!scenes.ContainsKey(name)) { Log("Level '" + name + "' couldn't be loaded"); return; }
			LoadedLevel = name;
			loading = true;
			try { scenes[name](); }
			finally { loading = false; }
			foreach (GameObject root in roots.ToArray()) Refresh(root);
		}

		internal static void RequestLevel(string name) { pendingLevel = name; }

		/// <summary>Takes an object out of the scene so that it serves only as an original to copy.</summary>
		public static void MakePrefab(GameObject go)
		{
			RemoveRoot(go);
			go.m_InScene = false;
		}

		/// <summary>Drops the whole scene and every stand-in's state: a fresh engine.</summary>
		public static void Reset()
		{
			foreach (GameObject root in roots.ToArray()) Kill(root, false);
			roots.Clear(); behaviours.Clear(); routines.Clear(); invokes.Clear(); destroys.Clear();
			scenes.Clear(); Errors.Clear();
			pendingLevel = null;
			Time.Reset();
			if (Resetting != null) Resetting();
		}

		/// <summary>Sends OnApplicationQuit to every live script, as Unity does on quitting.</summary>
		public static void Quit()
		{
			foreach (MonoBehaviour mb in behaviours.ToArray()) if (mb.m_Live) Call(mb, "OnApplicationQuit", null);
		}

		/// <summary>One frame: Start, Update, invokes, coroutines, destruction, then a pending level load.</summary>
		public static void Step(float seconds)
		{
			Time.Advance(seconds);
			for (int pass = 0; pass < 10; pass++)
			{
				MonoBehaviour[] starting = behaviours.Where(b => b.m_Live && !b.m_Started).ToArray();
				if (starting.Length == 0) break;
				foreach (MonoBehaviour mb in starting)
					if (mb.m_Live && !mb.m_Started) { mb.m_Started = true; Call(mb, "Start", null); }
			}
			// Each frame sends only Start and Update; unlike Unity, this stub never calls
			// LateUpdate, FixedUpdate or OnGUI.
			foreach (MonoBehaviour mb in behaviours.ToArray())
				if (mb.m_Live && mb.m_Started) Call(mb, "Update", null);

			foreach (Invocation inv in invokes.Where(i => i.time <= Time.m_Time + 1e-4).ToArray())
			{
				if (!invokes.Remove(inv)) continue;
				// An invoke whose method name matches nothing is dropped silently here, where
				// Unity logs an error that the method couldn't be called.
				Call(inv.owner, inv.method, null);
			}

			foreach (Routine r in routines.ToArray())
			{
				if (!routines.Contains(r)) continue;
				if (r.frame > Time.frameCount || r.time > Time.m_Time + 1e-4) continue;
				Advance(r);
			}

			foreach (KeyValuePair<Object, double> d in destroys.Where(d => d.Value <= Time.m_Time + 1e-4).ToArray())
			{
				destroys.Remove(d);
				Kill(d.Key, true);
			}

			if (pendingLevel != null)
			{
				string level = pendingLevel;
				pendingLevel = null;
				foreach (GameObject root in roots.ToArray()) Kill(root, true);
				LoadScene(level);
			}
		}

		internal static IEnumerable<GameObject> Roots() { return roots.ToArray(); }

		internal static void AddRoot(GameObject go)
		{
			if (!roots.Contains(go)) roots.Add(go);
			go.m_InScene = true;
		}

		internal static void RemoveRoot(GameObject go) { roots.Remove(go); }

		internal static void AddBehaviour(MonoBehaviour mb) { behaviours.Add(mb); }

		/// <summary>Applies a change of active or enabled state: Awake once, then OnEnable or OnDisable.</summary>
		internal static void UpdateLive(MonoBehaviour mb)
		{
			if (loading || mb.m_Destroyed) return;
			bool active = mb.gameObject.activeInHierarchy;
			if (active && !mb.m_Awoken) { mb.m_Awoken = true; Call(mb, "Awake", null); }
			bool live = active && mb.m_Enabled && !mb.m_Destroyed;
			if (live && !mb.m_Live) { mb.m_Live = true; Call(mb, "OnEnable", null); }
			else if (!live && mb.m_Live) { mb.m_Live = false; Call(mb, "OnDisable", null); }
			if (!mb.gameObject.activeInHierarchy) { StopRoutines(mb, null); CancelInvokes(mb, null); }
		}

		internal static void Refresh(GameObject go)
		{
			if (loading) return;
			foreach (Component c in go.m_Components.ToArray())
				if (c is MonoBehaviour) UpdateLive((MonoBehaviour)c);
			foreach (Transform t in go.m_Transform.m_Children.ToArray()) Refresh(t.gameObject);
		}

		static MethodInfo[] Methods(Type type, string name)
		{
			Dictionary<string, MethodInfo[]> byName;
			if (!methods.TryGetValue(type, out byName)) methods[type] = byName = new Dictionary<string, MethodInfo[]>();
			MethodInfo[] found;
			if (byName.TryGetValue(name, out found)) return found;
			List<MethodInfo> list = new List<MethodInfo>();
			for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (m.Name == name && m.GetParameters().Length <= 1 && !list.Any(x => x.GetBaseDefinition() == m.GetBaseDefinition())) list.Add(m);
			found = list.ToArray();
			byName[name] = found;
			return found;
		}

		static MethodInfo Pick(MonoBehaviour mb, string name, object value)
		{
			MethodInfo[] ms = Methods(mb.GetType(), name);
			MethodInfo m = ms.FirstOrDefault(x => x.GetParameters().Length == 1 && (value == null || x.GetParameters()[0].ParameterType.IsInstanceOfType(value)));
			return m ?? ms.FirstOrDefault(x => x.GetParameters().Length == 0);
		}

		/// <summary>Calls a message by name whatever its access; an exception is logged, not thrown.</summary>
		internal static object Call(MonoBehaviour mb, string name, object value)
		{
			MethodInfo m = Pick(mb, name, value);
			if (m == null) return null;
			try
			{
				return m.Invoke(mb, m.GetParameters().Length == 1 ? new object[] { value } : null);
			}
			catch (TargetInvocationException e)
			{
				Report(e.InnerException);
				return null;
			}
		}

		static void Report(Exception e)
		{
			Errors.Add(e);
			string[] stack = (e.StackTrace ?? "").Split('\n');
			Log(e.GetType().Name + ": " + e.Message + "\n" + stack[0].TrimEnd());
		}

		internal static void AddInvoke(MonoBehaviour mb, string method, float time)
		{
			invokes.Add(new Invocation { owner = mb, method = method, time = Time.m_Time + time });
		}

		internal static void CancelInvokes(MonoBehaviour mb, string method)
		{
			invokes.RemoveAll(i => i.owner == (object)mb && (method == null || i.method == method));
		}

		internal static Coroutine StartRoutine(MonoBehaviour mb, string method, object value)
		{
			MethodInfo m = Pick(mb, method, value);
			if (m == null || !typeof(IEnumerator).IsAssignableFrom(m.ReturnType))
			{
				Log("Coroutine '" + method + "' couldn't be started!");
				return null;
			}
			return StartRoutine(mb, (IEnumerator)m.Invoke(mb, m.GetParameters().Length == 1 ? new object[] { value } : null), method);
		}

		internal static Coroutine StartRoutine(MonoBehaviour mb, IEnumerator body, string name)
		{
			if (!mb.gameObject.activeInHierarchy)
			{
				Log("Coroutine couldn't be started because the the game object '" + mb.name + "' is inactive!");
				return null;
			}
			Routine r = new Routine { owner = mb, body = body, name = name, handle = new Coroutine() };
			Advance(r);
			if (!r.handle.m_Done) routines.Add(r);
			return r.handle;
		}

		static void Advance(Routine r)
		{
			try
			{
				if (!r.body.MoveNext()) { Finish(r); return; }
			}
			catch (Exception e)
			{
				Report(e);
				Finish(r);
				return;
			}
			object y = r.body.Current;
			// Every yield except WaitForSeconds resumes the routine on the next frame, a yielded
			// Coroutine included, whereas Unity waits until that nested coroutine has finished.
			r.frame = Time.frameCount + 1;
			r.time = y is WaitForSeconds ? Time.m_Time + ((WaitForSeconds)y).m_Seconds : 0;
		}

		static void Finish(Routine r)
		{
			r.handle.m_Done = true;
			routines.Remove(r);
		}

		internal static void StopRoutines(MonoBehaviour mb, string name)
		{
			foreach (Routine r in routines.Where(x => x.owner == (object)mb && (name == null || x.name == name)).ToArray()) Finish(r);
		}

		internal static void Destroy(Object obj, float t)
		{
			if (obj == null) return;
			destroys.Add(new KeyValuePair<Object, double>(obj, Time.m_Time + t));
		}

		static void Kill(Object obj, bool notify)
		{
			if (obj == null) return;
			GameObject go = obj as GameObject;
			if (go == null)
			{
				Component c = (Component)obj;
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb != null && notify) { if (mb.m_Live) Call(mb, "OnDisable", null); Call(mb, "OnDestroy", null); }
				Forget(c);
				c.gameObject.m_Components.Remove(c);
				return;
			}
			foreach (Transform child in go.m_Transform.m_Children.ToArray()) Kill(child.gameObject, notify);
			foreach (Component c in go.m_Components.ToArray())
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb != null && notify) { if (mb.m_Live) Call(mb, "OnDisable", null); if (mb.m_Awoken) Call(mb, "OnDestroy", null); }
				Forget(c);
			}
			if (go.m_Transform.m_Parent != null) go.m_Transform.m_Parent.m_Children.Remove(go.m_Transform);
			roots.Remove(go);
			go.m_Destroyed = true;
		}

		static void Forget(Component c)
		{
			c.m_Destroyed = true;
			MonoBehaviour mb = c as MonoBehaviour;
			if (ReferenceEquals(mb, null)) return;
			mb.m_Live = false;
			behaviours.Remove(mb);
			StopRoutines(mb, null);
			CancelInvokes(mb, null);
		}

		/// <summary>
		/// Instantiate: copies the hierarchy with every component. Public and [SerializeField] fields
		/// are copied, lists and arrays as new ones, [Serializable] classes by value, and references
		/// into the copied hierarchy point at the copies.
		/// </summary>
		internal static Object Clone(Object original, Vector3? position, Quaternion? rotation)
		{
			GameObject source = original is Component ? ((Component)original).gameObject : (GameObject)original;
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			bool wasLoading = loading;
			loading = true;
			GameObject copy;
			try
			{
				copy = CloneTree(source, map);
				foreach (KeyValuePair<Object, Object> pair in map.ToArray())
					if (pair.Key is Component) CopyFields(pair.Key, pair.Value, map);
			}
			finally { loading = wasLoading; }
			copy.name = source.name + "(Clone)";
			copy.m_Transform.m_LocalScale = source.m_Transform.m_LocalScale;
			copy.m_Transform.m_LocalPosition = position ?? source.m_Transform.position;
			copy.m_Transform.m_LocalRotation = rotation ?? source.m_Transform.rotation;
			Refresh(copy);
			return map[original];
		}

		static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map)
		{
			GameObject copy = new GameObject(source.name);
			copy.layer = source.layer;
			copy.tag = source.tag;
			copy.m_ActiveSelf = source.m_ActiveSelf;
			map[source] = copy;
			map[source.m_Transform] = copy.m_Transform;
			foreach (Component c in source.m_Components)
			{
				if (c is Transform || c.m_Destroyed) continue;
				Component n = (Component)Activator.CreateInstance(c.GetType(), true);
				copy.Attach(n);
				map[c] = n;
			}
			foreach (Transform child in source.m_Transform.m_Children)
			{
				GameObject cc = CloneTree(child.gameObject, map);
				RemoveRoot(cc);
				cc.m_Transform.m_Parent = copy.m_Transform;
				copy.m_Transform.m_Children.Add(cc.m_Transform);
			}
			return copy;
		}

		static void CopyFields(object from, object to, Dictionary<Object, Object> map)
		{
			for (Type t = from.GetType(); t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					bool serialized = (f.IsPublic && !f.IsDefined(typeof(NonSerializedAttribute), false)) || f.IsDefined(typeof(SerializeField), true);
					if (!serialized || f.IsInitOnly || !Serializable(f.FieldType)) continue;
					f.SetValue(to, Copy(f.GetValue(from), map, 0));
				}
		}

		static bool Serializable(Type t)
		{
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || t == typeof(decimal) || typeof(Object).IsAssignableFrom(t)) return true;
			if (t.IsArray) return Serializable(t.GetElementType());
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Serializable(t.GetGenericArguments()[0]);
			if (typeof(Delegate).IsAssignableFrom(t)) return false;
			return t.Namespace == "UnityEngine" && t.IsValueType || t.IsDefined(typeof(SerializableAttribute), false);
		}

		static object Copy(object value, Dictionary<Object, Object> map, int depth)
		{
			if (value == null) return null;
			Object uo = value as Object;
			if (!ReferenceEquals(uo, null)) { Object m; return map.TryGetValue(uo, out m) ? m : uo; }
			Type t = value.GetType();
			if (t.IsValueType || value is string) return value;
			if (depth > 7) return null;
			Array arr = value as Array;
			if (arr != null)
			{
				Array n = Array.CreateInstance(t.GetElementType(), arr.Length);
				for (int i = 0; i < arr.Length; i++) n.SetValue(Copy(arr.GetValue(i), map, depth + 1), i);
				return n;
			}
			IList list = value as IList;
			if (list != null)
			{
				IList n = (IList)Activator.CreateInstance(t);
				foreach (object o in list) n.Add(Copy(o, map, depth + 1));
				return n;
			}
			// The copy takes the value's runtime type, so a subclass in a field stays a subclass;
			// Unity's serializer stores a plain [Serializable] class as the field's declared type.
			object copy = Activator.CreateInstance(t, true);
			CopyFields(value, copy, map);
			return copy;
		}
	}

	public sealed class Coroutine
	{
		internal bool m_Done;
	}

	public sealed class WaitForSeconds
	{
		internal float m_Seconds;
		public WaitForSeconds(float seconds) { m_Seconds = seconds; }
	}
}
