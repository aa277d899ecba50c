// Stand-in for the Unity engine: the world of objects, the messages to scripts and the frame loop.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine
{
	static class World
	{
		internal class Invocation
		{
			public MonoBehaviour owner;
			public string method;
			public float at;
		}

		internal static List<GameObject> objects = new List<GameObject>();
		internal static List<KeyValuePair<Object, float>> destroys = new List<KeyValuePair<Object, float>>();
		internal static List<Invocation> invokes = new List<Invocation>();
		internal static List<Coroutine> routines = new List<Coroutine>();
		internal static Dictionary<int, Action> scenes = new Dictionary<int, Action>();
		internal static bool loading;
		internal static int pendingScene = -1;
		internal static int frame;
		internal static float fixedClock;
		static bool inFrame;
		static ExceptionDispatchInfo failure;	// the frame's first script exception
		static readonly Dictionary<KeyValuePair<Type, string>, MethodInfo> methods = new Dictionary<KeyValuePair<Type, string>, MethodInfo>();

		/// <summary>The script's method of that name, private ones included, the most derived class's first.</summary>
		static MethodInfo Method(Type type, string name)
		{
			var key = new KeyValuePair<Type, string>(type, name);
			MethodInfo found;
			if (!methods.TryGetValue(key, out found)) {
				for (Type t = type; found == null && t != typeof(Component); t = t.BaseType)
					found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
						.FirstOrDefault(m => m.Name == name && m.GetParameters().Length <= 1);
				methods[key] = found;
			}
			return found;
		}

		/// <summary>
		/// A script's code. During a frame its exception ends only that code, as in Unity, and the frame
		/// throws the first one when it is over; outside a frame it comes out at once.
		/// </summary>
		static object Script(Func<object> code)
		{
			if (!inFrame)
				return code();
			try {
				return code();
			} catch (Exception e) {
				if (failure == null)
					failure = ExceptionDispatchInfo.Capture(e);
				return null;
			}
		}

		/// <summary>Calls the message if the component has it.</summary>
		internal static bool Call(Component c, string name, object value = null)
		{
			MethodInfo m = Method(c.GetType(), name);
			if (m == null || c.destroyed)
				return false;
			ParameterInfo[] ps = m.GetParameters();
			object[] args = ps.Length == 0 ? null : new[] { value ?? (ps[0].HasDefaultValue ? ps[0].DefaultValue : null) };
			object result = Script(() => m.Invoke(c, BindingFlags.DoNotWrapExceptions, null, args, null));
			if (result is IEnumerator && c is MonoBehaviour)
				((MonoBehaviour)c).StartCoroutine((IEnumerator)result);
			return true;
		}

		/// <summary>Sends a message to every component of an active object, enabled or not.</summary>
		internal static void Broadcast(GameObject go, string name, object value)
		{
			if (go.activeInHierarchy)
				foreach (Component c in go.components.ToArray())
					Call(c, name, value);
		}

		/// <summary>Calls the message on every enabled, started script of the active objects.</summary>
		static void Run(string name)
		{
			foreach (GameObject go in objects.ToArray())
				foreach (Component c in go.components.ToArray())
					if (c.started && Enabled(c) && go.activeInHierarchy && !c.destroyed)
						Call(c, name);
		}

		static void StartNew()
		{
			foreach (GameObject go in objects.ToArray())
				foreach (Behaviour b in go.components.OfType<Behaviour>().ToArray())
					if (b.awoken && !b.started && b.enabled && go.activeInHierarchy && !b.destroyed) {
						b.started = true;
						Call(b, "Start");
					}
		}

		static bool Enabled(Component c) { return c is Behaviour && ((Behaviour)c).enabled; }

		/// <summary>Awake the first time, then OnEnable while it stays enabled and active.</summary>
		internal static void Activate(Component c)
		{
			if (!c.awoken) {
				c.awoken = true;
				Call(c, "Awake");
			}
			if (Enabled(c) && c.gameObject.activeInHierarchy)
				Call(c, "OnEnable");
		}

		/// <summary>The subtree's scripts, once the whole subtree is active or inactive; children inactive of their own are left out.</summary>
		internal static void ActivateTree(GameObject go, bool active)
		{
			foreach (Component c in go.components.ToArray())
				if (c.destroyed || c.gameObject.activeInHierarchy != active)
					continue;
				else if (active)
					Activate(c);
				else if (c.awoken && Enabled(c))
					Call(c, "OnDisable");
			foreach (Transform child in go.transform)
				if (child.gameObject.activeSelf)
					ActivateTree(child.gameObject, active);
		}

		internal static GameObject GameObjectOf(Object o) { return o is Component ? ((Component)o).gameObject : (GameObject)o; }

		internal static void DestroyNow(Object o)
		{
			if (o == null)
				return;
			var go = o as GameObject;
			if (go == null) {
				Kill((Component)o);
				return;
			}
			foreach (Transform child in go.transform)
				DestroyNow(child.gameObject);
			foreach (Component c in go.components.ToArray())
				Kill(c);
			go.destroyed = true;
			objects.Remove(go);
			go.transform.parent = null;
		}

		static void Kill(Component c)
		{
			if (c.awoken && Enabled(c) && c.gameObject.activeInHierarchy)
				Call(c, "OnDisable");
			if (c.awoken)
				Call(c, "OnDestroy");
			c.destroyed = true;
			c.gameObject.components.Remove(c);
		}

		/// <summary>A copy with its children and components, references into the copied tree pointing at the copies.</summary>
		internal static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
		{
			var map = new Dictionary<Object, Object>();
			GameObject copy = Copy(original, null, map);
			// Unity copies only serialized fields, by serializing them. This copies every public
			// field, and private fields only of classes in this stub's assembly. A value that is
			// not an engine object, array or generic list stays shared between the original and
			// the copy.
			foreach (var pair in map.Where(p => p.Key is Component && !(p.Key is Transform)))
				for (Type t = pair.Key.GetType(); t != typeof(Component); t = t.BaseType)
					foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
						if (f.IsPublic || t.Assembly == typeof(World).Assembly)
							f.SetValue(pair.Value, Remap(f.GetValue(pair.Key), map));
			copy.name = original.name + "(Clone)";
			copy.transform.position = position;
			copy.transform.rotation = rotation;
			// The copy takes the original's world scale, whereas Unity's Instantiate keeps the
			// original's local scale.
			copy.transform.localScale = original.transform.lossyScale;
			if (!loading && copy.activeSelf)
				ActivateTree(copy, true);
			return copy;
		}

		static GameObject Copy(GameObject original, Transform parent, Dictionary<Object, Object> map)
		{
			var copy = new GameObject(original.name) { tag = original.tag, layer = original.layer };
			copy.SetActive(original.activeSelf);
			copy.transform.parent = parent;
			copy.transform.localPosition = original.transform.localPosition;
			copy.transform.localRotation = original.transform.localRotation;
			copy.transform.localScale = original.transform.localScale;
			map[original] = copy;
			map[original.transform] = copy.transform;
			foreach (Component c in original.components.Where(c => !(c is Transform))) {
				var made = (Component)Activator.CreateInstance(c.GetType(), true);
				made.gameObject = copy;
				copy.components.Add(made);
				map[c] = made;
			}
			foreach (Transform child in original.transform)
				Copy(child.gameObject, copy.transform, map);
			return copy;
		}

		static object Remap(object value, Dictionary<Object, Object> map)
		{
			Object copied;
			if (value is Object && map.TryGetValue((Object)value, out copied))
				return copied;
			if (value is Array) {
				var array = (Array)((Array)value).Clone();
				for (int i = 0; i < array.Length; i++)
					array.SetValue(Remap(array.GetValue(i), map), i);
				return array;
			}
			if (value is IList && value.GetType().IsGenericType) {
				var list = (IList)Activator.CreateInstance(value.GetType());
				foreach (object item in (IList)value)
					list.Add(Remap(item, map));
				return list;
			}
			return value;
		}

		/// <summary>Runs the routine to its next yield and notes what it waits for; one that throws ends.</summary>
		internal static void Advance(Coroutine c)
		{
			c.frame = frame;
			if (!(bool)(Script(() => c.routine.MoveNext()) ?? false)) {
				routines.Remove(c);
				return;
			}
			c.wait = c.routine.Current;
			if (c.wait is WaitForSeconds)
				c.until = Time.time + ((WaitForSeconds)c.wait).seconds;
			if (!routines.Contains(c))
				routines.Add(c);
		}

		static void ResumeRoutines(bool endOfFrame)
		{
			foreach (Coroutine c in routines.ToArray()) {
				if (!c.owner || !c.owner.gameObject.activeInHierarchy) {
					routines.Remove(c);
					continue;
				}
				bool ready;
				if (c.wait is WaitForEndOfFrame)
					ready = endOfFrame;
				else if (endOfFrame)
					ready = false;
				else if (c.wait is WaitForSeconds)
					ready = Time.time >= c.until;
				else
					ready = c.frame < frame;
				if (ready)
					Advance(c);
			}
		}

		static void RunInvokes()
		{
			foreach (Invocation i in invokes.Where(i => i.at <= Time.time).ToList()) {
				invokes.Remove(i);
				if (i.owner)
					Call(i.owner, i.method);
			}
		}

		/// <summary>Ends every object not kept across loads, builds the scene, then wakes what it built.</summary>
		static void LoadScene()
		{
			int index = pendingScene;
			pendingScene = -1;
			foreach (GameObject go in objects.Where(go => go.transform.parent == null && !go.keep).ToList())
				DestroyNow(go);
			int first = objects.Count;
			loading = true;
			try {
				scenes[index]();
			} finally {
				loading = false;
			}
			foreach (GameObject go in objects.Skip(first).ToList())
				foreach (Component c in go.components.ToArray())
					if (!c.awoken && !go.destroyed && go.activeInHierarchy)
						Activate(c);
		}

		internal static void Frame(float seconds)
		{
			failure = null;
			inFrame = true;
			try {
				Step(seconds);
			} finally {
				inFrame = false;
			}
			if (failure != null)
				failure.Throw();
		}

		static void Step(float seconds)
		{
			frame++;
			Time.unscaledDeltaTime = seconds;
			Time.deltaTime = seconds * Time.timeScale;
			Time.time += Time.deltaTime;
			Input.BeginFrame();
			float delta = Time.deltaTime;
			// Unity caps one frame's time at Time.maximumDeltaTime. Nothing caps it here, so a
			// long frame runs as many fixed steps as fit in it.
			for (fixedClock += delta; fixedClock >= Time.fixedDeltaTime - 1e-5f; fixedClock -= Time.fixedDeltaTime) {
				Time.deltaTime = Time.fixedDeltaTime;
				StartNew();
				Run("FixedUpdate");
				Physics.Step(Time.fixedDeltaTime);
			}
			Time.deltaTime = delta;
			StartNew();
			Run("Update");
			RunInvokes();
			ResumeRoutines(false);
			Run("LateUpdate");
			ResumeRoutines(true);
			foreach (var d in destroys.Where(d => d.Value <= Time.time).ToList()) {
				destroys.Remove(d);
				DestroyNow(d.Key);
			}
			if (pendingScene >= 0)
				LoadScene();
		}
	}
}
