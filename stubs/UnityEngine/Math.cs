// Stand-in for the Unity engine: vectors, rotations and the other math types the game calls.
using System;
using System.Globalization;

namespace UnityEngine
{
	public struct Vector3
	{
		public float x, y, z;

		public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }

		public static Vector3 zero { get { return new Vector3(0, 0, 0); } }
		public static Vector3 one { get { return new Vector3(1, 1, 1); } }
		public static Vector3 up { get { return new Vector3(0, 1, 0); } }
		public static Vector3 down { get { return new Vector3(0, -1, 0); } }
		public static Vector3 forward { get { return new Vector3(0, 0, 1); } }
		public static Vector3 right { get { return new Vector3(1, 0, 0); } }

		public float sqrMagnitude { get { return x * x + y * y + z * z; } }
		public float magnitude { get { return (float)Math.Sqrt(sqrMagnitude); } }
		public Vector3 normalized { get { float m = magnitude; return m > 1e-5f ? this / m : zero; } }
		public void Normalize() { this = normalized; }

		public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
		public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
		public static Vector3 operator -(Vector3 a) { return new Vector3(-a.x, -a.y, -a.z); }
		public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }
		public static Vector3 operator *(float d, Vector3 a) { return a * d; }
		public static Vector3 operator /(Vector3 a, float d) { return new Vector3(a.x / d, a.y / d, a.z / d); }
		public static bool operator ==(Vector3 a, Vector3 b) { return (a - b).sqrMagnitude < 1e-10f; }
		public static bool operator !=(Vector3 a, Vector3 b) { return !(a == b); }

		public static float Dot(Vector3 a, Vector3 b) { return a.x * b.x + a.y * b.y + a.z * b.z; }
		public static Vector3 Cross(Vector3 a, Vector3 b) { return new Vector3(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x); }
		public static float Distance(Vector3 a, Vector3 b) { return (a - b).magnitude; }
		public static Vector3 Scale(Vector3 a, Vector3 b) { return new Vector3(a.x * b.x, a.y * b.y, a.z * b.z); }
		public static Vector3 Lerp(Vector3 a, Vector3 b, float t) { return a + (b - a) * Mathf.Clamp01(t); }

		public static float Angle(Vector3 from, Vector3 to)
		{
			// A zero vector normalizes to zero here, so its angle to anything comes out as 90
			// degrees, unlike Unity, which returns 0.
			return (float)Math.Acos(Mathf.Clamp(Dot(from.normalized, to.normalized), -1, 1)) * Mathf.Rad2Deg;
		}

		/// <summary>Turns the direction and blends the length; a zero or parallel pair is blended straight.</summary>
		public static Vector3 Slerp(Vector3 a, Vector3 b, float t)
		{
			t = Mathf.Clamp01(t);
			Vector3 axis = Cross(a, b);
			if (a.sqrMagnitude < 1e-10f || b.sqrMagnitude < 1e-10f || axis.sqrMagnitude < 1e-10f)
				return Lerp(a, b, t);
			Vector3 dir = Quaternion.AngleAxis(Angle(a, b) * t, axis) * a.normalized;
			return dir * Mathf.Lerp(a.magnitude, b.magnitude, t);
		}

		/// <summary>A critically damped spring toward the target, its speed capped at maxSpeed.</summary>
		public static Vector3 SmoothDamp(Vector3 current, Vector3 target, ref Vector3 currentVelocity, float smoothTime, float maxSpeed, float deltaTime)
		{
			// Unlike Unity, this needs the maxSpeed and deltaTime arguments, uses the exact
			// exponential, and has no check that stops the result at the target when a step would
			// carry it past.
			if (deltaTime <= 0)
				return current;
			float omega = 2f / Math.Max(0.0001f, smoothTime);
			float decay = (float)Math.Exp(-omega * deltaTime);
			Vector3 offset = current - target;
			float maxOffset = maxSpeed * smoothTime;
			if (offset.magnitude > maxOffset)
				offset = offset.normalized * maxOffset;
			Vector3 slope = currentVelocity + offset * omega;
			Vector3 next = target + (offset + slope * deltaTime) * decay;
			currentVelocity = (currentVelocity - slope * omega * deltaTime) * decay;
			return next;
		}

		public override string ToString()
		{
			return string.Format(CultureInfo.InvariantCulture, "({0:F1}, {1:F1}, {2:F1})", x, y, z);
		}
	}

	public struct Vector2
	{
		public float x, y;

		public Vector2(float x, float y) { this.x = x; this.y = y; }

		public float magnitude { get { return (float)Math.Sqrt(x * x + y * y); } }

		public static Vector2 operator -(Vector2 a, Vector2 b) { return new Vector2(a.x - b.x, a.y - b.y); }
		public static bool operator ==(Vector2 a, Vector2 b) { return (a - b).magnitude < 1e-5f; }
		public static bool operator !=(Vector2 a, Vector2 b) { return !(a == b); }
		public static implicit operator Vector3(Vector2 v) { return new Vector3(v.x, v.y, 0); }
	}

	public struct Quaternion
	{
		public float x, y, z, w;

		public Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }

		public static Quaternion identity { get { return new Quaternion(0, 0, 0, 1); } }

		/// <summary>Degrees; z is applied first, then x, then y.</summary>
		public static Quaternion Euler(float x, float y, float z)
		{
			return AngleAxis(y, Vector3.up) * AngleAxis(x, Vector3.right) * AngleAxis(z, Vector3.forward);
		}

		public static Quaternion Euler(Vector3 euler) { return Euler(euler.x, euler.y, euler.z); }

		public static Quaternion AngleAxis(float angle, Vector3 axis)
		{
			axis = axis.normalized;
			float half = angle * Mathf.Deg2Rad * 0.5f;
			float s = (float)Math.Sin(half);
			return new Quaternion(axis.x * s, axis.y * s, axis.z * s, (float)Math.Cos(half));
		}

		public static Quaternion LookRotation(Vector3 forward) { return LookRotation(forward, Vector3.up); }

		/// <summary>The rotation whose z axis is forward and whose y axis lies toward up.</summary>
		public static Quaternion LookRotation(Vector3 forward, Vector3 up)
		{
			Vector3 f = forward.normalized;
			// A zero forward returns identity silently here; Unity returns identity too but also
			// logs a message.
			if (f.sqrMagnitude < 1e-10f)
				return identity;
			Vector3 r = Vector3.Cross(up, f);
			if (r.sqrMagnitude < 1e-10f)
				r = Vector3.Cross(Math.Abs(f.z) < 0.9f ? Vector3.forward : Vector3.right, f);
			r.Normalize();
			Vector3 u = Vector3.Cross(f, r);
			float trace = r.x + u.y + f.z;
			if (trace > 0) {
				float s = (float)Math.Sqrt(trace + 1) * 2;
				return new Quaternion((u.z - f.y) / s, (f.x - r.z) / s, (r.y - u.x) / s, 0.25f * s);
			}
			if (r.x > u.y && r.x > f.z) {
				float s = (float)Math.Sqrt(1 + r.x - u.y - f.z) * 2;
				return new Quaternion(0.25f * s, (u.x + r.y) / s, (f.x + r.z) / s, (u.z - f.y) / s);
			}
			if (u.y > f.z) {
				float s = (float)Math.Sqrt(1 + u.y - r.x - f.z) * 2;
				return new Quaternion((u.x + r.y) / s, 0.25f * s, (f.y + u.z) / s, (f.x - r.z) / s);
			}
			float t = (float)Math.Sqrt(1 + f.z - r.x - u.y) * 2;
			return new Quaternion((f.x + r.z) / t, (f.y + u.z) / t, 0.25f * t, (r.y - u.x) / t);
		}

		public static float Dot(Quaternion a, Quaternion b) { return a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w; }

		public static float Angle(Quaternion a, Quaternion b)
		{
			return 2f * (float)Math.Acos(Math.Min(Math.Abs(Dot(Normalize(a), Normalize(b))), 1f)) * Mathf.Rad2Deg;
		}

		public static Quaternion Inverse(Quaternion q)
		{
			float n = Dot(q, q);
			return new Quaternion(-q.x / n, -q.y / n, -q.z / n, q.w / n);
		}

		public static Quaternion Slerp(Quaternion a, Quaternion b, float t) { return SlerpUnclamped(a, b, Mathf.Clamp01(t)); }

		public static Quaternion RotateTowards(Quaternion from, Quaternion to, float maxDegreesDelta)
		{
			float angle = Angle(from, to);
			return angle == 0 ? to : SlerpUnclamped(from, to, Math.Min(1f, maxDegreesDelta / angle));
		}

		static Quaternion SlerpUnclamped(Quaternion a, Quaternion b, float t)
		{
			a = Normalize(a);
			b = Normalize(b);
			float dot = Dot(a, b);
			if (dot < 0) {
				b = new Quaternion(-b.x, -b.y, -b.z, -b.w);
				dot = -dot;
			}
			float wa = 1 - t, wb = t;
			if (dot < 0.9995f) {
				double theta = Math.Acos(dot), sin = Math.Sin(theta);
				wa = (float)(Math.Sin((1 - t) * theta) / sin);
				wb = (float)(Math.Sin(t * theta) / sin);
			}
			return Normalize(new Quaternion(a.x * wa + b.x * wb, a.y * wa + b.y * wb, a.z * wa + b.z * wb, a.w * wa + b.w * wb));
		}

		internal static Quaternion Normalize(Quaternion q)
		{
			float n = (float)Math.Sqrt(Dot(q, q));
			return n < 1e-10f ? identity : new Quaternion(q.x / n, q.y / n, q.z / n, q.w / n);
		}

		public static Quaternion operator *(Quaternion a, Quaternion b)
		{
			return new Quaternion(
				a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
				a.w * b.y - a.x * b.z + a.y * b.w + a.z * b.x,
				a.w * b.z + a.x * b.y - a.y * b.x + a.z * b.w,
				a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);
		}

		public static Vector3 operator *(Quaternion q, Vector3 v)
		{
			Vector3 u = new Vector3(q.x, q.y, q.z);
			Vector3 t = Vector3.Cross(u, v) * 2;
			return v + t * q.w + Vector3.Cross(u, t);
		}
	}

	public static class Mathf
	{
		public const float PI = (float)Math.PI;
		public const float Infinity = float.PositiveInfinity;
		public const float Deg2Rad = PI / 180f;
		public const float Rad2Deg = 180f / PI;

		public static float Clamp(float value, float min, float max) { return value < min ? min : value > max ? max : value; }
		public static int Clamp(int value, int min, int max) { return value < min ? min : value > max ? max : value; }
		public static float Clamp01(float value) { return Clamp(value, 0, 1); }
		public static float Lerp(float a, float b, float t) { return a + (b - a) * Clamp01(t); }
		public static float Sin(float f) { return (float)Math.Sin(f); }
		public static float Cos(float f) { return (float)Math.Cos(f); }
		public static float Abs(float f) { return Math.Abs(f); }
		public static float Sign(float f) { return f >= 0 ? 1 : -1; }
		public static float Max(float a, float b) { return Math.Max(a, b); }
		public static float Min(float a, float b) { return Math.Min(a, b); }
		public static int CeilToInt(float f) { return (int)Math.Ceiling(f); }

		public static bool Approximately(float a, float b)
		{
			return Math.Abs(b - a) < Math.Max(1e-6f * Math.Max(Math.Abs(a), Math.Abs(b)), float.Epsilon * 8);
		}
	}

	public static class Random
	{
		/// <summary>
		/// Seeded with 0, and again at EngineHost.Reset, so every run draws the same numbers,
		/// unlike Unity, whose generator is seeded differently at each start.
		/// </summary>
		internal static System.Random source = new System.Random(0);

		/// <summary>
		/// NextDouble stays below 1, so max itself is never returned, unlike Unity's float Range,
		/// which can return max.
		/// </summary>
		public static float Range(float min, float max) { return min + (float)source.NextDouble() * (max - min); }
		public static int Range(int min, int max) { return max > min ? source.Next(min, max) : min; }

		public static Vector3 insideUnitSphere {
			get {
				Vector3 v;
				do v = new Vector3(Range(-1f, 1f), Range(-1f, 1f), Range(-1f, 1f)); while (v.sqrMagnitude > 1);
				return v;
			}
		}

		public static Vector3 onUnitSphere {
			get {
				Vector3 v;
				do v = insideUnitSphere; while (v.sqrMagnitude < 1e-4f);
				return v.normalized;
			}
		}
	}

	public struct Color
	{
		public float r, g, b, a;

		public Color(float r, float g, float b, float a = 1) { this.r = r; this.g = g; this.b = b; this.a = a; }

		public static Color red { get { return new Color(1, 0, 0); } }
		public static Color green { get { return new Color(0, 1, 0); } }
		public static Color black { get { return new Color(0, 0, 0); } }
	}

	public struct Rect
	{
		public float x, y, width, height;

		public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
	}

	public struct Bounds
	{
		public Vector3 center, size;

		public Bounds(Vector3 center, Vector3 size) { this.center = center; this.size = size; }

		public Vector3 extents { get { return size * 0.5f; } }
		public Vector3 min { get { return center - extents; } }
		public Vector3 max { get { return center + extents; } }

		/// <summary>Touching boxes count as intersecting.</summary>
		public bool Intersects(Bounds other)
		{
			Vector3 a = min, b = max, c = other.min, d = other.max;
			return a.x <= d.x && b.x >= c.x && a.y <= d.y && b.y >= c.y && a.z <= d.z && b.z >= c.z;
		}

		/// <summary>The world box around a local box under a transform.</summary>
		internal static Bounds Around(Transform t, Vector3 localCenter, Vector3 localSize)
		{
			Vector3 half = Vector3.Scale(localSize, t.lossyScale) * 0.5f;
			Vector3 r = t.right * half.x, u = t.up * half.y, f = t.forward * half.z;
			Vector3 ext = new Vector3(Math.Abs(r.x) + Math.Abs(u.x) + Math.Abs(f.x), Math.Abs(r.y) + Math.Abs(u.y) + Math.Abs(f.y), Math.Abs(r.z) + Math.Abs(u.z) + Math.Abs(f.z));
			return new Bounds(t.TransformPoint(localCenter), ext * 2);
		}
	}

	public struct Ray
	{
		public Vector3 origin, direction;

		public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }

		public Vector3 GetPoint(float distance) { return origin + direction * distance; }
	}

	/// <summary>Kept as its three axis columns; the translation plays no part in MultiplyVector.</summary>
	public struct Matrix4x4
	{
		Vector3 column0, column1, column2;

		internal Matrix4x4(Vector3 column0, Vector3 column1, Vector3 column2) { this.column0 = column0; this.column1 = column1; this.column2 = column2; }

		public Vector3 MultiplyVector(Vector3 v) { return column0 * v.x + column1 * v.y + column2 * v.z; }
	}
}
