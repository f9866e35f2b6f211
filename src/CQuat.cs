/*
 * A rotation stored as four float components x, y, z, w, with the quaternion operations built on
 * it: construction from an angle and axis or from Euler angles, the Hamilton product, scaling,
 * adding, normalizing, blending, and conversion to a Unity Quaternion or a 4x4 matrix. Slerp and
 * Lerp are built from Dot and the scale and add operators. SetAxis, FromEuler, Normalize, Reset
 * and AimZAxis overwrite the instance in place, while the operators return new instances.
 */
using UnityEngine;
using System;

public class CQuat
{
    /// <summary>
    /// Multiplying degrees by this gives half the angle in radians, the value SetAxis needs for its
    /// sine and cosine; 180 degrees gives about 1.5708.
    /// </summary>
    public const float TO_HALF_RAD = 0.0087266462599716478845519367731625f;

	public float x;
	public float y;
	public float z;
	public float w;

    public double m_Re;
    public double m_Im;

	public const float MINVAL = 5e-3f;

	public CQuat(CQuat q)
	{
		x = q.x;
		y = q.y;
		z = q.z;
		w = q.w;
	}
	
	public CQuat(Quaternion q)
	{
		x = q.x;
		y = q.y;
		z = q.z;
		w = q.w;	
	}
	
	public CQuat(float x, float y, float z, float w)
	{
		this.x = x;
		this.y = y;
		this.z = z;
		this.w = w;
	}
	
	public CQuat(float angle, Vector3 axis)
	{
		SetAxis(angle, axis.x, axis.y, axis.z); 
	}

	public static CQuat identity
	{
		get { return new CQuat(0f, 0f, 0f, 1f); }
	}

	public void Reset()
	{
		x = 0;
		y = 0;
		z = 0;
		w = 1f;		
	}
	
	/// <summary>
	/// Builds (axis * sin(a/2), cos(a/2)). The axis is not normalized here, so it must be unit
	/// length for a unit result; 90 degrees about (0,1,0) gives roughly (0, 0.7071, 0, 0.7071).
	/// </summary>
	public void SetAxis(float degrees, float x, float y, float z)
	{
        float halfRad = degrees *  TO_HALF_RAD;
		float sinAngle2 = Mathf.Sin(halfRad);

		w = Mathf.Cos(halfRad);		
		this.x = x * sinAngle2;
		this.y = y * sinAngle2;
		this.z = z * sinAngle2;
	}
	
	public CQuat Invert()
	{
		return new CQuat(-x, -y, -z, w);
	}
	
	public Quaternion ToQuaternion()
	{
		return new Quaternion(x, y, z, w);
	}
	
 	public override bool Equals(object ob)
	{
		if(ob is CQuat)
		{
			CQuat t = (CQuat)ob;

			return (x == t.x && y == t.y && z == t.z && w == t.w);
		}

		return false;
	}
	
	public override int GetHashCode()
	{
		return m_Re.GetHashCode() ^ m_Im.GetHashCode();
	}

	public bool IsIdentity()
	{
		return (x == 0 && y == 0 && z == 0 && w == 1f);
	}

	public float Dot(CQuat a)
	{
		return x * a.x + y * a.y + z * a.z + w * a.w;	
	}
	
	/// <summary>
	/// The current value is kept as the left factor, so the result is this * (rx * (ry * rz)) with
	/// each angle negated; call Reset first to get a pure Euler rotation.
	/// </summary>
	public void FromEuler(float x, float y, float z)
	{
		CQuat rx, ry, rz;

		rx = new CQuat(-x, Vector3.right);
		ry = new CQuat(-y, Vector3.up);
		rz = new CQuat(-z, Vector3.forward);

		rz = ry * rz;

		CQuat final = this * (rx * rz);

		this.x = final.x;
		this.y = final.y;
		this.z = final.z;
		this.w = final.w;
	}
	
	/// <summary>
	/// Returns -1 and leaves the value unchanged for zero length, 0 when the squared length is
	/// exactly 1, and 1 after rescaling; for example (0,0,0,2) has sq 4 and becomes (0,0,0,1).
	/// </summary>
	public int Normalize()
	{
		float sq = x * x + y * y + z * z + w * w;
		
		if(sq == 0)
		{
			return -1;
		}
		
		if(sq != 1)
		{
			float t = (1f / Mathf.Sqrt (sq));
			
			x = x * t;
			y = y * t;
			z = z * t;
			w = w * t;	
			
			return 1;
		}

		return 0;
	}
	
	public static CQuat Slerp(CQuat from, CQuat to, float t, bool reduceTo360)
	{
		float omega, cosom, sinom, scale0, scale1;
		bool flip = false;
		
		cosom = from.Dot(to);
		if(reduceTo360 && cosom < 0)
		{
			cosom = -cosom;
			flip = true;
		}
		// calc angle from cosine
		omega = Mathf.Acos(Mathf.Clamp(cosom, -1f, 1f));
		sinom = Mathf.Sin(omega);
		// Nearly parallel inputs make sinom tiny, so plain weights 1-t and t replace the sine
		// ratio; identical inputs give cosom 1, omega 0 and this branch.
		if(sinom > MINVAL)
		{
			// standard case
			scale0 = Mathf.Sin((1 - t) * omega) / sinom;
			scale1 = Mathf.Sin(t * omega) / sinom;
		}else{
			scale0 = 1 - t;
			scale1 = t;
		}
		if(flip)scale1 = -scale1;

		return (from * scale0) + (to * scale1);
	}
	
	public static CQuat Lerp (CQuat from, CQuat to, float t, bool reduceTo360)
	{
		CQuat ret;

		float t1 = 1 - t;

		if(reduceTo360 && from.Dot(to) < 0)
		{
			ret = from * t1 + to * -t;
		}else{
			ret = from * t1 + to * t;
		}
		
		ret.Normalize ();
		return ret;
	}

	public Matrix4x4 ToMatrix4x4()
	{
		Matrix4x4 m;
		m = new Matrix4x4();
		
		float xx = 2 * x;
		float yy = 2 * y;
		float zz = 2 * z;
		float xy = xx * y;
		float xz = xx * z;
		float yy2 = yy * y;
		float yw = yy * w;
		float zw = zz * w;
		float zz2 = zz * z;
		
		m.m00 = 1 - (yy2 + zz2);
		m.m01 = xy - zw;
		m.m02 = xz + yw;
		m.m03 = 0f;
		
		float xx2 = xx * x;
		float xw = xx * w;
		float yz = yy * z;
		
		m.m10 = xy + zw;
		m.m11 = 1 - (xx2 + zz2);
		m.m12 = yz - xw;
		m.m13 = 0;
		
		m.m20 = xz - yw;
		m.m21 = yz + xw;
		m.m22 = 1 - (xx2 + yy2);
		m.m23 = 0;
		
		m.m30 = 0;
		m.m31 = 0;
		m.m32 = 0;
		m.m33 = 1;
		
		return m;
	}
	
	/// <summary>
	/// Uses the half-way form on the normalized direction v = p2 - p1: vector part (v.y, -v.x, 0)
	/// and w = 1 + v.z, then normalizes. If p1 equals p2, Vector3.Normalize yields zero and the
	/// result is the identity. If v points exactly along -Z, all four parts are zero and the fixed
	/// value (0,1,0,0) is used.
	/// </summary>
	public void AimZAxis(Vector3 p1, Vector3 p2)
	{
		Vector3 v = p2 - p1;
		v.Normalize();
		
		x = v.y;
		y = -v.x;
		z = 0;
		w = 1 + v.z;

		
		if(x == 0 && y == 0 && z == 0 && w == 0)
		{
			CQuat res = identity * new CQuat(0, 1, 0, 0);
			x = res.x;
			y = res.y;
			z = res.z;
			w = res.w;
		}else{
			Normalize();
		}
	}
	
	public static CQuat operator * (CQuat a, CQuat b)
	{
		return new CQuat(a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y, a.w * b.y + a.y * b.w + a.z * b.x - a.x * b.z, a.w * b.z + a.z * b.w + a.x * b.y - a.y * b.x, a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);
	}
	
	public static bool operator == (CQuat a, CQuat b)
	{
		return a.x == b.x && a.y == b.y && a.z == b.z && a.w == b.w;
	}
	
	public static bool operator != (CQuat a, CQuat b)
	{
		if(a.x != b.x || a.y != b.y || a.z != b.z || a.w != b.w)
			return true;

		return false;
	}
	
	public static CQuat operator *(CQuat a, float s)
	{
		return new CQuat(a.x * s, a.y * s, a.z * s, a.w * s);
	}
	
	public static CQuat operator +(CQuat a, CQuat b)
	{
		return new CQuat(a.x + b.x, a.y + b.y, a.z + b.z, a.w + b.w);
	}
}
