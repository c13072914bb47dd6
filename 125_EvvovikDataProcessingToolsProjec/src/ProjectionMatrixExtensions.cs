using System;
using MathNet.Numerics.LinearAlgebra;
using MathNet.Numerics.LinearAlgebra.Double;
using Evvovik.DataProcessing.Base.Interfaces;

namespace Evvovik.DataProcessing.Tools.ProjectionMatrixStorage
{
	/// <summary>
	/// Projection matrix members that the storage and its callers use and that IProjectionMatrix lacks.
	/// </summary>
	public static class ProjectionMatrixExtensions
	{
		/// <summary>
		/// Projects a 3D point and divides by the homogeneous coordinate, giving (u, v).
		/// </summary>
		public static double[] ProjectAndNormalize(this IProjectionMatrix pmat, double[] point)
		{
			var proj = pmat.Project(point);
			return new[] { proj[0] / proj[2], proj[1] / proj[2] };
		}

		/// <summary>
		/// Direction of the ray from the focus through detector pixel (u, v): M^-1 * (u, v, 1),
		/// with M the left 3x3 block.
		/// </summary>
		public static Vector<double> GetDirToUV(this IProjectionMatrix pmat, double u, double v)
		{
			var m = pmat.GetMatrix().SubMatrix(0, 3, 0, 3);
			return m.Solve(DenseVector.OfArray(new[] { u, v, 1.0 }));
		}

		/// <summary>
		/// Principal point (u0, v0) of the intrinsic matrix K.
		/// </summary>
		public static double[] GetU0V0(this IProjectionMatrix pmat)
		{
			pmat.CalcKRT(out var k, out var _, out var _);
			// K is column-major: K[0,2] and K[1,2].
			return new[] { k[6], k[7] };
		}

		/// <summary>
		/// Turns the geometry about the z axis by angleshift (radians): P = P * Rz.
		/// </summary>
		public static void LightBarrierCorrection(this IProjectionMatrix pmat, double angleshift)
		{
			var rot = DenseMatrix.CreateIdentity(4);
			rot[0, 0] = Math.Cos(angleshift);
			rot[0, 1] = -Math.Sin(angleshift);
			rot[1, 0] = Math.Sin(angleshift);
			rot[1, 1] = Math.Cos(angleshift);
			var corrected = pmat.GetMatrix() * rot;
			for (int row = 0; row < 3; row++)
			{
				for (int col = 0; col < 4; col++)
				{
					pmat.Set(row, col, corrected[row, col]);
				}
			}
		}
	}
}
