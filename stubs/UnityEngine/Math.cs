// Stand-in for the Unity 4 engine (UnityEngine), which is not here: its vector, rotation, colour
// and random maths, as the game's scripts call them. Real 3D maths in Unity's conventions (left
// handed, y up, Euler angles applied z, then x, then y).
using System;

namespace UnityEngine
{
	/// <summary>
	/// Vector, rotation, colour and random-number value types with their static helpers.
	/// Quaternions are built from axis-angle turns and combined with the Hamilton product, and
	/// LookRotation builds an orthonormal basis that FromBasis turns into a normalized quaternion.
	/// </summary>
	public struct Vector2
	{
		public float x;
		public float y;

		public Vector2(float aX, float aY) { x = aX; y = aY; }

		public static Vector2 zero { get { return new Vector2(0f, 0f); } }

		public static Vector2 operator +(Vector2 a, Vector2 b) { return new Vector2(a.x + b.x, a.y + b.y); }
		public static Vector2 operator *(Vector2 a, float d) { return new Vector2(a.x * d, a.y * d); }

		public override string ToString() { return "(" + x.ToString("0.0") + ", " + y.ToString("0.0") + ")"; }
	}

	public struct Vector3
	{
		public float x;
		public float y;
		public float z;

		public Vector3(float aX, float aY, float aZ) { x = aX; y = aY; z = aZ; }

		public static Vector3 zero { get { return new Vector3(0f, 0f, 0f); } }
		public static Vector3 one { get { return new Vector3(1f, 1f, 1f); } }
		public static Vector3 up { get { return new Vector3(0f, 1f, 0f); } }
		public static Vector3 down { get { return new Vector3(0f, -1f, 0f); } }
		public static Vector3 right { get { return new Vector3(1f, 0f, 0f); } }
		public static Vector3 forward { get { return new Vector3(0f, 0f, 1f); } }

		public float magnitude { get { return (float)Math.Sqrt(x * x + y * y + z * z); } }
		public float sqrMagnitude { get { return x * x + y * y + z * z; } }

		public Vector3 normalized
		{
			get
			{
				float tLength = magnitude;
				if (tLength < 1e-5f) { return zero; }
				return this * (1f / tLength);
			}
		}

		public static float Distance(Vector3 a, Vector3 b) { return (a - b).magnitude; }
		public static float Dot(Vector3 lhs, Vector3 rhs) { return lhs.x * rhs.x + lhs.y * rhs.y + lhs.z * rhs.z; }

		public static Vector3 Cross(Vector3 lhs, Vector3 rhs)
		{
			return new Vector3(lhs.y * rhs.z - lhs.z * rhs.y, lhs.z * rhs.x - lhs.x * rhs.z, lhs.x * rhs.y - lhs.y * rhs.x);
		}

		public static Vector3 Scale(Vector3 a, Vector3 b) { return new Vector3(a.x * b.x, a.y * b.y, a.z * b.z); }

		public static float Angle(Vector3 from, Vector3 to)
		{
			float tLengths = from.magnitude * to.magnitude;
			if (tLengths < 1e-10f) { return 0f; }
			return (float)(Math.Acos(Mathf.Clamp(Dot(from, to) / tLengths, -1f, 1f)) * Mathf.Rad2Deg);
		}

		public static Vector3 Lerp(Vector3 a, Vector3 b, float t)
		{
			t = Mathf.Clamp01(t);
			return a + (b - a) * t;
		}

		/// <summary>
		/// Turns the direction of a toward b and blends the lengths, as Unity does.
		/// </summary>
		public static Vector3 Slerp(Vector3 a, Vector3 b, float t)
		{
			t = Mathf.Clamp01(t);
			float tLengthA = a.magnitude;
			float tLengthB = b.magnitude;
			if (tLengthA < 1e-6f || tLengthB < 1e-6f) { return Lerp(a, b, t); }
			Vector3 tAxis = Cross(a, b);
			float tAngle = Angle(a, b);
			float tLength = tLengthA + (tLengthB - tLengthA) * t;
			if (tAxis.sqrMagnitude < 1e-10f)
			{
				if (Dot(a, b) > 0f) { return a.normalized * tLength; }
				tAxis = Cross(a, Math.Abs(a.x) < 0.9f * tLengthA ? right : up);
			}
			return (Quaternion.AngleAxis(tAngle * t, tAxis) * a.normalized) * tLength;
		}

		public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
		public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
		public static Vector3 operator -(Vector3 a) { return new Vector3(-a.x, -a.y, -a.z); }
		public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }
		public static Vector3 operator *(float d, Vector3 a) { return new Vector3(a.x * d, a.y * d, a.z * d); }
		public static Vector3 operator /(Vector3 a, float d) { return new Vector3(a.x / d, a.y / d, a.z / d); }
		public static bool operator ==(Vector3 lhs, Vector3 rhs) { return (lhs - rhs).sqrMagnitude < 1e-10f; }
		public static bool operator !=(Vector3 lhs, Vector3 rhs) { return !(lhs == rhs); }

		public override bool Equals(object other) { return other is Vector3 && this == (Vector3)other; }
		public override int GetHashCode() { return x.GetHashCode() ^ (y.GetHashCode() << 2) ^ (z.GetHashCode() >> 2); }
		public override string ToString() { return "(" + x.ToString("0.0") + ", " + y.ToString("0.0") + ", " + z.ToString("0.0") + ")"; }
	}

	public struct Vector4
	{
		public float x;
		public float y;
		public float z;
		public float w;

		public static Vector4 zero { get { return new Vector4(); } }
	}

	public struct Quaternion
	{
		public float x;
		public float y;
		public float z;
		public float w;

		public Quaternion(float aX, float aY, float aZ, float aW) { x = aX; y = aY; z = aZ; w = aW; }

		public static Quaternion identity { get { return new Quaternion(0f, 0f, 0f, 1f); } }

		public static Quaternion AngleAxis(float angle, Vector3 axis)
		{
			Vector3 tAxis = axis.normalized;
			if (tAxis.sqrMagnitude < 1e-10f) { return identity; }
			double tHalf = angle * Mathf.Deg2Rad * 0.5;
			float tSin = (float)Math.Sin(tHalf);
			return new Quaternion(tAxis.x * tSin, tAxis.y * tSin, tAxis.z * tSin, (float)Math.Cos(tHalf));
		}

		/// <summary>
		/// Unity's order: a turn of z about the z axis, then x about the x axis, then y about the y axis.
		/// </summary>
		public static Quaternion Euler(float x, float y, float z)
		{
			return AngleAxis(y, Vector3.up) * AngleAxis(x, Vector3.right) * AngleAxis(z, Vector3.forward);
		}

		public static Quaternion Euler(Vector3 euler) { return Euler(euler.x, euler.y, euler.z); }

		public Vector3 eulerAngles
		{
			get
			{
				float tSinX = 2f * (w * x - y * z);
				float tX, tY, tZ;
				if (Math.Abs(tSinX) > 0.99999f)
				{
					tX = 90f * Math.Sign(tSinX);
					tY = (float)(Math.Atan2(-2f * (x * z - w * y), 1f - 2f * (y * y + z * z)) * Mathf.Rad2Deg);
					tZ = 0f;
				}
				else
				{
					tX = (float)(Math.Asin(tSinX) * Mathf.Rad2Deg);
					tY = (float)(Math.Atan2(2f * (x * z + w * y), 1f - 2f * (x * x + y * y)) * Mathf.Rad2Deg);
					tZ = (float)(Math.Atan2(2f * (x * y + w * z), 1f - 2f * (x * x + z * z)) * Mathf.Rad2Deg);
				}
				return new Vector3(Mathf.Repeat(tX, 360f), Mathf.Repeat(tY, 360f), Mathf.Repeat(tZ, 360f));
			}
		}

		public static Quaternion Inverse(Quaternion rotation)
		{
			return new Quaternion(-rotation.x, -rotation.y, -rotation.z, rotation.w);
		}

		/// <summary>
		/// The rotation that faces forward with up as near to upwards as it can be. A zero forward
		/// gives the identity.
		/// </summary>
		public static Quaternion LookRotation(Vector3 forward, Vector3 upwards)
		{
			Vector3 tForward = forward.normalized;
			if (tForward.sqrMagnitude < 1e-10f) { return identity; }
			Vector3 tRight = Vector3.Cross(upwards, tForward).normalized;
			if (tRight.sqrMagnitude < 1e-10f)
			{
				tRight = Vector3.Cross(Math.Abs(tForward.y) < 0.9f ? Vector3.up : Vector3.right, tForward).normalized;
			}
			Vector3 tUp = Vector3.Cross(tForward, tRight);
			return FromBasis(tRight, tUp, tForward);
		}

		public static Quaternion LookRotation(Vector3 forward) { return LookRotation(forward, Vector3.up); }

		public static Quaternion FromToRotation(Vector3 fromDirection, Vector3 toDirection)
		{
			Vector3 tFrom = fromDirection.normalized;
			Vector3 tTo = toDirection.normalized;
			Vector3 tAxis = Vector3.Cross(tFrom, tTo);
			float tDot = Vector3.Dot(tFrom, tTo);
			if (tAxis.sqrMagnitude < 1e-10f)
			{
				if (tDot > 0f) { return identity; }
				tAxis = Vector3.Cross(tFrom, Math.Abs(tFrom.x) < 0.9f ? Vector3.right : Vector3.up);
				return AngleAxis(180f, tAxis);
			}
			return AngleAxis(Vector3.Angle(tFrom, tTo), tAxis);
		}

		static Quaternion FromBasis(Vector3 aRight, Vector3 aUp, Vector3 aForward)
		{
			float m00 = aRight.x, m01 = aUp.x, m02 = aForward.x;
			float m10 = aRight.y, m11 = aUp.y, m12 = aForward.y;
			float m20 = aRight.z, m21 = aUp.z, m22 = aForward.z;
			float tTrace = m00 + m11 + m22;
			Quaternion q;
			if (tTrace > 0f)
			{
				float s = (float)Math.Sqrt(tTrace + 1f) * 2f;
				q = new Quaternion((m21 - m12) / s, (m02 - m20) / s, (m10 - m01) / s, 0.25f * s);
			}
			else if (m00 > m11 && m00 > m22)
			{
				float s = (float)Math.Sqrt(1f + m00 - m11 - m22) * 2f;
				q = new Quaternion(0.25f * s, (m01 + m10) / s, (m02 + m20) / s, (m21 - m12) / s);
			}
			else if (m11 > m22)
			{
				float s = (float)Math.Sqrt(1f + m11 - m00 - m22) * 2f;
				q = new Quaternion((m01 + m10) / s, 0.25f * s, (m12 + m21) / s, (m02 - m20) / s);
			}
			else
			{
				float s = (float)Math.Sqrt(1f + m22 - m00 - m11) * 2f;
				q = new Quaternion((m02 + m20) / s, (m12 + m21) / s, 0.25f * s, (m10 - m01) / s);
			}
			return q.Normalized();
		}

		internal Quaternion Normalized()
		{
			float tLength = (float)Math.Sqrt(x * x + y * y + z * z + w * w);
			if (tLength < 1e-10f) { return identity; }
			return new Quaternion(x / tLength, y / tLength, z / tLength, w / tLength);
		}

		public static Quaternion Slerp(Quaternion from, Quaternion to, float t)
		{
			t = Mathf.Clamp01(t);
			float tDot = from.x * to.x + from.y * to.y + from.z * to.z + from.w * to.w;
			if (tDot < 0f)
			{
				to = new Quaternion(-to.x, -to.y, -to.z, -to.w);
				tDot = -tDot;
			}
			float tA, tB;
			if (tDot > 0.9995f)
			{
				tA = 1f - t;
				tB = t;
			}
			else
			{
				double tTheta = Math.Acos(tDot);
				double tSin = Math.Sin(tTheta);
				tA = (float)(Math.Sin((1 - t) * tTheta) / tSin);
				tB = (float)(Math.Sin(t * tTheta) / tSin);
			}
			return new Quaternion(from.x * tA + to.x * tB, from.y * tA + to.y * tB, from.z * tA + to.z * tB, from.w * tA + to.w * tB).Normalized();
		}

		public static Quaternion operator *(Quaternion lhs, Quaternion rhs)
		{
			return new Quaternion(
				lhs.w * rhs.x + lhs.x * rhs.w + lhs.y * rhs.z - lhs.z * rhs.y,
				lhs.w * rhs.y + lhs.y * rhs.w + lhs.z * rhs.x - lhs.x * rhs.z,
				lhs.w * rhs.z + lhs.z * rhs.w + lhs.x * rhs.y - lhs.y * rhs.x,
				lhs.w * rhs.w - lhs.x * rhs.x - lhs.y * rhs.y - lhs.z * rhs.z);
		}

		public static Vector3 operator *(Quaternion rotation, Vector3 point)
		{
			Vector3 tAxis = new Vector3(rotation.x, rotation.y, rotation.z);
			Vector3 tT = Vector3.Cross(tAxis, point) * 2f;
			return point + tT * rotation.w + Vector3.Cross(tAxis, tT);
		}

		/// <summary>
		/// Unity prints the four components, as (0.0, 0.0, 0.0, 1.0) for the identity. This stub
		/// prints the Euler angles instead, so the identity shows as (0.0, 0.0, 0.0).
		/// </summary>
		public override string ToString() { return eulerAngles.ToString(); }
	}

	public struct Color
	{
		public float r;
		public float g;
		public float b;
		public float a;

		public Color(float aR, float aG, float aB, float aA) { r = aR; g = aG; b = aB; a = aA; }

		public static Color white { get { return new Color(1f, 1f, 1f, 1f); } }
		public static Color black { get { return new Color(0f, 0f, 0f, 1f); } }
		public static Color green { get { return new Color(0f, 1f, 0f, 1f); } }
		public static Color red { get { return new Color(1f, 0f, 0f, 1f); } }
		public static Color blue { get { return new Color(0f, 0f, 1f, 1f); } }

		public override string ToString() { return "RGBA(" + r.ToString("0.00") + ", " + g.ToString("0.00") + ", " + b.ToString("0.00") + ", " + a.ToString("0.00") + ")"; }
	}

	public struct Color32
	{
		public byte r;
		public byte g;
		public byte b;
		public byte a;

		public Color32(byte aR, byte aG, byte aB, byte aA) { r = aR; g = aG; b = aB; a = aA; }

		public static implicit operator Color(Color32 c) { return new Color(c.r / 255f, c.g / 255f, c.b / 255f, c.a / 255f); }
	}

	public struct Rect
	{
		public float x;
		public float y;
		public float width;
		public float height;

		public Rect(float left, float top, float aWidth, float aHeight) { x = left; y = top; width = aWidth; height = aHeight; }
	}

	public struct Ray
	{
		Vector3 pOrigin;
		Vector3 pDirection;

		public Ray(Vector3 origin, Vector3 direction) { pOrigin = origin; pDirection = direction.normalized; }

		public Vector3 origin { get { return pOrigin; } set { pOrigin = value; } }
		public Vector3 direction { get { return pDirection; } set { pDirection = value.normalized; } }
	}

	public struct Bounds
	{
		public Vector3 center;
		public Vector3 size;

		public Bounds(Vector3 aCenter, Vector3 aSize) { center = aCenter; size = aSize; }
	}

	public static class Mathf
	{
		public const float PI = 3.1415927f;
		public const float Deg2Rad = PI / 180f;
		public const float Rad2Deg = 180f / PI;

		public static bool Approximately(float a, float b) { return Math.Abs(b - a) < Math.Max(1e-6f * Math.Max(Math.Abs(a), Math.Abs(b)), 1.1e-44f * 8f); }
		public static float Abs(float f) { return Math.Abs(f); }
		public static float Lerp(float from, float to, float t) { return from + (to - from) * Clamp01(t); }
		public static float Clamp(float value, float min, float max) { return value < min ? min : (value > max ? max : value); }
		public static float Clamp01(float value) { return Clamp(value, 0f, 1f); }
		public static float Min(float a, float b) { return a < b ? a : b; }
		public static float Max(float a, float b) { return a > b ? a : b; }
		public static float Sin(float f) { return (float)Math.Sin(f); }
		public static float Cos(float f) { return (float)Math.Cos(f); }
		public static float Sqrt(float f) { return (float)Math.Sqrt(f); }

		public static float Min(params float[] values)
		{
			if (values.Length == 0) { return 0f; }
			float tMin = values[0];
			foreach (float tValue in values) { tMin = Min(tMin, tValue); }
			return tMin;
		}

		public static float Repeat(float t, float length)
		{
			float tResult = t - (float)Math.Floor(t / length) * length;
			return tResult >= length ? 0f : tResult;
		}
	}

	public static class Random
	{
		/// <summary>
		/// The numbers come from System.Random, so a given seed yields a different sequence than in
		/// Unity. Also, seed has only a setter here, while Unity 4 lets it be read as well.
		/// </summary>
		static System.Random pRandom = new System.Random();

		/// <summary>
		/// Restarts the sequence, so a run can be repeated.
		/// </summary>
		public static int seed { set { pRandom = new System.Random(value); } }

		/// <summary>
		/// The upper bound is excluded; an empty range gives min.
		/// </summary>
		public static int Range(int min, int max)
		{
			if (max <= min) { return min; }
			return pRandom.Next(min, max);
		}

		/// <summary>
		/// Unity includes max in a float range, but NextDouble stays below 1, so this never returns
		/// max.
		/// </summary>
		public static float Range(float min, float max) { return min + (float)pRandom.NextDouble() * (max - min); }
	}
}
