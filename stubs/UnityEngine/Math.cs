// A stand-in for the Unity engine: its vector, rotation and rectangle types. The algebra is handed
// on to System.Numerics, whose formulas give Unity's numbers.
using System;
using N = System.Numerics.Vector3;
using Q = System.Numerics.Quaternion;

namespace UnityEngine {
	public struct Vector2 {
		public float x, y;
		public static readonly Vector2 zero = new Vector2 (0, 0);

		public Vector2(float x, float y) {
			this.x = x;
			this.y = y;
		}

		public float magnitude { get { return MathF.Sqrt (x * x + y * y); } }

		/// <summary>
		/// A vector too short to have a direction normalises to zero, as in Unity.
		/// </summary>
		public Vector2 normalized { get { return magnitude > 1e-5f ? this * (1 / magnitude) : zero; } }

		public static Vector2 operator +(Vector2 a, Vector2 b) { return new Vector2 (a.x + b.x, a.y + b.y); }
		public static Vector2 operator -(Vector2 a) { return new Vector2 (-a.x, -a.y); }
		public static Vector2 operator *(Vector2 a, float d) { return new Vector2 (a.x * d, a.y * d); }
		public static implicit operator Vector2(Vector3 v) { return new Vector2 (v.x, v.y); }
		public static implicit operator Vector3(Vector2 v) { return new Vector3 (v.x, v.y, 0); }
		public override string ToString() { return string.Format ("({0:F2}, {1:F2})", x, y); }
	}

	public struct Vector3 {
		public float x, y, z;
		public static readonly Vector3 zero = new Vector3 (0, 0, 0);
		public static readonly Vector3 one = new Vector3 (1, 1, 1);
		public static readonly Vector3 up = new Vector3 (0, 1, 0);
		public static readonly Vector3 forward = new Vector3 (0, 0, 1);

		public Vector3(float x, float y, float z) {
			this.x = x;
			this.y = y;
			this.z = z;
		}

		public float magnitude { get { return ((N)this).Length (); } }

		public static Vector3 Scale(Vector3 a, Vector3 b) { return (N)a * (N)b; }

		public static Vector3 MoveTowards(Vector3 current, Vector3 target, float maxDistanceDelta) {
			Vector3 toTarget = target - current;
			if (toTarget.magnitude <= maxDistanceDelta) {
				return target;
			}
			return current + toTarget * (maxDistanceDelta / toTarget.magnitude);
		}

		public static implicit operator N(Vector3 v) { return new N (v.x, v.y, v.z); }
		public static implicit operator Vector3(N v) { return new Vector3 (v.X, v.Y, v.Z); }
		public static Vector3 operator +(Vector3 a, Vector3 b) { return (N)a + (N)b; }
		public static Vector3 operator -(Vector3 a, Vector3 b) { return (N)a - (N)b; }
		public static Vector3 operator *(Vector3 a, float d) { return (N)a * d; }
		public override string ToString() { return string.Format ("({0:F2}, {1:F2}, {2:F2})", x, y, z); }
	}

	public struct Quaternion {
		public float x, y, z, w;
		public static readonly Quaternion identity = new Quaternion (0, 0, 0, 1);

		public Quaternion(float x, float y, float z, float w) {
			this.x = x;
			this.y = y;
			this.z = z;
			this.w = w;
		}

		/// <summary>
		/// Unity turns about z, then x, then y; yaw, pitch and roll do the same.
		/// </summary>
		public static Quaternion Euler(Vector3 euler) {
			return Q.CreateFromYawPitchRoll (euler.y * Mathf.Deg2Rad, euler.x * Mathf.Deg2Rad, euler.z * Mathf.Deg2Rad);
		}

		/// <summary>
		/// The angles that Euler turns back into this rotation, each in 0 to 360.
		/// </summary>
		public Vector3 eulerAngles {
			get {
				float pitch = MathF.Asin (Math.Clamp (2 * (w * x - y * z), -1, 1));
				float yaw = MathF.Atan2 (2 * (x * z + w * y), 1 - 2 * (x * x + y * y));
				float roll = MathF.Atan2 (2 * (x * y + w * z), 1 - 2 * (x * x + z * z));
				return new Vector3 (Degrees (pitch), Degrees (yaw), Degrees (roll));
			}
		}

		private static float Degrees(float radians) {
			return (radians * Mathf.Rad2Deg % 360 + 360) % 360;
		}

		public static Quaternion Inverse(Quaternion rotation) { return Q.Inverse (rotation); }

		/// <summary>
		/// The rotation whose forward axis is forward and whose up axis is as near upwards as it can be.
		/// </summary>
		public static Quaternion LookRotation(Vector3 forward, Vector3 upwards) {
			// A zero forward makes N.Normalize divide by a zero length, so this stub gives NaN
			// components, unlike Unity, which returns the identity.
			N z = N.Normalize (forward);
			N x = N.Normalize (N.Cross (upwards, z));
			N y = N.Cross (z, x);
			return Q.CreateFromRotationMatrix (new System.Numerics.Matrix4x4 (x.X, x.Y, x.Z, 0, y.X, y.Y, y.Z, 0, z.X, z.Y, z.Z, 0, 0, 0, 0, 1));
		}

		public static implicit operator Q(Quaternion q) { return new Q (q.x, q.y, q.z, q.w); }
		public static implicit operator Quaternion(Q q) { return new Quaternion (q.X, q.Y, q.Z, q.W); }
		public static Quaternion operator *(Quaternion a, Quaternion b) { return (Q)a * (Q)b; }
		public static Vector3 operator *(Quaternion rotation, Vector3 point) { return N.Transform (point, rotation); }
	}

	public static class Mathf {
		public const float Deg2Rad = MathF.PI / 180;
		public const float Rad2Deg = 180 / MathF.PI;

		/// <summary>
		/// Math.Clamp throws when min is greater than max, unlike Unity's Mathf.Clamp, which does
		/// not throw then.
		/// </summary>
		public static float Clamp(float value, float min, float max) { return Math.Clamp (value, min, max); }
		public static int Clamp(int value, int min, int max) { return Math.Clamp (value, min, max); }
	}

	public struct Rect {
		public float x, y, width, height;

		public Rect(float x, float y, float width, float height) {
			this.x = x;
			this.y = y;
			this.width = width;
			this.height = height;
		}

		public bool Contains(Vector2 point) {
			return point.x >= x && point.x < x + width && point.y >= y && point.y < y + height;
		}

		public override string ToString() { return string.Format ("({0}, {1}, {2}, {3})", x, y, width, height); }
	}

	public struct Color {
		public float r, g, b, a;

		public Color(float r, float g, float b, float a = 1) {
			this.r = r;
			this.g = g;
			this.b = b;
			this.a = a;
		}

		public override string ToString() { return string.Format ("RGBA({0:F3}, {1:F3}, {2:F3}, {3:F3})", r, g, b, a); }
	}

	public struct Ray {
		public Vector3 origin, direction;

		public Ray(Vector3 origin, Vector3 direction) {
			this.origin = origin;
			// A zero direction normalises to NaN components here, unlike Unity, whose Ray keeps
			// the zero vector.
			this.direction = N.Normalize (direction);
		}
	}

	public struct RaycastHit {
		public Vector3 point;
		public Transform transform;
	}
}
