// Stand-in for the host's OLP framework (TxEuOlpUtil): geometry and unit helpers, computed for real.
using System;
using Tecnomatix.Engineering;

namespace TxEuOlpUtil
{
	public static class COlpUtilMath
	{
		public static double DegToRad(double d) { return d * Math.PI / 180.0; }
		public static double RadToDeg(double r) { return r * 180.0 / Math.PI; }
		public static double MToMm(double m) { return m * 1000.0; }
		public static double MsToS(double ms) { return ms / 1000.0; }
		public static double SToMs(double s) { return s * 1000.0; }
		public static double MPerMinToMmPerS(double v) { return v * 1000.0 / 60.0; }

		public static double[] TruncateArray(double[] values, int count)
		{
			double[] res = new double[Math.Min(count, values.Length)];
			Array.Copy(values, res, res.Length);
			return res;
		}

		public static bool AreDoubleArraysEqual(double[] a, double[] b, double eps)
		{
			if (a == null || b == null) return a == b;
			if (a.Length != b.Length) return false;
			for (int i = 0; i < a.Length; i++)
				if (Math.Abs(a[i] - b[i]) > eps) return false;
			return true;
		}

		public static bool AreMatricesEqual(TxTransformation a, TxTransformation b) { return AreMatricesEqual(a, b, 1e-4); }
		public static bool AreMatricesEqual(TxTransformation a, TxTransformation b, double eps)
		{
			if (a == null || b == null) return a == b;
			for (int i = 0; i < 4; i++)
				for (int j = 0; j < 4; j++)
					if (Math.Abs(a[i, j] - b[i, j]) > (j == 3 ? eps * 100 : eps)) return false;
			return true;
		}

		public static bool AreVectorsEqual(TxVector a, TxVector b) { return AreVectorsEqual(a, b, 1e-4); }
		public static bool AreVectorsEqual(TxVector a, TxVector b, double eps)
		{
			return Math.Abs(a.X - b.X) <= eps && Math.Abs(a.Y - b.Y) <= eps && Math.Abs(a.Z - b.Z) <= eps;
		}

		/// <summary>The transformation of 'target' in the frame 'reference'.</summary>
		public static TxTransformation GetRelativeTransformation(TxTransformation reference, TxTransformation target)
		{
			return reference.Inverse * target;
		}

		public static TxVector GetColumnVectorX(TxTransformation t) { return new TxVector(t[0, 0], t[1, 0], t[2, 0]); }

		/// <summary>The rotation that turns direction 'from' onto direction 'to'.</summary>
		public static TxRotation GetRotation(TxVector from, TxVector to)
		{
			TxVector a = new TxVector(from); a.Normalize();
			TxVector b = new TxVector(to); b.Normalize();
			TxVector axis = TxVector.CrossProduct(a, b);
			double angle = Math.Atan2(axis.Norm, TxVector.DotProduct(a, b));
			if (axis.Norm < 1e-12)
			{
				axis = Math.Abs(a.X) < 0.9 ? TxVector.CrossProduct(a, new TxVector(1, 0, 0)) : TxVector.CrossProduct(a, new TxVector(0, 1, 0));
			}
			return new TxRotation(axis, angle);
		}

		/// <summary>Unit quaternion (q1 = w, q2 = x, q3 = y, q4 = z, as RAPID writes it) of a rotation.</summary>
		public static void TransformationToQuaternion(TxTransformation t, out TxVector translation,
			out double q1, out double q2, out double q3, out double q4)
		{
			translation = t.Translation;
			double tr = t[0, 0] + t[1, 1] + t[2, 2];
			if (tr > 0)
			{
				double s = Math.Sqrt(tr + 1.0) * 2;
				q1 = 0.25 * s; q2 = (t[2, 1] - t[1, 2]) / s; q3 = (t[0, 2] - t[2, 0]) / s; q4 = (t[1, 0] - t[0, 1]) / s;
			}
			else if (t[0, 0] > t[1, 1] && t[0, 0] > t[2, 2])
			{
				double s = Math.Sqrt(1.0 + t[0, 0] - t[1, 1] - t[2, 2]) * 2;
				q1 = (t[2, 1] - t[1, 2]) / s; q2 = 0.25 * s; q3 = (t[0, 1] + t[1, 0]) / s; q4 = (t[0, 2] + t[2, 0]) / s;
			}
			else if (t[1, 1] > t[2, 2])
			{
				double s = Math.Sqrt(1.0 + t[1, 1] - t[0, 0] - t[2, 2]) * 2;
				q1 = (t[0, 2] - t[2, 0]) / s; q2 = (t[0, 1] + t[1, 0]) / s; q3 = 0.25 * s; q4 = (t[1, 2] + t[2, 1]) / s;
			}
			else
			{
				double s = Math.Sqrt(1.0 + t[2, 2] - t[0, 0] - t[1, 1]) * 2;
				q1 = (t[1, 0] - t[0, 1]) / s; q2 = (t[0, 2] + t[2, 0]) / s; q3 = (t[1, 2] + t[2, 1]) / s; q4 = 0.25 * s;
			}
			if (q1 < 0) { q1 = -q1; q2 = -q2; q3 = -q3; q4 = -q4; }
		}

		public static TxTransformation QuaternionToTransformation(TxVector translation, double q1, double q2, double q3, double q4)
		{
			double n = Math.Sqrt(q1 * q1 + q2 * q2 + q3 * q3 + q4 * q4);
			if (n > 0) { q1 /= n; q2 /= n; q3 /= n; q4 /= n; }
			double w = q1, x = q2, y = q3, z = q4;
			TxTransformation t = new TxTransformation();
			t[0, 0] = 1 - 2 * (y * y + z * z); t[0, 1] = 2 * (x * y - z * w); t[0, 2] = 2 * (x * z + y * w);
			t[1, 0] = 2 * (x * y + z * w); t[1, 1] = 1 - 2 * (x * x + z * z); t[1, 2] = 2 * (y * z - x * w);
			t[2, 0] = 2 * (x * z - y * w); t[2, 1] = 2 * (y * z + x * w); t[2, 2] = 1 - 2 * (x * x + y * y);
			t.Translation = translation;
			return t;
		}
	}
}
