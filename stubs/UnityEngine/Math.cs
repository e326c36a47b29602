// Stand-in for the Unity engine's math types; Quaternion hands its math on to System.Numerics.
using System;
using Numerics = System.Numerics;

namespace UnityEngine
{
	public struct Vector2
	{
		public float x, y;

		public Vector2 (float x, float y)
		{
			this.x = x;
			this.y = y;
		}
	}

	public struct Vector3
	{
		public static readonly Vector3 zero = new Vector3 (0, 0, 0);
		public static readonly Vector3 forward = new Vector3 (0, 0, 1);
		public float x, y, z;

		public Vector3 (float x, float y, float z)
		{
			this.x = x;
			this.y = y;
			this.z = z;
		}

		public float magnitude { get { return (float)Math.Sqrt (x * x + y * y + z * z); } }

		public static Vector3 operator + (Vector3 a, Vector3 b)
		{
			return new Vector3 (a.x + b.x, a.y + b.y, a.z + b.z);
		}

		public static Vector3 operator - (Vector3 a, Vector3 b)
		{
			return new Vector3 (a.x - b.x, a.y - b.y, a.z - b.z);
		}

		public static Vector3 operator * (Vector3 a, float d)
		{
			return new Vector3 (a.x * d, a.y * d, a.z * d);
		}

		public override string ToString ()
		{
			return string.Format ("({0:0.0}, {1:0.0}, {2:0.0})", x, y, z);
		}
	}

	public struct Quaternion
	{
		public static readonly Quaternion identity = new Quaternion (Numerics.Quaternion.Identity);
		Numerics.Quaternion q;

		Quaternion (Numerics.Quaternion q)
		{
			this.q = q;
		}

		// The rotation that turns the z axis to forward, keeping y up.
		public static Quaternion LookRotation (Vector3 forward)
		{
			Numerics.Matrix4x4 world = Numerics.Matrix4x4.CreateWorld (Numerics.Vector3.Zero, new Numerics.Vector3 (-forward.x, -forward.y, -forward.z), Numerics.Vector3.UnitY);
			return new Quaternion (Numerics.Quaternion.CreateFromRotationMatrix (world));
		}

		public static Quaternion Slerp (Quaternion a, Quaternion b, float t)
		{
			return new Quaternion (Numerics.Quaternion.Slerp (a.q, b.q, Mathf.Clamp01 (t)));
		}

		// Degrees, applied as Unity does: about z, then x, then y.
		public static Quaternion Euler (float x, float y, float z)
		{
			return new Quaternion (Numerics.Quaternion.CreateFromYawPitchRoll (y * Mathf.Deg2Rad, x * Mathf.Deg2Rad, z * Mathf.Deg2Rad));
		}

		public static Quaternion Inverse (Quaternion a)
		{
			return new Quaternion (Numerics.Quaternion.Inverse (a.q));
		}

		public static Quaternion operator * (Quaternion a, Quaternion b)
		{
			return new Quaternion (a.q * b.q);
		}

		public static Vector3 operator * (Quaternion a, Vector3 v)
		{
			Numerics.Vector3 turned = Numerics.Vector3.Transform (new Numerics.Vector3 (v.x, v.y, v.z), a.q);
			return new Vector3 (turned.X, turned.Y, turned.Z);
		}

		// The angles Euler takes, each from 0 to 360.
		public Vector3 eulerAngles {
			get {
				double x = Math.Asin (Mathf.Clamp (2 * (q.W * q.X - q.Y * q.Z), -1, 1));
				double y = Math.Atan2 (2 * (q.X * q.Z + q.W * q.Y), 1 - 2 * (q.X * q.X + q.Y * q.Y));
				double z = Math.Atan2 (2 * (q.X * q.Y + q.W * q.Z), 1 - 2 * (q.X * q.X + q.Z * q.Z));
				return new Vector3 (Degrees (x), Degrees (y), Degrees (z));
			}
		}

		static float Degrees (double radians)
		{
			return (float)((radians * Mathf.Rad2Deg % 360 + 360) % 360);
		}
	}

	public struct Rect
	{
		public float x, y, width, height;

		public Rect (float x, float y, float width, float height)
		{
			this.x = x;
			this.y = y;
			this.width = width;
			this.height = height;
		}

		public bool Contains (Vector2 point)
		{
			return point.x >= x && point.x < x + width && point.y >= y && point.y < y + height;
		}
	}

	public struct Color
	{
		public static readonly Color green = new Color (0, 1, 0, 1);
		public float r, g, b, a;

		public Color (float r, float g, float b, float a)
		{
			this.r = r;
			this.g = g;
			this.b = b;
			this.a = a;
		}

		/// <summary>
		/// Compares each component exactly in this stub; Unity's Color equality lets a tiny
		/// difference through.
		/// </summary>
		public static bool operator == (Color x, Color y)
		{
			return x.r == y.r && x.g == y.g && x.b == y.b && x.a == y.a;
		}

		public static bool operator != (Color x, Color y)
		{
			return !(x == y);
		}

		public override bool Equals (object other)
		{
			return other is Color && this == (Color)other;
		}

		public override int GetHashCode ()
		{
			return r.GetHashCode () ^ g.GetHashCode () ^ b.GetHashCode () ^ a.GetHashCode ();
		}
	}

	public static class Mathf
	{
		public const float Deg2Rad = (float)(Math.PI / 180);
		public const float Rad2Deg = (float)(180 / Math.PI);

		public static int RoundToInt (float f)
		{
			return (int)Math.Round (f);
		}

		public static int FloorToInt (float f)
		{
			return (int)Math.Floor (f);
		}

		public static int CeilToInt (float f)
		{
			return (int)Math.Ceiling (f);
		}

		public static float Round (float f)
		{
			return (float)Math.Round (f);
		}

		public static float Clamp (float value, float min, float max)
		{
			return value < min ? min : value > max ? max : value;
		}

		public static float Clamp01 (float value)
		{
			return Clamp (value, 0, 1);
		}

		public static float Lerp (float a, float b, float t)
		{
			return a + (b - a) * Clamp01 (t);
		}

		public static float Atan2 (float y, float x)
		{
			return (float)Math.Atan2 (y, x);
		}
	}
}
