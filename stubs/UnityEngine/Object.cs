// Stand-in for the Unity engine: objects, game objects, components and transforms.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Object
	{
		string _name = "";
		internal bool destroyed;

		public virtual string name { get { return _name; } set { _name = value; } }

		static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }
		public static bool operator ==(Object a, Object b) { return IsNull(a) || IsNull(b) ? IsNull(a) && IsNull(b) : ReferenceEquals(a, b); }
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return !IsNull(o); }

		public override string ToString() { return name + " (" + GetType().FullName + ")"; }

		/// <summary>
		/// Only game objects can be copied in this stub, and passing a component fails the cast.
		/// Unity clones the component's whole game object and returns the copied component.
		/// </summary>
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return World.Instantiate((GameObject)original, position, rotation); }

		public static void Destroy(Object obj, float t = 0) { World.destroys.Add(new KeyValuePair<Object, float>(obj, Time.time + t)); }
		public static void DestroyImmediate(Object obj) { World.DestroyNow(obj); }
		/// <summary>
		/// This stub keeps the whole tree by marking its root, even when the object has a parent.
		/// Unity honours only root objects and warns otherwise.
		/// </summary>
		public static void DontDestroyOnLoad(Object obj) { World.GameObjectOf(obj).transform.root.gameObject.keep = true; }

		/// <summary>Active objects only.</summary>
		public static Object FindObjectOfType(Type type) { return FindObjectsOfType(type).FirstOrDefault(); }

		/// <summary>Active objects only; the array's element type is the one asked for.</summary>
		public static Object[] FindObjectsOfType(Type type)
		{
			var found = World.objects.Where(go => go.activeInHierarchy).SelectMany(go => go.components).Where(type.IsInstanceOfType).ToArray();
			var result = (Object[])Array.CreateInstance(type, found.Length);
			Array.Copy(found, result, found.Length);
			return result;
		}
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool keep;
		bool active = true;

		public string tag = "Untagged";
		public int layer;
		public Transform transform { get; private set; }

		public GameObject(string name)
		{
			this.name = name;
			transform = new Transform { gameObject = this };
			components.Add(transform);
			World.objects.Add(this);
		}

		public bool activeSelf { get { return active; } }
		public bool activeInHierarchy { get { return active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }

		public void SetActive(bool value)
		{
			if (value == active)
				return;
			bool was = activeInHierarchy;
			active = value;
			if (!World.loading && was != activeInHierarchy)
				World.ActivateTree(this, value);
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		public Component AddComponent(Type type)
		{
			var c = (Component)Activator.CreateInstance(type, true);
			c.gameObject = this;
			components.Add(c);
			if (!World.loading && activeInHierarchy)
				World.Activate(c);
			return c;
		}

		public T GetComponent<T>() where T : Component { return (T)GetComponent(typeof(T)); }
		public Component GetComponent(Type type) { return components.FirstOrDefault(type.IsInstanceOfType); }
		public T GetComponentInChildren<T>() where T : Component { return GetComponentsInChildren<T>().FirstOrDefault(); }

		/// <summary>This object's and its children's, depth first; inactive ones only when asked.</summary>
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) where T : Component
		{
			var found = new List<T>();
			Collect(transform, includeInactive, found);
			return found.ToArray();
		}

		static void Collect<T>(Transform t, bool includeInactive, List<T> found) where T : Component
		{
			if (!includeInactive && !t.gameObject.activeInHierarchy)
				return;
			found.AddRange(t.gameObject.components.OfType<T>());
			foreach (Transform child in t)
				Collect(child, includeInactive, found);
		}

		/// <summary>Calls the named method on every script of this object that has one.</summary>
		public void SendMessage(string methodName, object value = null)
		{
			bool received = false;
			foreach (Component c in components.ToArray())
				received |= World.Call(c, methodName, value);
			// Unity reports a missing receiver as an error, but this stub logs it as a plain
			// message.
			if (!received)
				Debug.Log("SendMessage " + methodName + " has no receiver!");
		}

		/// <summary>
		/// Names are compared whole here. Unity also reads a name containing '/' as a path through
		/// the hierarchy.
		/// </summary>
		public static GameObject Find(string name) { return World.objects.FirstOrDefault(go => go.name == name && go.activeInHierarchy); }
		/// <summary>
		/// A tag that is not defined gives null in this stub, unlike Unity, which throws.
		/// </summary>
		public static GameObject FindGameObjectWithTag(string tag) { return World.objects.FirstOrDefault(go => go.tag == tag && go.activeInHierarchy); }
	}

	public class Component : Object
	{
		internal bool awoken, started;

		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject.transform; } }
		public override string name { get { return gameObject.name; } set { gameObject.name = value; } }
		public string tag { get { return gameObject.tag; } set { gameObject.tag = value; } }

		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public ParticleSystem particleSystem { get { return GetComponent<ParticleSystem>(); } }

		public T GetComponent<T>() where T : Component { return gameObject.GetComponent<T>(); }
		public T GetComponentInChildren<T>() where T : Component { return gameObject.GetComponentInChildren<T>(); }
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) where T : Component { return gameObject.GetComponentsInChildren<T>(includeInactive); }
		public void SendMessage(string methodName, object value = null) { gameObject.SendMessage(methodName, value); }
	}

	public class Behaviour : Component
	{
		bool _enabled = true;

		public bool enabled {
			get { return _enabled; }
			set {
				if (value == _enabled)
					return;
				_enabled = value;
				if (awoken && !World.loading && gameObject.activeInHierarchy)
					World.Call(this, value ? "OnEnable" : "OnDisable");
			}
		}
	}

	public class MonoBehaviour : Behaviour
	{
		/// <summary>Runs the routine up to its first yield at once; it stops when this object goes inactive or is destroyed.</summary>
		public Coroutine StartCoroutine(IEnumerator routine)
		{
			// Unity refuses to start a coroutine on an inactive object, but this stub runs the
			// routine to its first yield anyway. The next resume then drops it because the owner
			// is inactive.
			var c = new Coroutine { owner = this, routine = routine };
			World.Advance(c);
			return c;
		}

		/// <summary>Calls the method after the delay in scaled time; on an inactive object nothing is scheduled.</summary>
		public void Invoke(string methodName, float time)
		{
			if (!gameObject.activeInHierarchy)
				return;
			World.invokes.Add(new World.Invocation { owner = this, method = methodName, at = Time.time + time });
		}
	}

	public class Transform : Component, IEnumerable
	{
		Vector3 _localPosition;
		Quaternion _localRotation = Quaternion.identity;
		Vector3 _localScale = Vector3.one;
		Transform _parent;
		readonly List<Transform> children = new List<Transform>();

		public Vector3 localPosition { get { return _localPosition; } set { _localPosition = value; } }
		public Quaternion localRotation { get { return _localRotation; } set { _localRotation = Quaternion.Normalize(value); } }
		public Vector3 localScale { get { return _localScale; } set { _localScale = value; } }

		public Vector3 position {
			get { return _parent == null ? _localPosition : _parent.TransformPoint(_localPosition); }
			set { _localPosition = _parent == null ? value : _parent.InverseTransformPoint(value); }
		}

		public Quaternion rotation {
			get { return _parent == null ? _localRotation : _parent.rotation * _localRotation; }
			set { localRotation = _parent == null ? value : Quaternion.Inverse(_parent.rotation) * value; }
		}

		public Vector3 lossyScale { get { return _parent == null ? _localScale : Vector3.Scale(_parent.lossyScale, _localScale); } }

		/// <summary>Setting it keeps the world pose.</summary>
		public Transform parent {
			get { return _parent; }
			set {
				Vector3 p = position, s = lossyScale;
				Quaternion r = rotation;
				if (_parent != null)
					_parent.children.Remove(this);
				_parent = value;
				if (value != null)
					value.children.Add(this);
				position = p;
				rotation = r;
				Vector3 ps = value == null ? Vector3.one : value.lossyScale;
				_localScale = new Vector3(s.x / ps.x, s.y / ps.y, s.z / ps.z);
			}
		}

		public Transform root { get { return _parent == null ? this : _parent.root; } }
		public Transform GetChild(int index) { return children[index]; }
		public IEnumerator GetEnumerator() { return children.ToArray().GetEnumerator(); }

		/// <summary>A child by name, or by a path of names such as "a/b/c"; inactive ones too.</summary>
		public Transform Find(string name)
		{
			Transform t = this;
			foreach (string part in name.Split('/'))
				if ((t = t.children.FirstOrDefault(c => c.name == part)) == null)
					return null;
			return t;
		}

		public Transform FindChild(string name) { return Find(name); }

		public Vector3 forward { get { return rotation * Vector3.forward; } set { rotation = Quaternion.LookRotation(value); } }
		public Vector3 right { get { return rotation * Vector3.right; } }
		public Vector3 up { get { return rotation * Vector3.up; } }

		public void LookAt(Vector3 worldPosition, Vector3 worldUp) { rotation = Quaternion.LookRotation(worldPosition - position, worldUp); }

		public Vector3 TransformPoint(Vector3 p) { return position + rotation * Vector3.Scale(lossyScale, p); }

		public Vector3 InverseTransformPoint(Vector3 p)
		{
			Vector3 s = lossyScale, v = Quaternion.Inverse(rotation) * (p - position);
			return new Vector3(v.x / s.x, v.y / s.y, v.z / s.z);
		}

		public Vector3 TransformDirection(Vector3 d) { return rotation * d; }
		public Vector3 InverseTransformDirection(Vector3 d) { return Quaternion.Inverse(rotation) * d; }

		public Matrix4x4 localToWorldMatrix {
			get { Vector3 s = lossyScale; return new Matrix4x4(right * s.x, up * s.y, forward * s.z); }
		}
	}
}
