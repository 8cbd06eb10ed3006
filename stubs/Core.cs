// Stand-in for the console SDK's core math: vectors, Matrix4 and FMath, with real math.
using System;

namespace Sce.PlayStation.Core
{
	public struct Vector2
	{
		public float X;
		public float Y;

		public Vector2(float x, float y)
		{
			X = x;
			Y = y;
		}
	}

	public struct Vector3
	{
		public float X;
		public float Y;
		public float Z;

		public static readonly Vector3 Zero = new Vector3(0f, 0f, 0f);
		public static readonly Vector3 UnitY = new Vector3(0f, 1f, 0f);

		public Vector3(float x, float y, float z)
		{
			X = x;
			Y = y;
			Z = z;
		}

		public static Vector3 operator +(Vector3 a, Vector3 b)
		{
			return new Vector3(a.X + b.X, a.Y + b.Y, a.Z + b.Z);
		}

		internal static Vector3 Subtract(Vector3 a, Vector3 b)
		{
			return new Vector3(a.X - b.X, a.Y - b.Y, a.Z - b.Z);
		}

		internal float Dot(Vector3 v)
		{
			return X * v.X + Y * v.Y + Z * v.Z;
		}

		internal Vector3 Cross(Vector3 v)
		{
			return new Vector3(Y * v.Z - Z * v.Y, Z * v.X - X * v.Z, X * v.Y - Y * v.X);
		}

		internal Vector3 Normalize()
		{
			float length = (float)Math.Sqrt(Dot(this));
			return new Vector3(X / length, Y / length, Z / length);
		}
	}

	public struct Vector4
	{
		public float X;
		public float Y;
		public float Z;
		public float W;

		public static readonly Vector4 One = new Vector4(1f, 1f, 1f, 1f);

		public Vector4(float x, float y, float z, float w)
		{
			X = x;
			Y = y;
			Z = z;
			W = w;
		}
	}

	/// <summary>
	/// Column vectors: Mcr is column c, row r, and a * b applies b first. The translation sits in
	/// M41..M43.
	/// </summary>
	public struct Matrix4
	{
		public float M11, M12, M13, M14;
		public float M21, M22, M23, M24;
		public float M31, M32, M33, M34;
		public float M41, M42, M43, M44;

		public static readonly Matrix4 Identity = FromColumns(new float[] {
			1f, 0f, 0f, 0f,
			0f, 1f, 0f, 0f,
			0f, 0f, 1f, 0f,
			0f, 0f, 0f, 1f });

		// Sixteen values, column by column.
		private static Matrix4 FromColumns(float[] m)
		{
			Matrix4 r;
			r.M11 = m[0];  r.M12 = m[1];  r.M13 = m[2];  r.M14 = m[3];
			r.M21 = m[4];  r.M22 = m[5];  r.M23 = m[6];  r.M24 = m[7];
			r.M31 = m[8];  r.M32 = m[9];  r.M33 = m[10]; r.M34 = m[11];
			r.M41 = m[12]; r.M42 = m[13]; r.M43 = m[14]; r.M44 = m[15];
			return r;
		}

		private float[] ToColumns()
		{
			return new float[] {
				M11, M12, M13, M14,
				M21, M22, M23, M24,
				M31, M32, M33, M34,
				M41, M42, M43, M44 };
		}

		public static Matrix4 Translation(float x, float y, float z)
		{
			Matrix4 r = Identity;
			r.M41 = x;
			r.M42 = y;
			r.M43 = z;
			return r;
		}

		public static Matrix4 Translation(Vector3 v)
		{
			return Translation(v.X, v.Y, v.Z);
		}

		public static Matrix4 Scale(Vector3 v)
		{
			Matrix4 r = Identity;
			r.M11 = v.X;
			r.M22 = v.Y;
			r.M33 = v.Z;
			return r;
		}

		/// <summary>
		/// Angles in radians; Z turns first, then X, then Y.
		/// </summary>
		public static Matrix4 RotationYxz(Vector3 r)
		{
			float cx = (float)Math.Cos(r.X), sx = (float)Math.Sin(r.X);
			float cy = (float)Math.Cos(r.Y), sy = (float)Math.Sin(r.Y);
			float cz = (float)Math.Cos(r.Z), sz = (float)Math.Sin(r.Z);
			Matrix4 x = FromColumns(new float[] { 1f, 0f, 0f, 0f, 0f, cx, sx, 0f, 0f, -sx, cx, 0f, 0f, 0f, 0f, 1f });
			Matrix4 y = FromColumns(new float[] { cy, 0f, -sy, 0f, 0f, 1f, 0f, 0f, sy, 0f, cy, 0f, 0f, 0f, 0f, 1f });
			Matrix4 z = FromColumns(new float[] { cz, sz, 0f, 0f, -sz, cz, 0f, 0f, 0f, 0f, 1f, 0f, 0f, 0f, 0f, 1f });
			return y * x * z;
		}

		/// <summary>
		/// Right-handed projection to clip space -1..1, fovy in radians.
		/// </summary>
		public static Matrix4 Perspective(float fovy, float aspect, float near, float far)
		{
			float f = 1f / (float)Math.Tan(fovy / 2f);
			return FromColumns(new float[] {
				f / aspect, 0f, 0f, 0f,
				0f, f, 0f, 0f,
				0f, 0f, (far + near) / (near - far), -1f,
				0f, 0f, 2f * far * near / (near - far), 0f });
		}

		/// <summary>
		/// View matrix of a camera at eye looking at center; the camera looks down its -Z.
		/// </summary>
		public static Matrix4 LookAt(Vector3 eye, Vector3 center, Vector3 up)
		{
			Vector3 back = Vector3.Subtract(eye, center).Normalize();
			Vector3 right = up.Cross(back).Normalize();
			Vector3 top = back.Cross(right);
			return FromColumns(new float[] {
				right.X, top.X, back.X, 0f,
				right.Y, top.Y, back.Y, 0f,
				right.Z, top.Z, back.Z, 0f,
				-right.Dot(eye), -top.Dot(eye), -back.Dot(eye), 1f });
		}

		public static Matrix4 operator *(Matrix4 a, Matrix4 b)
		{
			float[] ma = a.ToColumns();
			float[] mb = b.ToColumns();
			float[] m = new float[16];
			for (int c = 0; c < 4; c++)
			{
				for (int r = 0; r < 4; r++)
				{
					float sum = 0f;
					for (int k = 0; k < 4; k++)
					{
						sum += ma[k * 4 + r] * mb[c * 4 + k];
					}
					m[c * 4 + r] = sum;
				}
			}
			return FromColumns(m);
		}

		/// <summary>
		/// Gauss-Jordan elimination with partial pivoting; a singular matrix gives NaN or infinity.
		/// </summary>
		public Matrix4 Inverse()
		{
			float[] a = ToColumns();
			float[] inv = Identity.ToColumns();
			for (int c = 0; c < 4; c++)
			{
				int pivot = c;
				for (int r = c + 1; r < 4; r++)
				{
					if (Math.Abs(a[c * 4 + r]) > Math.Abs(a[c * 4 + pivot]))
					{
						pivot = r;
					}
				}
				for (int k = 0; k < 4; k++)
				{
					float t = a[k * 4 + c]; a[k * 4 + c] = a[k * 4 + pivot]; a[k * 4 + pivot] = t;
					t = inv[k * 4 + c]; inv[k * 4 + c] = inv[k * 4 + pivot]; inv[k * 4 + pivot] = t;
				}
				float d = a[c * 4 + c];
				for (int k = 0; k < 4; k++)
				{
					a[k * 4 + c] /= d;
					inv[k * 4 + c] /= d;
				}
				for (int r = 0; r < 4; r++)
				{
					float f = a[c * 4 + r];
					if (r == c || f == 0f)
					{
						continue;
					}
					for (int k = 0; k < 4; k++)
					{
						a[k * 4 + r] -= f * a[k * 4 + c];
						inv[k * 4 + r] -= f * inv[k * 4 + c];
					}
				}
			}
			return FromColumns(inv);
		}
	}

	public static class FMath
	{
		public const float DegToRad = (float)(Math.PI / 180.0);

		public static float Abs(float x)
		{
			return Math.Abs(x);
		}

		public static float Sin(float x)
		{
			return (float)Math.Sin(x);
		}

		public static float Cos(float x)
		{
			return (float)Math.Cos(x);
		}

		public static float Radians(float degrees)
		{
			return degrees * DegToRad;
		}

		public static float Degrees(float radians)
		{
			return radians / DegToRad;
		}

		public static float Lerp(float a, float b, float t)
		{
			return a + (b - a) * t;
		}
	}
}
