// Stand-in for the host's (Siemens Process Simulate, Tecnomatix.Engineering) geometry types:
// vectors, rotations and 4x4 homogeneous transformations, computed for real.
using System;

namespace Tecnomatix.Engineering
{
	/// <summary>A 3D vector.</summary>
	public class TxVector
	{
		public double X, Y, Z;
		public TxVector() { }
		public TxVector(double x, double y, double z) { X = x; Y = y; Z = z; }
		public TxVector(TxVector v) { X = v.X; Y = v.Y; Z = v.Z; }
		public double Norm { get { return Math.Sqrt(X * X + Y * Y + Z * Z); } }
		public void Normalize() { double n = Norm; if (n > 0) { X /= n; Y /= n; Z /= n; } }
		public static double DotProduct(TxVector a, TxVector b) { return a.X * b.X + a.Y * b.Y + a.Z * b.Z; }
		public static TxVector CrossProduct(TxVector a, TxVector b)
		{
			return new TxVector(a.Y * b.Z - a.Z * b.Y, a.Z * b.X - a.X * b.Z, a.X * b.Y - a.Y * b.X);
		}
		public static TxVector operator +(TxVector a, TxVector b) { return new TxVector(a.X + b.X, a.Y + b.Y, a.Z + b.Z); }
		public static TxVector operator -(TxVector a, TxVector b) { return new TxVector(a.X - b.X, a.Y - b.Y, a.Z - b.Z); }
		public static TxVector operator *(TxVector a, double d) { return new TxVector(a.X * d, a.Y * d, a.Z * d); }
		public static TxVector operator *(double d, TxVector a) { return a * d; }
		public static TxVector operator /(TxVector a, double d) { return new TxVector(a.X / d, a.Y / d, a.Z / d); }
		/// <summary>The dot product.</summary>
		public static double operator *(TxVector a, TxVector b) { return DotProduct(a, b); }
		public override string ToString() { return string.Format("({0}, {1}, {2})", X, Y, Z); }
	}

	/// <summary>A rotation of an angle (radians) around an axis.</summary>
	public class TxRotation
	{
		private TxVector m_axis;
		private double m_angle;
		public TxRotation(TxVector axis, double angle) { m_axis = new TxVector(axis); m_axis.Normalize(); m_angle = angle; }
		public TxVector Axis { get { return m_axis; } }
		public double Angle { get { return m_angle; } }
		public TxTransformation ToMatrix()
		{
			double c = Math.Cos(m_angle), s = Math.Sin(m_angle), t = 1 - c;
			double x = m_axis.X, y = m_axis.Y, z = m_axis.Z;
			TxTransformation r = new TxTransformation();
			r[0, 0] = t * x * x + c; r[0, 1] = t * x * y - s * z; r[0, 2] = t * x * z + s * y;
			r[1, 0] = t * x * y + s * z; r[1, 1] = t * y * y + c; r[1, 2] = t * y * z - s * x;
			r[2, 0] = t * x * z - s * y; r[2, 1] = t * y * z + s * x; r[2, 2] = t * z * z + c;
			return r;
		}
	}

	/// <summary>A homogeneous 4x4 transformation (rotation and translation; lengths in mm, angles in radians).</summary>
	public class TxTransformation
	{
		public enum TxRotationType { RPY_XYZ, RPY_ZYX, TxRotationTypeQuaternion }

		private readonly double[,] m = new double[4, 4];

		public TxTransformation() { for (int i = 0; i < 4; i++) m[i, i] = 1; }
		public TxTransformation(TxTransformation t) { Array.Copy(t.m, m, 16); }
		public TxTransformation(TxVector translation, TxVector rotation, TxRotationType type) : this()
		{
			if (type == TxRotationType.RPY_ZYX)
				SetRotation(Rot(2, rotation.X) * Rot(1, rotation.Y) * Rot(0, rotation.Z));
			else
				SetRotation(Rot(2, rotation.Z) * Rot(1, rotation.Y) * Rot(0, rotation.X));
			Translation = translation;
		}
		public TxTransformation(TxVector xAxis, TxVector yAxis, TxVector zAxis, TxVector position) : this()
		{
			TxVector[] axes = { xAxis, yAxis, zAxis };
			for (int j = 0; j < 3; j++)
			{
				m[0, j] = axes[j].X; m[1, j] = axes[j].Y; m[2, j] = axes[j].Z;
			}
			Translation = position;
		}

		public double this[int row, int col] { get { return m[row, col]; } set { m[row, col] = value; } }

		public TxVector Translation
		{
			get { return new TxVector(m[0, 3], m[1, 3], m[2, 3]); }
			set { m[0, 3] = value.X; m[1, 3] = value.Y; m[2, 3] = value.Z; }
		}

		/// <summary>Roll (about X), pitch (about Y), yaw (about Z), applied X then Y then Z in the fixed frame.</summary>
		public TxVector RotationRPY_XYZ
		{
			get
			{
				double ry = Math.Asin(Math.Max(-1, Math.Min(1, -m[2, 0])));
				double rx, rz;
				if (Math.Abs(Math.Cos(ry)) > 1e-9)
				{
					rx = Math.Atan2(m[2, 1], m[2, 2]);
					rz = Math.Atan2(m[1, 0], m[0, 0]);
				}
				else
				{
					rx = Math.Atan2(-m[1, 2], m[1, 1]);
					rz = 0;
				}
				return new TxVector(rx, ry, rz);
			}
			set { SetRotation(Rot(2, value.Z) * Rot(1, value.Y) * Rot(0, value.X)); }
		}

		public TxTransformation Inverse
		{
			get
			{
				TxTransformation r = new TxTransformation();
				for (int i = 0; i < 3; i++)
					for (int j = 0; j < 3; j++)
						r.m[i, j] = m[j, i];
				for (int i = 0; i < 3; i++)
					r.m[i, 3] = -(r.m[i, 0] * m[0, 3] + r.m[i, 1] * m[1, 3] + r.m[i, 2] * m[2, 3]);
				return r;
			}
		}

		public TxVector Transform(TxVector v)
		{
			TxVector n = TransformNormal(v);
			return new TxVector(n.X + m[0, 3], n.Y + m[1, 3], n.Z + m[2, 3]);
		}

		public TxVector TransformNormal(TxVector v)
		{
			return new TxVector(m[0, 0] * v.X + m[0, 1] * v.Y + m[0, 2] * v.Z,
				m[1, 0] * v.X + m[1, 1] * v.Y + m[1, 2] * v.Z,
				m[2, 0] * v.X + m[2, 1] * v.Y + m[2, 2] * v.Z);
		}

		public static TxTransformation operator *(TxTransformation a, TxTransformation b)
		{
			TxTransformation r = new TxTransformation();
			for (int i = 0; i < 4; i++)
				for (int j = 0; j < 4; j++)
				{
					double s = 0;
					for (int k = 0; k < 4; k++) s += a.m[i, k] * b.m[k, j];
					r.m[i, j] = s;
				}
			return r;
		}

		private void SetRotation(TxTransformation r)
		{
			for (int i = 0; i < 3; i++)
				for (int j = 0; j < 3; j++)
					m[i, j] = r.m[i, j];
		}

		private static TxTransformation Rot(int axis, double a)
		{
			TxVector v = new TxVector(axis == 0 ? 1 : 0, axis == 1 ? 1 : 0, axis == 2 ? 1 : 0);
			return new TxRotation(v, a).ToMatrix();
		}

		public override string ToString()
		{
			TxVector t = Translation, r = RotationRPY_XYZ;
			return string.Format("[{0}, {1}, {2}, {3}, {4}, {5}]", t.X, t.Y, t.Z, r.X, r.Y, r.Z);
		}
	}
}
