// Stand-in for the Unity engine: rigid bodies, colliders and a plain physics step.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum RigidbodyInterpolation { None, Interpolate, Extrapolate }

	public class Rigidbody : Component
	{
		public float mass = 1;
		public float drag;
		public float angularDrag = 0.05f;
		public Vector3 centerOfMass;
		public Vector3 velocity;
		public Vector3 angularVelocity;
		public bool useGravity = true;
		public bool isKinematic;
		/// <summary>
		/// No step in this stub reads the interpolation setting.
		/// </summary>
		public RigidbodyInterpolation interpolation;
		Vector3 force, torque;

		public Vector3 position { get { return transform.position; } set { transform.position = value; } }
		public Quaternion rotation { get { return transform.rotation; } set { transform.rotation = value; } }
		Vector3 worldCenterOfMass { get { return transform.TransformPoint(centerOfMass); } }

		/// <summary>
		/// The move takes effect at once here, whereas Unity applies it during the next physics
		/// step.
		/// </summary>
		public void MovePosition(Vector3 position) { transform.position = position; }
		public void MoveRotation(Quaternion rotation) { transform.rotation = rotation; }

		public void AddForce(Vector3 force) { this.force += force; }
		public void AddRelativeForce(Vector3 force) { AddForce(transform.TransformDirection(force)); }
		public void AddTorque(Vector3 torque) { this.torque += torque; }
		public void AddRelativeTorque(Vector3 torque) { AddTorque(transform.TransformDirection(torque)); }
		public void AddRelativeTorque(float x, float y, float z) { AddRelativeTorque(new Vector3(x, y, z)); }

		/// <summary>The force, and the torque it gives about the centre of mass.</summary>
		public void AddForceAtPosition(Vector3 force, Vector3 position)
		{
			AddForce(force);
			AddTorque(Vector3.Cross(position - worldCenterOfMass, force));
		}

		/// <summary>Pushes away from the point, weaker with distance, nothing beyond the radius.</summary>
		public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius)
		{
			Vector3 away = worldCenterOfMass - explosionPosition;
			if (away.magnitude <= explosionRadius)
				AddForce((away.sqrMagnitude > 0 ? away.normalized : Vector3.up) * explosionForce * (1 - away.magnitude / explosionRadius));
		}

		internal void Integrate(float dt)
		{
			if (!isKinematic) {
				if (useGravity)
					velocity += Physics.gravity * dt;
				velocity = (velocity + force / mass * dt) * Mathf.Clamp01(1 - drag * dt);
				// Torque is divided by mass here, whereas Unity divides it by the body's inertia
				// tensor.
				angularVelocity = (angularVelocity + torque / mass * dt) * Mathf.Clamp01(1 - angularDrag * dt);
				transform.position += velocity * dt;
				float turn = angularVelocity.magnitude;
				if (turn > 0)
					transform.rotation = Quaternion.AngleAxis(turn * dt * Mathf.Rad2Deg, angularVelocity) * transform.rotation;
			}
			force = torque = Vector3.zero;
		}
	}

	public class Collider : Component
	{
		public bool isTrigger;

		public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }

		/// <summary>The Rigidbody on this object or the nearest one above it.</summary>
		public Rigidbody attachedRigidbody {
			get {
				for (Transform t = transform; t != null; t = t.parent)
					if (t.GetComponent<Rigidbody>() != null)
						return t.GetComponent<Rigidbody>();
				return null;
			}
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 center;
		public Vector3 size = Vector3.one;

		public override Bounds bounds { get { return Bounds.Around(transform, center, size); } }
	}

	public class WheelCollider : Collider
	{
		public Vector3 center;
		public float radius = 0.5f;
		public float steerAngle;
		internal bool grounded;

		public bool isGrounded { get { return grounded; } }
		public override Bounds bounds { get { return Bounds.Around(transform, center, Vector3.one * radius * 2); } }
	}

	public class Collision
	{
		/// <summary>
		/// This stub's Collision carries only the other object. Unity's also carries contacts and
		/// relative velocity.
		/// </summary>
		public GameObject gameObject { get; internal set; }
	}

	public static class Physics
	{
		public static Vector3 gravity = new Vector3(0, -9.81f, 0);
		internal static HashSet<KeyValuePair<Collider, Collider>> triggers = new HashSet<KeyValuePair<Collider, Collider>>();
		internal static HashSet<KeyValuePair<Collider, Collider>> contacts = new HashSet<KeyValuePair<Collider, Collider>>();

		/// <summary>
		/// Moves the bodies, then sends the trigger and collision messages of the pairs whose bounds overlap,
		/// lifts bodies onto the solid colliders without a Rigidbody that they rest on, and grounds wheels there.
		/// </summary>
		internal static void Step(float dt)
		{
			var active = World.objects.Where(go => go.activeInHierarchy).SelectMany(go => go.components).ToList();
			foreach (Rigidbody body in active.OfType<Rigidbody>())
				body.Integrate(dt);
			var colliders = active.OfType<Collider>().ToList();
			var wheels = colliders.OfType<WheelCollider>().ToList();
			foreach (WheelCollider wheel in wheels)
				wheel.grounded = false;
			var nowTriggers = new HashSet<KeyValuePair<Collider, Collider>>();
			var nowContacts = new HashSet<KeyValuePair<Collider, Collider>>();
			for (int i = 0; i < colliders.Count; i++) {
				for (int j = i + 1; j < colliders.Count; j++) {
					Collider a = colliders[i], b = colliders[j];
					if (!a.gameObject.activeInHierarchy || !b.gameObject.activeInHierarchy)
						continue;
					Rigidbody ra = a.attachedRigidbody, rb = b.attachedRigidbody;
					if (ra == rb || !a.bounds.Intersects(b.bounds))
						continue;
					var pair = new KeyValuePair<Collider, Collider>(a, b);
					if (a.isTrigger || b.isTrigger) {
						if (!(a is WheelCollider) && !(b is WheelCollider)) {
							nowTriggers.Add(pair);
							Tell(a, b, triggers.Contains(pair) ? "OnTriggerStay" : "OnTriggerEnter");
						}
						continue;
					}
					if (ra == null || rb == null)
						Rest(ra == null ? b : a, ra == null ? a : b);
					if (a is WheelCollider || b is WheelCollider)
						continue;
					nowContacts.Add(pair);
					// Only OnCollisionEnter is sent in this stub. Unity also sends OnCollisionStay
					// and OnCollisionExit.
					if (!contacts.Contains(pair))
						Tell(a, b, "OnCollisionEnter", new Collision { gameObject = b.gameObject }, new Collision { gameObject = a.gameObject });
				}
			}
			foreach (var gone in triggers.Where(p => !nowTriggers.Contains(p) && p.Key && p.Value && p.Key.gameObject.activeInHierarchy && p.Value.gameObject.activeInHierarchy).ToList())
				Tell(gone.Key, gone.Value, "OnTriggerExit");
			triggers = nowTriggers;
			contacts = nowContacts;
		}

		/// <summary>A body resting on top of a static collider is lifted onto it; a wheel touching one is grounded.</summary>
		static void Rest(Collider moving, Collider ground)
		{
			if (moving is WheelCollider)
				((WheelCollider)moving).grounded = true;
			Rigidbody body = moving.attachedRigidbody;
			Bounds b = moving.bounds, g = ground.bounds;
			if (body.isKinematic || b.center.y <= g.max.y)
				return;
			body.position += Vector3.up * (g.max.y - b.min.y);
			if (body.velocity.y < 0)
				body.velocity = new Vector3(body.velocity.x, 0, body.velocity.z);
		}

		/// <summary>Sends the message to both sides, and to each side's Rigidbody object when that is another object.</summary>
		static void Tell(Collider a, Collider b, string message, object toA = null, object toB = null)
		{
			Send(a, message, toA ?? b);
			Send(b, message, toB ?? a);
		}

		static void Send(Collider to, string message, object value)
		{
			World.Broadcast(to.gameObject, message, value);
			Rigidbody body = to.attachedRigidbody;
			if (body != null && body.gameObject != to.gameObject)
				World.Broadcast(body.gameObject, message, value);
		}
	}
}
