// Stand-in for the Unity engine's math types (plain .NET, computes for real).
using System;
using System.Globalization;

namespace UnityEngine {
	// Numbers in ToString as Unity's runtime (Mono) writes them: the float taken to 7 significant
	// digits, halves rounded away from zero, no sign on a value that rounds to zero, invariant culture.
	internal static class NumberText {
		/// <summary>
		/// Gives Unity's vector, quaternion, colour, rectangle and math types as plain .NET structs
		/// and statics that really compute, with every ToString going through Format. Format
		/// converts the float to decimal, so it prints from at most 7 significant digits rather
		/// than its full binary value; NaN, infinities and values at or beyond the cutoff are
		/// formatted as floats directly.
		/// </summary>
		internal static string Format(float value, string format) {
			if (float.IsNaN(value) || float.IsInfinity(value) || Math.Abs(value) >= 7.9E+27f)
				return value.ToString(format, CultureInfo.InvariantCulture);
			return ((decimal)value).ToString(format, CultureInfo.InvariantCulture);
		}
	}

	[Serializable]
	public struct Vector2 {
		public float x;
		public float y;

		public Vector2(float x, float y) {
			this.x = x;
			this.y = y;
		}

		public static Vector2 zero { get { return new Vector2(0f, 0f); } }
		public static Vector2 one { get { return new Vector2(1f, 1f); } }

		public static Vector2 Lerp(Vector2 a, Vector2 b, float t) {
			t = Mathf.Clamp01(t);
			return new Vector2(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t);
		}

		public static Vector2 Scale(Vector2 a, Vector2 b) {
			return new Vector2(a.x * b.x, a.y * b.y);
		}

		public static float Distance(Vector2 a, Vector2 b) {
			float dx = a.x - b.x;
			float dy = a.y - b.y;
			return (float)Math.Sqrt(dx * dx + dy * dy);
		}

		public static Vector2 operator +(Vector2 a, Vector2 b) {
			return new Vector2(a.x + b.x, a.y + b.y);
		}

		public static Vector2 operator -(Vector2 a, Vector2 b) {
			return new Vector2(a.x - b.x, a.y - b.y);
		}

		public static Vector2 operator *(Vector2 a, float d) {
			return new Vector2(a.x * d, a.y * d);
		}

		public static Vector2 operator *(float d, Vector2 a) {
			return new Vector2(a.x * d, a.y * d);
		}

		public static Vector2 operator /(Vector2 a, float d) {
			return new Vector2(a.x / d, a.y / d);
		}

		// Unity compares vectors approximately: equal when closer than 1e-5.
		public static bool operator ==(Vector2 lhs, Vector2 rhs) {
			float dx = lhs.x - rhs.x;
			float dy = lhs.y - rhs.y;
			return dx * dx + dy * dy < 9.99999944E-11f;
		}

		public static bool operator !=(Vector2 lhs, Vector2 rhs) {
			return !(lhs == rhs);
		}

		public static implicit operator Vector2(Vector3 v) {
			return new Vector2(v.x, v.y);
		}

		public static implicit operator Vector3(Vector2 v) {
			return new Vector3(v.x, v.y, 0f);
		}

		// Equals is exact, as in Unity; a Vector3 argument converts to Vector2 first.
		public bool Equals(Vector2 other) {
			return x.Equals(other.x) && y.Equals(other.y);
		}

		public override bool Equals(object other) {
			return other is Vector2 && Equals((Vector2)other);
		}

		public override int GetHashCode() {
			return x.GetHashCode() ^ (y.GetHashCode() << 2);
		}

		public override string ToString() {
			return "(" + NumberText.Format(x, "F1") + ", " + NumberText.Format(y, "F1") + ")";
		}
	}

	[Serializable]
	public struct Vector3 {
		public float x;
		public float y;
		public float z;

		public Vector3(float x, float y, float z) {
			this.x = x;
			this.y = y;
			this.z = z;
		}

		public Vector3(float x, float y) {
			this.x = x;
			this.y = y;
			this.z = 0f;
		}

		public static Vector3 zero { get { return new Vector3(0f, 0f, 0f); } }
		public static Vector3 one { get { return new Vector3(1f, 1f, 1f); } }
		public static Vector3 forward { get { return new Vector3(0f, 0f, 1f); } }
		public static Vector3 back { get { return new Vector3(0f, 0f, -1f); } }
		public static Vector3 up { get { return new Vector3(0f, 1f, 0f); } }
		public static Vector3 right { get { return new Vector3(1f, 0f, 0f); } }

		public static Vector3 Lerp(Vector3 a, Vector3 b, float t) {
			t = Mathf.Clamp01(t);
			return new Vector3(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t, a.z + (b.z - a.z) * t);
		}

		public static float Distance(Vector3 a, Vector3 b) {
			float dx = a.x - b.x;
			float dy = a.y - b.y;
			float dz = a.z - b.z;
			return (float)Math.Sqrt(dx * dx + dy * dy + dz * dz);
		}

		public static Vector3 Scale(Vector3 a, Vector3 b) {
			return new Vector3(a.x * b.x, a.y * b.y, a.z * b.z);
		}

		public float magnitude { get { return (float)Math.Sqrt(x * x + y * y + z * z); } }

		// A vector shorter than 1e-5 normalizes to zero, as in Unity.
		public static Vector3 Normalize(Vector3 value) {
			float mag = value.magnitude;
			if (mag > 1E-05f)
				return value / mag;
			return zero;
		}

		public void Normalize() {
			this = Normalize(this);
		}

		public Vector3 normalized { get { return Normalize(this); } }

		public static Vector3 Min(Vector3 lhs, Vector3 rhs) {
			return new Vector3(Mathf.Min(lhs.x, rhs.x), Mathf.Min(lhs.y, rhs.y), Mathf.Min(lhs.z, rhs.z));
		}

		public static Vector3 Max(Vector3 lhs, Vector3 rhs) {
			return new Vector3(Mathf.Max(lhs.x, rhs.x), Mathf.Max(lhs.y, rhs.y), Mathf.Max(lhs.z, rhs.z));
		}

		public static Vector3 operator +(Vector3 a, Vector3 b) {
			return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
		}

		public static Vector3 operator -(Vector3 a, Vector3 b) {
			return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
		}

		public static Vector3 operator *(Vector3 a, float d) {
			return new Vector3(a.x * d, a.y * d, a.z * d);
		}

		public static Vector3 operator *(float d, Vector3 a) {
			return new Vector3(a.x * d, a.y * d, a.z * d);
		}

		public static Vector3 operator /(Vector3 a, float d) {
			return new Vector3(a.x / d, a.y / d, a.z / d);
		}

		// Unity compares vectors approximately: equal when closer than 1e-5.
		public static bool operator ==(Vector3 lhs, Vector3 rhs) {
			float dx = lhs.x - rhs.x;
			float dy = lhs.y - rhs.y;
			float dz = lhs.z - rhs.z;
			return dx * dx + dy * dy + dz * dz < 9.99999944E-11f;
		}

		public static bool operator !=(Vector3 lhs, Vector3 rhs) {
			return !(lhs == rhs);
		}

		// Equals is exact, as in Unity.
		public override bool Equals(object other) {
			if (!(other is Vector3))
				return false;
			Vector3 v = (Vector3)other;
			return x.Equals(v.x) && y.Equals(v.y) && z.Equals(v.z);
		}

		public override int GetHashCode() {
			return x.GetHashCode() ^ (y.GetHashCode() << 2) ^ (z.GetHashCode() >> 2);
		}

		public override string ToString() {
			return "(" + NumberText.Format(x, "F1") + ", " + NumberText.Format(y, "F1") + ", " + NumberText.Format(z, "F1") + ")";
		}
	}

	[Serializable]
	public struct Vector4 {
		public float x;
		public float y;
		public float z;
		public float w;

		public Vector4(float x, float y, float z, float w) {
			this.x = x;
			this.y = y;
			this.z = z;
			this.w = w;
		}

		public static implicit operator Vector4(Vector3 v) {
			return new Vector4(v.x, v.y, v.z, 0f);
		}

		public override string ToString() {
			return "(" + NumberText.Format(x, "F1") + ", " + NumberText.Format(y, "F1") + ", " + NumberText.Format(z, "F1") + ", " + NumberText.Format(w, "F1") + ")";
		}
	}

	/// <summary>
	/// Quaternion here defines no == or != and no ToString override, so == does not compile and
	/// ToString gives the type name; Unity compares quaternions approximately through their dot
	/// product and prints them as (x, y, z, w).
	/// </summary>
	[Serializable]
	public struct Quaternion {
		public float x;
		public float y;
		public float z;
		public float w;

		public Quaternion(float x, float y, float z, float w) {
			this.x = x;
			this.y = y;
			this.z = z;
			this.w = w;
		}

		public static Quaternion identity { get { return new Quaternion(0f, 0f, 0f, 1f); } }

		// Degrees; rotates about Z, then X, then Y (Unity's order).
		public static Quaternion Euler(float x, float y, float z) {
			float hx = x * Mathf.Deg2Rad * 0.5f;
			float hy = y * Mathf.Deg2Rad * 0.5f;
			float hz = z * Mathf.Deg2Rad * 0.5f;
			Quaternion qx = new Quaternion((float)Math.Sin(hx), 0f, 0f, (float)Math.Cos(hx));
			Quaternion qy = new Quaternion(0f, (float)Math.Sin(hy), 0f, (float)Math.Cos(hy));
			Quaternion qz = new Quaternion(0f, 0f, (float)Math.Sin(hz), (float)Math.Cos(hz));
			return qy * qx * qz;
		}

		public static Quaternion Euler(Vector3 euler) {
			return Euler(euler.x, euler.y, euler.z);
		}

		// Degrees in 0..360 (a value within 0.0057 degrees below 0 stays negative, as in Unity),
		// read back in the same Z, X, Y order with x in -90..90 (so 270..360 or 0..90); at x = 90
		// or 270, where only y - z or y + z is fixed, z is 0.
		public Vector3 eulerAngles {
			get {
				// With half angles, w + x and y - z carry cos(x/2) + sin(x/2) times the cosine and sine
				// of (y - z) / 2; w - x and y + z carry cos(x/2) - sin(x/2) with (y + z) / 2.
				double wpx = (double)w + x;
				double ymz = (double)y - z;
				double wmx = (double)w - x;
				double ypz = (double)y + z;
				double a = Math.Sqrt(wpx * wpx + ymz * ymz);
				double b = Math.Sqrt(wmx * wmx + ypz * ypz);
				double ex = Math.PI * 0.5 - 2.0 * Math.Atan2(b, a);
				double difference = 2.0 * Math.Atan2(ymz, wpx);
				double sum = 2.0 * Math.Atan2(ypz, wmx);
				double ey, ez;
				if (b <= 1E-06 * a) {
					ey = difference;
					ez = 0.0;
				} else if (a <= 1E-06 * b) {
					ey = sum;
					ez = 0.0;
				} else {
					ey = (sum + difference) * 0.5;
					ez = (sum - difference) * 0.5;
				}
				return new Vector3(MakePositive((float)(ex * (180.0 / Math.PI))), MakePositive((float)(ey * (180.0 / Math.PI))), MakePositive((float)(ez * (180.0 / Math.PI))));
			}
		}

		private static float MakePositive(float angle) {
			const float negativeFlip = -0.0001f * Mathf.Rad2Deg;
			if (angle < negativeFlip)
				return angle + 360f;
			if (angle > 360f + negativeFlip)
				return angle - 360f;
			return angle;
		}

		// The conjugate, as Unity returns it (rotations are unit quaternions).
		public static Quaternion Inverse(Quaternion rotation) {
			return new Quaternion(-rotation.x, -rotation.y, -rotation.z, rotation.w);
		}

		public static Quaternion operator *(Quaternion lhs, Quaternion rhs) {
			return new Quaternion(
				lhs.w * rhs.x + lhs.x * rhs.w + lhs.y * rhs.z - lhs.z * rhs.y,
				lhs.w * rhs.y + lhs.y * rhs.w + lhs.z * rhs.x - lhs.x * rhs.z,
				lhs.w * rhs.z + lhs.z * rhs.w + lhs.x * rhs.y - lhs.y * rhs.x,
				lhs.w * rhs.w - lhs.x * rhs.x - lhs.y * rhs.y - lhs.z * rhs.z);
		}

		public static Vector3 operator *(Quaternion rotation, Vector3 point) {
			float x2 = rotation.x * 2f;
			float y2 = rotation.y * 2f;
			float z2 = rotation.z * 2f;
			float xx = rotation.x * x2;
			float yy = rotation.y * y2;
			float zz = rotation.z * z2;
			float xy = rotation.x * y2;
			float xz = rotation.x * z2;
			float yz = rotation.y * z2;
			float wx = rotation.w * x2;
			float wy = rotation.w * y2;
			float wz = rotation.w * z2;
			return new Vector3(
				(1f - (yy + zz)) * point.x + (xy - wz) * point.y + (xz + wy) * point.z,
				(xy + wz) * point.x + (1f - (xx + zz)) * point.y + (yz - wx) * point.z,
				(xz - wy) * point.x + (yz + wx) * point.y + (1f - (xx + yy)) * point.z);
		}
	}

	[Serializable]
	public struct Color {
		public float r;
		public float g;
		public float b;
		public float a;

		public Color(float r, float g, float b, float a) {
			this.r = r;
			this.g = g;
			this.b = b;
			this.a = a;
		}

		public Color(float r, float g, float b) {
			this.r = r;
			this.g = g;
			this.b = b;
			this.a = 1f;
		}

		public static Color white { get { return new Color(1f, 1f, 1f, 1f); } }
		public static Color black { get { return new Color(0f, 0f, 0f, 1f); } }
		public static Color red { get { return new Color(1f, 0f, 0f, 1f); } }
		public static Color green { get { return new Color(0f, 1f, 0f, 1f); } }
		public static Color yellow { get { return new Color(1f, 0.921568632f, 0.0156862754f, 1f); } }
		public static Color gray { get { return new Color(0.5f, 0.5f, 0.5f, 1f); } }
		public static Color clear { get { return new Color(0f, 0f, 0f, 0f); } }

		public static Color Lerp(Color a, Color b, float t) {
			t = Mathf.Clamp01(t);
			return new Color(a.r + (b.r - a.r) * t, a.g + (b.g - a.g) * t, a.b + (b.b - a.b) * t, a.a + (b.a - a.a) * t);
		}

		public static Color operator +(Color a, Color b) {
			return new Color(a.r + b.r, a.g + b.g, a.b + b.b, a.a + b.a);
		}

		public static Color operator -(Color a, Color b) {
			return new Color(a.r - b.r, a.g - b.g, a.b - b.b, a.a - b.a);
		}

		// Unity compares colours approximately, as four-component vectors closer than 1e-5.
		public static bool operator ==(Color lhs, Color rhs) {
			float dr = lhs.r - rhs.r;
			float dg = lhs.g - rhs.g;
			float db = lhs.b - rhs.b;
			float da = lhs.a - rhs.a;
			return dr * dr + dg * dg + db * db + da * da < 9.99999944E-11f;
		}

		public static bool operator !=(Color lhs, Color rhs) {
			return !(lhs == rhs);
		}

		public override bool Equals(object other) {
			if (!(other is Color))
				return false;
			Color c = (Color)other;
			return r.Equals(c.r) && g.Equals(c.g) && b.Equals(c.b) && a.Equals(c.a);
		}

		public override int GetHashCode() {
			return r.GetHashCode() ^ (g.GetHashCode() << 2) ^ (b.GetHashCode() >> 2) ^ (a.GetHashCode() >> 1);
		}

		public override string ToString() {
			return "RGBA(" + NumberText.Format(r, "F3") + ", " + NumberText.Format(g, "F3") + ", " + NumberText.Format(b, "F3") + ", " + NumberText.Format(a, "F3") + ")";
		}
	}

	[Serializable]
	public struct Color32 {
		public byte r;
		public byte g;
		public byte b;
		public byte a;

		public Color32(byte r, byte g, byte b, byte a) {
			this.r = r;
			this.g = g;
			this.b = b;
			this.a = a;
		}

		// Each channel is clamped to 0..1 and rounded to the nearest of 0..255 (halves to even).
		public static implicit operator Color32(Color c) {
			return new Color32(ToByte(c.r), ToByte(c.g), ToByte(c.b), ToByte(c.a));
		}

		public static implicit operator Color(Color32 c) {
			return new Color(c.r / 255f, c.g / 255f, c.b / 255f, c.a / 255f);
		}

		private static byte ToByte(float channel) {
			return (byte)Math.Round(Mathf.Clamp01(channel) * 255f);
		}
	}

	[Serializable]
	public struct Rect {
		private float m_XMin;
		private float m_YMin;
		private float m_Width;
		private float m_Height;

		public Rect(float x, float y, float width, float height) {
			m_XMin = x;
			m_YMin = y;
			m_Width = width;
			m_Height = height;
		}

		public Rect(Rect source) {
			m_XMin = source.m_XMin;
			m_YMin = source.m_YMin;
			m_Width = source.m_Width;
			m_Height = source.m_Height;
		}

		public float x { get { return m_XMin; } set { m_XMin = value; } }
		public float y { get { return m_YMin; } set { m_YMin = value; } }
		public float width { get { return m_Width; } set { m_Width = value; } }
		public float height { get { return m_Height; } set { m_Height = value; } }

		/// <summary>
		/// These edges can only be read here, while Unity's Rect also lets xMin, yMin, xMax and
		/// yMax be set, moving that edge and keeping the opposite one fixed.
		/// </summary>
		public float xMin { get { return m_XMin; } }
		public float yMin { get { return m_YMin; } }
		public float xMax { get { return m_XMin + m_Width; } }
		public float yMax { get { return m_YMin + m_Height; } }

		public Vector2 center { get { return new Vector2(m_XMin + m_Width / 2f, m_YMin + m_Height / 2f); } }
		public Vector2 size { get { return new Vector2(m_Width, m_Height); } }
		public Vector2 min { get { return new Vector2(m_XMin, m_YMin); } }
		public Vector2 max { get { return new Vector2(m_XMin + m_Width, m_YMin + m_Height); } }

		// The minimum edges are inside, the maximum edges are not.
		public bool Contains(Vector2 point) {
			return point.x >= m_XMin && point.x < m_XMin + m_Width && point.y >= m_YMin && point.y < m_YMin + m_Height;
		}

		public bool Contains(Vector3 point) {
			return point.x >= m_XMin && point.x < m_XMin + m_Width && point.y >= m_YMin && point.y < m_YMin + m_Height;
		}
	}

	/// <summary>
	/// Bounds here cannot change after construction and has no Contains, Encapsulate or Expand, all
	/// of which Unity's Bounds provides, along with setters for center, size, extents, min and max.
	/// </summary>
	[Serializable]
	public struct Bounds {
		private Vector3 m_Center;
		private Vector3 m_Extents;

		public Bounds(Vector3 center, Vector3 size) {
			m_Center = center;
			m_Extents = size * 0.5f;
		}

		public Vector3 center { get { return m_Center; } }
		public Vector3 size { get { return m_Extents * 2f; } }
		public Vector3 min { get { return m_Center - m_Extents; } }
		public Vector3 max { get { return m_Center + m_Extents; } }
	}

	[Serializable]
	public struct Matrix4x4 {
		public float m00;
		public float m10;
		public float m20;
		public float m30;
		public float m01;
		public float m11;
		public float m21;
		public float m31;
		public float m02;
		public float m12;
		public float m22;
		public float m32;
		public float m03;
		public float m13;
		public float m23;
		public float m33;
	}

	public struct Ray {
		private Vector3 m_Origin;
		private Vector3 m_Direction;

		// The direction is normalized, as in Unity.
		public Ray(Vector3 origin, Vector3 direction) {
			m_Origin = origin;
			m_Direction = direction.normalized;
		}

		public Vector3 origin { get { return m_Origin; } }
		public Vector3 direction { get { return m_Direction; } }
	}

	public static class Mathf {
		public const float PI = 3.14159274f;
		public const float Deg2Rad = 0.0174532924f;
		public const float Rad2Deg = 57.29578f;

		public static float Sin(float f) {
			return (float)Math.Sin(f);
		}

		public static float Cos(float f) {
			return (float)Math.Cos(f);
		}

		public static float Tan(float f) {
			return (float)Math.Tan(f);
		}

		public static float Acos(float f) {
			return (float)Math.Acos(f);
		}

		public static float Atan(float f) {
			return (float)Math.Atan(f);
		}

		public static float Asin(float f) {
			return (float)Math.Asin(f);
		}

		public static float Atan2(float y, float x) {
			return (float)Math.Atan2(y, x);
		}

		public static float Sqrt(float f) {
			return (float)Math.Sqrt(f);
		}

		public static float Pow(float f, float p) {
			return (float)Math.Pow(f, p);
		}

		public static float Abs(float f) {
			return Math.Abs(f);
		}

		public static float Min(float a, float b) {
			return a < b ? a : b;
		}

		public static float Max(float a, float b) {
			return a > b ? a : b;
		}

		public static int Max(int a, int b) {
			return a > b ? a : b;
		}

		// An empty list gives 0, as in Unity.
		public static float Max(params float[] values) {
			if (values.Length == 0)
				return 0f;
			float m = values[0];
			for (int i = 1; i < values.Length; i++) {
				if (values[i] > m)
					m = values[i];
			}
			return m;
		}

		public static float Floor(float f) {
			return (float)Math.Floor(f);
		}

		public static float Ceil(float f) {
			return (float)Math.Ceiling(f);
		}

		public static int FloorToInt(float f) {
			return (int)Math.Floor(f);
		}

		// Halves round to the even number, as in Unity.
		public static int RoundToInt(float f) {
			return (int)Math.Round(f);
		}

		public static float Clamp(float value, float min, float max) {
			if (value < min)
				value = min;
			else if (value > max)
				value = max;
			return value;
		}

		public static int Clamp(int value, int min, int max) {
			if (value < min)
				value = min;
			else if (value > max)
				value = max;
			return value;
		}

		public static float Clamp01(float value) {
			if (value < 0f)
				return 0f;
			if (value > 1f)
				return 1f;
			return value;
		}

		// t is clamped to 0..1.
		public static float Lerp(float a, float b, float t) {
			return a + (b - a) * Clamp01(t);
		}

		public static float MoveTowards(float current, float target, float maxDelta) {
			if (Math.Abs(target - current) <= maxDelta)
				return target;
			return current + (target - current >= 0f ? 1f : -1f) * maxDelta;
		}

		public static bool Approximately(float a, float b) {
			return Math.Abs(b - a) < Math.Max(1E-06f * Math.Max(Math.Abs(a), Math.Abs(b)), float.Epsilon * 8f);
		}
	}

	/// <summary>
	/// Draws from the shared System.Random, so nothing here can seed or restore a sequence, unlike
	/// Unity's Random, whose InitState and state make a run repeatable.
	/// </summary>
	public static class Random {
		// max is excluded; when min > max the result lies in (max, min], as in Unity.
		public static int Range(int min, int max) {
			if (min < max)
				return (int)(min + System.Random.Shared.NextInt64((long)max - min));
			if (min > max)
				return (int)(min - System.Random.Shared.NextInt64((long)min - max));
			return min;
		}

		// Both ends are included.
		public static float Range(float min, float max) {
			float t = System.Random.Shared.Next((1 << 24) + 1) / (float)(1 << 24);
			return min + (max - min) * t;
		}
	}
}
