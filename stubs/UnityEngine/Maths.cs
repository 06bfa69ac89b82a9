// Stand-in for the engine (UnityEngine): vectors, rotation and Mathf, with only the members that
// src/, the start and the tests call. Not the engine.
using System;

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

		public static Vector2 zero => new Vector2 (0, 0);
		public static Vector2 right => new Vector2 (1, 0);
		public static Vector2 up => new Vector2 (0, 1);

		public static Vector2 operator + (Vector2 a, Vector2 b) => new Vector2 (a.x + b.x, a.y + b.y);
		public static Vector2 operator * (Vector2 v, float f) => new Vector2 (v.x * f, v.y * f);
		public static implicit operator Vector2 (Vector3 v) => new Vector2 (v.x, v.y);
		public static implicit operator Vector3 (Vector2 v) => new Vector3 (v.x, v.y, 0);

		public override string ToString () => $"({x:0.00}, {y:0.00})";
	}

	public struct Vector3
	{
		public float x, y, z;

		public Vector3 (float x, float y, float z)
		{
			this.x = x;
			this.y = y;
			this.z = z;
		}

		public static Vector3 zero => new Vector3 (0, 0, 0);
		public static Vector3 down => new Vector3 (0, -1, 0);
		public static Vector3 right => new Vector3 (1, 0, 0);
		public static Vector3 up => new Vector3 (0, 1, 0);

		public float magnitude => (float)Math.Sqrt (x * x + y * y + z * z);
		public Vector3 normalized => magnitude == 0 ? zero : this * (1 / magnitude);

		public static Vector3 operator + (Vector3 a, Vector3 b) => new Vector3 (a.x + b.x, a.y + b.y, a.z + b.z);
		public static Vector3 operator - (Vector3 a, Vector3 b) => new Vector3 (a.x - b.x, a.y - b.y, a.z - b.z);
		public static Vector3 operator * (Vector3 v, float f) => new Vector3 (v.x * f, v.y * f, v.z * f);

		public static float Distance (Vector3 a, Vector3 b) => (a - b).magnitude;
		public static Vector3 Lerp (Vector3 a, Vector3 b, float t) => a + (b - a) * Mathf.Clamp01 (t);

		public override string ToString () => $"({x:0.00}, {y:0.00}, {z:0.00})";
	}

	/// <summary>
	/// Holds the rotation as Euler angles in degrees.
	/// </summary>
	public struct Quaternion
	{
		public Vector3 eulerAngles;

		public static Quaternion identity => new Quaternion ();
	}

	public struct Color
	{
		public static Color red, yellow;
	}

	public static class Mathf
	{
		public const float PI = (float)Math.PI;

		public static float Abs (float f) => Math.Abs (f);
		public static float Sin (float f) => (float)Math.Sin (f);
		public static float Clamp01 (float f) => Math.Clamp (f, 0, 1);

		/// <summary>
		/// A critically damped spring towards target over Time.deltaTime, solved exactly:
		/// x(t) = target + (c + (v + w c) t) e^(-w t), with c = current - target and w = 2 / smoothTime.
		/// </summary>
		public static float SmoothDamp (float current, float target, ref float currentVelocity, float smoothTime)
		{
			float w = 2 / smoothTime, t = Time.deltaTime, c = current - target;
			float decay = (float)Math.Exp (-w * t), slope = (currentVelocity + w * c) * t;
			currentVelocity = (currentVelocity - w * slope) * decay;
			return target + (c + slope) * decay;
		}
	}
}
