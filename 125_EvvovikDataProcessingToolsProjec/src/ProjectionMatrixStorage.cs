/*
 * Stores projection matrices under long keys, each a timestamp in seconds times 100000 and
 * truncated, in two sorted dictionaries: the loaded calibration set and a generated set. The
 * generated set is filled by interpolation, explicit setting or copying. The constructors load the
 * calibration set from a file, a blob, a device calibration file or a list, or defer loading to
 * InitAsync. GetMatrix(double) blends the two neighbouring calibration matrices and caches the
 * result in the generated set. The geometry methods fit an ellipse, ellipsoid or plane to the
 * focus points of the calibration matrices to derive rotation centre, field of view, heights and
 * angle range. ToByteBlob writes the generated set in the layout InterpretBlob reads back, and
 * ToAdjustXML reports quality figures.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Xml.Linq;
using MathNet.Numerics.LinearAlgebra;
using MathNet.Numerics.LinearAlgebra.Double;
using MathNet.Numerics.LinearAlgebra.Factorization;
using Evvovik.Acquisition.Common.Defines;
using Evvovik.DataProcessing.Base.ComponentTypes;
using Evvovik.DataProcessing.Base.DataTypes;
using Evvovik.DataProcessing.Base.Interfaces;
using Evvovik.DataProcessing.Tools.Logging;
using Evvovik.DataProcessing.Tools.TrackDataStorage;
using static Evvovik.DataProcessing.Tools.ProjectionMatrixStorage.ReadGeometricTools;


namespace Evvovik.DataProcessing.Tools.ProjectionMatrixStorage
{
	/// <summary>
	/// Summary description for ProjectionMatrixStorage.
	/// </summary>
	public class ProjectionMatrixStorage
	{
		/// <summary>
		/// Matrices added by SetMatrix, copied by GenerateMatrices or cached by GetMatrix(double).
		/// Only this set is exported by ToByteBlob and ExportProjectionMatrixList.
		/// </summary>
		private readonly SortedDictionary<long, IProjectionMatrix> _generated;
		/// <summary>
		/// Calibration matrices as loaded. They are the interpolation source and the input to every
		/// geometric fit; GetCalibratedMatrix addresses them by sorted position, not by key.
		/// </summary>
		private readonly SortedDictionary<long, IProjectionMatrix> _original;
		/// <summary>
		/// Mean key spacing (end - start) / (n - 1) in scaled units. For example, a start of 1.0 s,
		/// an end of 2.0 s and 11 matrices give 0.1 s, stored as 10000; the preEO2 path uses it to
		/// assign evenly spaced keys.
		/// </summary>
		private long _timeStepOriginal;

		/// <summary>
		/// Reads the whole file into memory and parses it through the blob constructor.
		/// </summary>
		public ProjectionMatrixStorage(string geoFile, bool preEO2Format = false)
			: this(File.ReadAllBytes(geoFile), preEO2Format)
		{
		}

		private readonly Logger Logger = new Logger("ProjectionMatrixStorage");

		/// <summary>
		/// Constructor for loading from AcquisitionServiceInternal memory transferred geo calibration blob
		/// </summary>
		/// <param name="blob"></param>
		/// <param name="preEO2Format"></param>
		public ProjectionMatrixStorage(byte[] blob, bool preEO2Format = false)
		{
			// Sentinels chosen so that the first Math.Min/Math.Max in InterpretBlob replaces them
			// with a real timestamp.
			StartTimeStamp = double.MaxValue;
			EndTimeStamp = double.MinValue;
			_original = new SortedDictionary<long, IProjectionMatrix>();
			_generated = new SortedDictionary<long, IProjectionMatrix>();
			InterpretBlob(blob, preEO2Format);
		}

		/// <summary>
		/// Creates an empty storage for a calibration ID, to be filled with SetMatrix.
		/// LBPositionRef of -1 marks that no light-barrier position was read.
		/// </summary>
		public ProjectionMatrixStorage(int calibID)
		{
			_generated = new SortedDictionary<long, IProjectionMatrix>();
			_original = new SortedDictionary<long, IProjectionMatrix>();
			CalibID = calibID;
			StartTimeStamp = double.MaxValue;
			EndTimeStamp = double.MinValue;
			LBPositionRef = -1;
			NoValid = 0;
			NoInvalid = 0;
			NoUnknown = 0;
			QualityFactor = 0;
			CalibrationDate = DateTime.Now;
		}

		public ProjectionMatrixStorage(IDeviceCalibrationFile calibration)
		{
			StartTimeStamp = double.MaxValue;
			EndTimeStamp = double.MinValue;
			QualityFactor = 0;
			// Only 3D calibrations are accepted; this check runs before any parsing.
			if (calibration.Info.CalibType.MainType != CALIB_MAIN_TYPE.CALIB_3D)
			{
				throw new ArgumentOutOfRangeException("MainType", calibration.Info.CalibType.MainType, "Not a 3D Calibration File");
			}

			// If the creation date does not match the format, the exception is swallowed and
			// CalibrationDate keeps its default value.
			try
			{
				CalibrationDate = DateTime.ParseExact(calibration.Info.CreationDate, "yyyyMMdd-HHmmss", null);
			}
			catch (Exception)
			{
			}

			// The sub type passes only if its enum name contains "geometry", ignoring case, so any
			// geometry variant of the enum is accepted.
			if (!Enum.GetNames(typeof(CALIB_SUB_TYPE)).Where(delegate (string subtype)
			{
				return subtype.ToLowerInvariant().Contains("geometry");
			}).Contains(calibration.Info.CalibType.SubType.ToString()))
			{
				throw new ArgumentOutOfRangeException("SubType", calibration.Info.CalibType.SubType, "Not a Geometry Calibration File");
			}

			_original = new SortedDictionary<long, IProjectionMatrix>();
			_generated = new SortedDictionary<long, IProjectionMatrix>();
			// Parses only the current format; the preEO2 flag stays false here.
			InterpretBlob(calibration.CalibData);
		}

		/// <summary>
		/// Keys are the given timestamps, or the indices 0..n-1 when none are given. A duplicate
		/// timestamp makes Add throw, as does a timestamp list shorter than the matrix list.
		/// </summary>
		public ProjectionMatrixStorage(List<ProjectionMatrix> pmats, List<long> timestamps = null)
		{
			_original = new SortedDictionary<long, IProjectionMatrix>();
			_generated = new SortedDictionary<long, IProjectionMatrix>();
			for (int i = 0; i < pmats.Count; i++)
			{
				ProjectionMatrix proj = pmats[i];
				long time = timestamps != null ? timestamps[i] : i;
				_original.Add(time, proj);
			}

			// Keys are converted back to seconds; an empty list yields 0 for both bounds, because
			// FirstOrDefault and LastOrDefault return 0.
			StartTimeStamp = _original.Keys.FirstOrDefault() / 100000.0;
			EndTimeStamp = _original.Keys.LastOrDefault() / 100000.0;

		}

		private readonly BasicDPComponent _component;
		private readonly RecordingBeginV2 _recordingBegin;
		private readonly IGeoFileSource _geoFileSource;

		/// <summary>
		/// Storage of a running recording; InitAsync reads the geometry calibration file the component's
		/// meta data holds under the key the parameters name for this recording.
		/// </summary>
		public ProjectionMatrixStorage(CancellationToken token, BasicDPComponent component, RecordingBeginV2 recordingBegin, IGeoFileSource parameters)
		{
			StartTimeStamp = double.MaxValue;
			EndTimeStamp = double.MinValue;
			_original = new SortedDictionary<long, IProjectionMatrix>();
			_generated = new SortedDictionary<long, IProjectionMatrix>();
			_component = component;
			_recordingBegin = recordingBegin;
			_geoFileSource = parameters;
			// The token is checked only here; a cancellation after construction has no effect on
			// InitAsync.
			token.ThrowIfCancellationRequested();
		}

		/// <summary>
		/// Runs synchronously. It returns false and logs an error when the key is empty or the
		/// component has no such metadata; exceptions from parsing propagate instead of yielding
		/// false.
		/// </summary>
		public Task<bool> InitAsync()
		{
			var geoFileKey = _geoFileSource.GetGeoFileString(_recordingBegin);
			var geoFile = string.IsNullOrEmpty(geoFileKey) ? null : _component.GetMetaData<DeviceCalibrationFile>(geoFileKey);
			if (geoFile == null)
			{
				Logger.Error("Missing geofile: {0}", geoFileKey);
				return Task.FromResult(false);
			}

			InterpretBlob(geoFile.CalibData);
			return Task.FromResult(true);
		}

		/// <summary>
		/// Only empties both sets; the instance can be refilled afterwards.
		/// </summary>
		public Task DisposeAsync()
		{
			_original.Clear();
			_generated.Clear();
			return Task.CompletedTask;
		}

		public int CalibID { get; private set; }

		public DateTime CalibrationDate { get; set; }

		public double LBPositionRef { get; private set; }

		public double EndTimeStamp { get; private set; }

		/// <summary>
		/// Gets or sets the no invalid.
		/// </summary>
		/// <value>The no invalid.</value>
		public int NoInvalid { get; set; }

		/// <summary>
		/// Gets or sets the no unknown.
		/// </summary>
		/// <value>The no unknown.</value>
		public int NoUnknown { get; set; }

		/// <summary>
		/// Gets or sets the no valid.
		/// </summary>
		/// <value>The no valid.</value>
		public int NoValid { get; set; }

		/// <summary>
		/// Counts calibration matrices only; matrices added through SetMatrix are not included.
		/// </summary>
		public int CalibrationCount { get { return _original.Count; } }

		public int GeneratedCount { get { return _generated.Count; } }

		public double QualityFactor { get; set; }

		public double StartTimeStamp { get; private set; }

		/// <summary>
		/// Projects the ellipse-fitted rotation centre into every calibration matrix and collects
		/// its u coordinates. The mean u picks the nearer ROI edge, and the result is twice the
		/// distance from the extreme u on that side to that edge. Example: u from 500 to 520 with
		/// mean 510 and ROI 400..1200 is closer to the start (110 &lt; 690), giving 2 * (500 - 400)
		/// = 200.
		/// </summary>
		public float GetShiftedDetectorOverlap(int uROIstart, int uROIend)
		{
			int count = CalibrationCount;
			double[] cor = CalculateCenterOfRotationShiftedDetector();
			double[] pos = new double[count];
			for (int i = 0; i < count; i++)
			{
				double[] proj = GetCalibratedMatrix(i).ProjectAndNormalize(cor);
				pos[i] = proj[0];
			}
			double lower = pos.Min();
			double upper = pos.Max();
			float upperLeft = (float)pos.Average();
			float uHalfWidthLocal;
			if (Math.Abs(upperLeft - uROIstart) < Math.Abs(upperLeft - uROIend))
			{
				uHalfWidthLocal = (float)(lower - uROIstart);
			}
			else
			{
				uHalfWidthLocal = (float)(upper - uROIend);
			}
			Logger.Debug($"uCenter={upperLeft} u_range={upper - lower}, uROIstart={uROIstart}, uROIend={uROIend}, 2*uHalfWidth={2f * uHalfWidthLocal}");
			return 2f * uHalfWidthLocal;
		}

		/// <summary>
		/// Returns the fitted plane normal, oriented so its z component is not negative.
		/// </summary>
		public float[] GetSymmetryAxis()
		{
			FitPlane(out Vector<double> normalVec, out var _, out var _);
			return new float[]
			{
				(float) normalVec[0],(float) normalVec[1],(float) normalVec[2]
			};
		}

		/// <summary>
		/// Rotates all matrices so the fitted plane normal lines up with +z. The angle is the tilt
		/// from FitPlane and the axis is normal × z. When the normal already equals z, the axis has
		/// zero length and is left unnormalized, but the angle is then 0, so the rotation is the
		/// identity.
		/// </summary>
		public void AlignWithUnitZ()
		{
			FitPlane(out Vector<double> normalVec, out var _, out var angle);
			var unitZVec = new DenseVector(new[] { 0.0, 0.0, 1.0 });
			var w = new DenseVector(3);
			// w is the normalized cross product normal × z, used as the rotation axis in the Rodrigues form
			// cos·I + (1 - cos)·w·wᵀ + sin·[w]×.
			w[0] = normalVec[1] * unitZVec[2] - normalVec[2] * unitZVec[1];
			w[1] = normalVec[2] * unitZVec[0] - normalVec[0] * unitZVec[2];
			w[2] = normalVec[0] * unitZVec[1] - normalVec[1] * unitZVec[0];
			var wNorm = w.Norm(2);
			if (wNorm > 0)
			{
				w.Divide(wNorm, w);
			}
			var sin = Math.Sin(angle);
			var cos = Math.Cos(angle);
			DenseMatrix rotMat = new DenseMatrix(3);
			rotMat.SetDiagonal(new[] { cos, cos, cos });
			// Adds the (1 - cos)·w·wᵀ term.
			rotMat += (DenseMatrix)(w.OuterProduct(w) * (1.0 - cos));
			// Skew-symmetric cross-product matrix of w, scaled by sin.
			var dualMat = new DenseMatrix(3);
			dualMat[0, 0] = 0;
			dualMat[0, 1] = -w[2] * sin;
			dualMat[0, 2] = +w[1] * sin;
			dualMat[1, 0] = +w[2] * sin;
			dualMat[1, 1] = 0;
			dualMat[1, 2] = -w[0] * sin;
			dualMat[2, 0] = -w[1] * sin;
			dualMat[2, 1] = +w[0] * sin;
			dualMat[2, 2] = 0;
			rotMat += dualMat;
			//Make affine by adding 1 in last row and column of transformation matrix
			var tmat = new DenseMatrix(4);
			// The homogeneous 1; the translation part stays zero, so only a rotation is applied.
			tmat[3, 3] = 1;
			var subMatrix = (Matrix<double>)rotMat;
			tmat.SetSubMatrix(0, 3, 0, 3, subMatrix);
			// The transposed homogeneous matrix is right-multiplied onto each projection matrix,
			// replacing the stored entries in both sets.
			var transformation = tmat.Transpose();

			foreach (long key in _generated.Keys.ToArray())
			{
				var pmat = _generated[key] as ProjectionMatrix;
				_generated[key] = pmat * transformation;
			}

			foreach (long key in _original.Keys.ToArray())
			{
				var pmat = _original[key] as ProjectionMatrix;
				_original[key] = pmat * transformation;
			}
		}

		/// <summary>
		/// Finds the 3D point whose projection is fixPoint (u, v) in every calibration matrix. Each
		/// matrix P gives two linear rows, (u·P2 - P0)·X = -(u·P23 - P03) and the same for v with
		/// P1, stacked into a 2n × 3 least-squares system solved by SVD. If the solve throws, the
		/// zero vector is returned.
		/// </summary>
		public double[] CalculateCenterOfRotationTriangulated(double[] fixPoint)
		{
			int count = CalibrationCount;
			var equ = new DenseMatrix(count * 2, 3);
			var right = new DenseVector(count * 2);
			int runner = 0, targetrunner = 0;
			while (runner < count)
			{
				var pmat = GetCalibratedMatrix(runner);
				for (int i = 0; i < 3; i++)
				{
					equ[targetrunner, i] = pmat.At(2, i) * fixPoint[0] - pmat.At(0, i);
					equ[targetrunner + 1, i] = pmat.At(2, i) * fixPoint[1] - pmat.At(1, i);
					right[targetrunner] = -(pmat.At(2, 3) * fixPoint[0] - pmat.At(0, 3));
					right[targetrunner + 1] = -(pmat.At(2, 3) * fixPoint[1] - pmat.At(1, 3));
				}
				runner++;
				targetrunner += 2;
			}
			var solution = new DenseVector(3);
			try
			{
				solution = equ.Svd(true).Solve(right) as DenseVector;
			}
			catch (Exception)
			{
				solution[0] = 0;
				solution[1] = 0;
				solution[2] = 0;
			}
			return solution.Values;
		}

		/// <summary>
		/// The z of the ellipse centre, which FitEllipse sets to the mean focus-point z.
		/// </summary>
		public double GetMidPlaneZPosition()
		{
			return CalculateCenterOfRotationShiftedDetector()[2];
		}

		/// <summary>
		/// Fits an ellipse to the x, y of the calibration focus points and returns its centre, with
		/// z set to the mean focus-point z. It also returns the conic coefficients a, b, c, d, e, f
		/// of a x² + 2b xy + c y² + 2d x + 2e y + f = 0, scaled to unit norm. Points are centred on
		/// their mean before fitting for numerical conditioning.
		/// </summary>
		public double[] FitEllipse(out double[] coefficients)
		{
			int count = CalibrationCount;
			var designMatrix = new DenseMatrix(count, 3);

			var xyz = new DenseMatrix(count, 3);
			double zsum = 0;
			for (int idx = 0; idx < count; idx++)
			{
				double[] zii = GetCalibratedMatrix(idx).GetFocusPoint().ToArray();
				xyz.At(idx, 0, zii[0]);
				xyz.At(idx, 1, zii[1]);
				// The third column is the constant 1, not z; z is only averaged separately.
				xyz.At(idx, 2, 1.0);
				zsum += zii[2];
			}
			zsum /= count;
			var avgX = xyz.Column(0).Sum() / count;
			var avgY = xyz.Column(1).Sum() / count;
			var x = xyz.Column(0).Subtract(avgX);
			var y = xyz.Column(1).Subtract(avgY);
			xyz.SetColumn(0, x);
			xyz.SetColumn(1, y);
			// Quadratic design columns x², xy and y²; the matrix xyz now holds the linear part x,
			// y, 1.
			designMatrix.SetColumn(0, x.PointwiseMultiply(x));
			designMatrix.SetColumn(1, x.PointwiseMultiply(y));
			designMatrix.SetColumn(2, y.PointwiseMultiply(y));
			Matrix<double> S = designMatrix.Transpose() * designMatrix;
			var S12 = designMatrix.Transpose() * xyz;
			// Maps quadratic coefficients to the best linear coefficients: -(S3⁻¹)·S2ᵀ, with S3 =
			// xyzᵀ·xyz and S2 = designᵀ·xyz.
			var S22Inv3 = (xyz.Transpose() * xyz).Inverse().Multiply(-1) * S12.Transpose();
			// Reduced scatter matrix S1 + S2·T, so only the three quadratic coefficients remain as
			// unknowns.
			var product = S + (S12 * S22Inv3);
			var matrix = DenseMatrix.OfMatrix(product);
			// This row shuffle equals left-multiplying by the inverse of the constraint matrix
			// [[0,0,2],[0,-1,0],[2,0,0]]: row0 = row2 / 2, row1 = -row1, row2 = row0 / 2.
			matrix.SetRow(0, product.Row(2).Divide(2));
			matrix.SetRow(1, product.Row(1).Multiply(-1));
			matrix.SetRow(2, product.Row(0).Divide(2));
			matrix.Evd(Symmetricity.Unknown).EigenValues.AsEnumerable();
			var eigenVecs = matrix.Evd(Symmetricity.Unknown).EigenVectors;
			// For each eigenvector column, computes 4ac - b², which is positive only when that
			// vector describes an ellipse.
			var result4ThCondition = 4 * eigenVecs.Row(0).PointwiseMultiply(eigenVecs.Row(2)) - eigenVecs.Row(1).PointwiseMultiply(eigenVecs.Row(1));
			int i = 0;
			// Takes the first column with a positive value; if none has one, i ends at 3 and
			// Column(i) throws.
			for (i = 0; i < result4ThCondition.Count; i++)
			{
				if (result4ThCondition[i] > 0)
					break;
			}
			var sinFianlA = eigenVecs.Column(i);
			var sinFianlB = S22Inv3 * sinFianlA;
			var fianlSolution = new DenseVector(6);
			fianlSolution.SetSubVector(0, 3, sinFianlA);
			fianlSolution.SetSubVector(3, 3, sinFianlB);
			// Undoes the centring: substituting x = X - avgX and y = Y - avgY into the conic and
			// collecting terms gives these linear and constant coefficients in world coordinates.
			var f = fianlSolution[3] - 2 * fianlSolution[0] * avgX - fianlSolution[1] * avgY;
			var g = fianlSolution[4] - 2 * fianlSolution[2] * avgY - fianlSolution[1] * avgX;
			var h = fianlSolution[5] + fianlSolution[0] * avgX * avgX + fianlSolution[2] * avgY * avgY + fianlSolution[1] * avgX * avgY
				- fianlSolution[3] * avgX - fianlSolution[4] * avgY;
			fianlSolution[3] = f;
			fianlSolution[4] = g;
			fianlSolution[5] = h;
			// Normalizes to unit length, then halves the xy, x and y coefficients to match the 2b,
			// 2d, 2e form used below.
			var coefficientsNormalized = fianlSolution.Divide(fianlSolution.Norm(2));
			var coefA = coefficientsNormalized[0];
			var coefB = coefficientsNormalized[1] = coefficientsNormalized[1] / 2;
			var coefC = coefficientsNormalized[2];
			var coefD = coefficientsNormalized[3] = coefficientsNormalized[3] / 2;
			var coefE = coefficientsNormalized[4] = coefficientsNormalized[4] / 2;
			var coefF = coefficientsNormalized[5];
			coefficients = new[] { coefA, coefB, coefC, coefD, coefE, coefF };

			var upperUp = coefB * coefB - coefA * coefC;
			// Conic centre ((c·d - b·e) / (b² - a·c), (a·e - b·d) / (b² - a·c)); a degenerate
			// conic with b² = a·c gives infinite or NaN coordinates.
			var retCenter = new double[] { (coefC * coefD - coefB * coefE) / upperUp, (coefA * coefE - coefB * coefD) / upperUp, zsum };
			var degree = Math.Atan(2.0 * coefB / (coefA - coefC)) * 180.0 / Math.PI;
			var upper = 2.0 * (coefA * coefE * coefE + coefC * coefD * coefD + coefF * coefB * coefB - 2.0 * coefB * coefD * coefE - coefA * coefC * coefF);
			var down0 = (coefB * coefB - coefA * coefC) * ((coefC - coefA) * Math.Sqrt(1.0 + 4.0 * coefB * coefB / ((coefA - coefC) * (coefA - coefC))) - (coefC + coefA));
			var down1 = (coefB * coefB - coefA * coefC) * ((coefA - coefC) * Math.Sqrt(1.0 + 4.0 * coefB * coefB / ((coefA - coefC) * (coefA - coefC))) - (coefC + coefA));
			Math.Sqrt(upper / down0);
			Math.Sqrt(upper / down1);
			return retCenter;
		}

		/// <summary>
		/// Fits an ellipsoid to the 3D calibration focus points and returns its centre. The quadric
		/// is parameterized with 9 unknowns whose x², y², z² terms are coupled, and solved in least
		/// squares through the normal equations and QR. The centre c then solves B·c = -b, where B
		/// is the 3 × 3 quadric part and b the linear part.
		/// </summary>
		public double[] FitEllipsoid()
		{
			int count = CalibrationCount;
			var designMatrix = new DenseMatrix(count, 9);
			var actualPerformance = new DenseVector(count);
			for (int i = 0; i < count; i++)
			{
				double[] xyz = GetCalibratedMatrix(i).GetFocusPoint().ToArray();
				designMatrix.At(i, 0, xyz[0] * xyz[0] + xyz[1] * xyz[1] - 2 * xyz[2] * xyz[2]);
				designMatrix.At(i, 1, xyz[0] * xyz[0] + xyz[2] * xyz[2] - 2 * xyz[1] * xyz[1]);
				designMatrix.At(i, 2, 2 * xyz[0] * xyz[1]);
				designMatrix.At(i, 3, 2 * xyz[0] * xyz[2]);
				designMatrix.At(i, 4, 2 * xyz[1] * xyz[2]);
				designMatrix.At(i, 5, 2 * xyz[0]);
				designMatrix.At(i, 6, 2 * xyz[1]);
				designMatrix.At(i, 7, 2 * xyz[2]);
				designMatrix.At(i, 8, 1);
				// Right-hand side x² + y² + z²; the -1 terms below move it back into the quadric
				// coefficients.
				actualPerformance.At(i, xyz[0] * xyz[0] + xyz[1] * xyz[1] + xyz[2] * xyz[2]);
			}
			var transposeR = designMatrix.TransposeThisAndMultiply(designMatrix);
			var transposeL = designMatrix.TransposeThisAndMultiply(actualPerformance);
			var x = transposeR.QR(QRMethod.Thin).Solve(transposeL);
			var aaabbbccc = new DenseVector(10);
			// Recovers the x², y² and z² coefficients from the two coupled unknowns.
			aaabbbccc.At(0, x.At(0) + x.At(1) - 1);
			aaabbbccc.At(1, x.At(0) - 2 * x.At(1) - 1);
			aaabbbccc.At(2, x.At(1) - 2 * x.At(0) - 1);
			// Copies unknowns 2..8 to positions 3..9: the xy, xz and yz terms, the x, y and z
			// terms, and the constant.
			x.CopySubVectorTo(aaabbbccc, 2, 3, 7);

			// Symmetric 4 × 4 algebraic matrix of the quadric. Its upper-left 3 × 3 block holds
			// the quadratic terms, and its last row and column hold the linear terms and the
			// constant.
			var nonHomogeneTerms = new DenseMatrix(4, 4);
			nonHomogeneTerms.At(0, 0, aaabbbccc[0]);
			nonHomogeneTerms.At(1, 0, aaabbbccc[3]);
			nonHomogeneTerms.At(2, 0, aaabbbccc[4]);
			nonHomogeneTerms.At(3, 0, aaabbbccc[6]);
			nonHomogeneTerms.At(0, 1, aaabbbccc[3]);
			nonHomogeneTerms.At(1, 1, aaabbbccc[1]);
			nonHomogeneTerms.At(2, 1, aaabbbccc[5]);
			nonHomogeneTerms.At(3, 1, aaabbbccc[7]);
			nonHomogeneTerms.At(0, 2, aaabbbccc[4]);
			nonHomogeneTerms.At(1, 2, aaabbbccc[5]);
			nonHomogeneTerms.At(2, 2, aaabbbccc[2]);
			nonHomogeneTerms.At(3, 2, aaabbbccc[8]);
			nonHomogeneTerms.At(0, 3, aaabbbccc[6]);
			nonHomogeneTerms.At(1, 3, aaabbbccc[7]);
			nonHomogeneTerms.At(2, 3, aaabbbccc[8]);
			nonHomogeneTerms.At(3, 3, aaabbbccc[9]);
			var B = (Matrix<double>)nonHomogeneTerms.SubMatrix(0, 3, 0, 3);
			var b = aaabbbccc.SubVector(6, 3);
			// Negated so the solve of (-B)·c = b gives the centre.
			var Bb = B.Multiply(-1);
			return Bb.QR(QRMethod.Thin).Solve(b).ToArray();
		}

		/// <summary>
		/// Fits a plane in 3 dimensions to the rotational centers.
		/// </summary>
		/// <param name="normalVec">The normal vector of the plane, normalized to 1.</param>
		/// <param name="d">The distance of the plane to the world origin.</param>
		/// <param name="angleToUnitZ">The angle of the plane to (0|0|1)</param>
		public void FitPlane(out Vector<double> normalVec, out double d, out double angleToUnitZ)
		{
			// Each row is a homogeneous focus point [x y z 1]. The last row of Vᵀ (the right
			// singular vector of the smallest singular value) holds the four plane coefficients
			// that best satisfy rows·coefficients = 0.
			var count = CalibrationCount;
			var pointCoordinates = new DenseMatrix(count, 4);

			for (int idx = 0; idx < count; idx++)
			{
				double[] zii = GetCalibratedMatrix(idx).GetFocusPoint().ToArray();
				pointCoordinates.At(idx, 0, zii[0]);
				pointCoordinates.At(idx, 1, zii[1]);
				pointCoordinates.At(idx, 2, zii[2]);
				pointCoordinates.At(idx, 3, 1);
			}

			var normFactors = pointCoordinates.Svd().VT.Row(3);
			// Divides by the length of the first three coefficients, so the normal has unit length
			// and d is scaled by the same factor.
			var normFactor = normFactors.SubVector(0, 3).Norm(2.0);
			normalVec = new DenseVector(new[] { normFactors[0] / normFactor, normFactors[1] / normFactor, normFactors[2] / normFactor });
			d = normFactors[3] / normFactor;

			var unitZVec = new DenseVector(new[] { 0.0, 0.0, 1.0 });
			var cos = unitZVec.DotProduct(normalVec);
			// Flips the normal into the +z half-space, so the angle from Acos lies in [0, π/2].
			if (cos < 0)
			{
				normalVec *= -1;
				cos = unitZVec.DotProduct(normalVec);
			}
			angleToUnitZ = Math.Acos(cos);
		}

		/// <summary>
		/// Merges both sets sorted by key; where a key exists in both, the calibration matrix wins.
		/// </summary>
		public IList<IProjectionMatrix> GetMatrices()
		{
			var combined = new SortedList<long, IProjectionMatrix>(_original);
			foreach (var kvp in _generated)
			{
				if (!combined.ContainsKey(kvp.Key))
					combined.Add(kvp.Key, kvp.Value);
			}
			return combined.Values;
		}

		/// <summary>
		/// Runs the ellipse fit and returns only the centre, discarding the coefficients.
		/// </summary>
		public double[] CalculateCenterOfRotationShiftedDetector()
		{
			double[] param = new double[6];
			Logger.Debug($"Fitting ellipse to source positions...");
			return FitEllipse(out param);
		}

		/// <summary>
		/// This calculates the radius from the FS trajectory to the rotation center, that is the
		/// radius of the Fieldof-View when neglecting cone-angles.
		/// Idea:
		/// * draw a vector n between the detector center and the focal spot
		/// * draw the direction vector v from the focal spot to the source position of the right
		///	* border of the ROI.
		///	* take the normalized scalar product <n,v> as angle alpha,
		///	* multiply that with the length of n: this gives you the distance between focal spot and
		///	* the point where the line between focal spot and detector border hits the rotation center.
		/// * Do this for every single projection and get the average.
		/// </summary>
		/// <param name="rOuter"></param>
		/// <param name="rInner"></param>
		/// <param name="roi">The roi in the detector, outside of which the image values become 0</param>
		/// <param name="rotCent"></param>
		/// <param name="detRow"></param>
		public void CalculateFoVRadiusMidPlane(out double rOuter, out double rInner, IRoi roi, double[] rotCent = null, float detRow = -1.0f)
		{
			// Without a given centre, the ellipse centre is used.
			if (rotCent == null)
			{
				rotCent = CalculateCenterOfRotationShiftedDetector();
			}
			var cent = DenseVector.OfEnumerable(new[] { rotCent[0], rotCent[1] });
			//upper edge of roi
			int u_start = roi.X + roi.Width;
			//lower edge of roi
			int u_end = roi.X;
			if (detRow < 0)
			{
				// Defaults to the ROI middle row; integer division, so Y = 10 and Height = 101
				// give row 60.
				detRow = roi.Y + roi.Height / 2;
			}
			//find start and end points of lines inside roi
			double dist_end = 0;
			double dist_start = 0;
			int projCount = CalibrationCount;
			// For each calibration matrix, takes the rays to both ROI edges on that row and
			// rotates each ray's xy direction by 90° into a unit normal. The distance from the
			// rotation centre to the ray's line in the xy plane is then |normal · (focus -
			// centre)|.
			foreach (var matrix in _original)
			{
				var pmat = matrix.Value;
				var dir_end = pmat.GetDirToUV(u_start, detRow);
				var v_end = DenseVector.OfEnumerable(new[] { dir_end[1], -dir_end[0] }).Normalize(2);

				var dir_start = pmat.GetDirToUV(u_end, detRow);
				var v_start = DenseVector.OfEnumerable(new[] { dir_start[1], -dir_start[0] }).Normalize(2);

				var focusPoint = pmat.GetFocusPoint();
				var w = DenseVector.OfEnumerable(new[] { focusPoint[0], focusPoint[1] }) - cent;

				var d_end = Math.Abs(v_end.DotProduct(w));
				var d_start = Math.Abs(v_start.DotProduct(w));
				dist_end += d_end;
				dist_start += d_start;
			}
			// Divides by CalibrationCount, the number of matrices iterated above.
			rOuter = dist_end / projCount;
			rInner = dist_start / projCount;

			if (rOuter < rInner)
			{
				// Interlocked.Exchange stores rInner into rOuter and returns the old rOuter, which
				// becomes rInner. Example: rOuter 80 and rInner 120 become rOuter 120 and rInner
				// 80.
				rInner = Interlocked.Exchange(ref rOuter, rInner); //swap both: make sure rInner < rOuter
			}
			Logger.Debug($"FoV radius in mid plane: inner={rInner} outer={rOuter}");
		}

		/// <summary>
		/// Uses only the first calibration matrix. It casts rays through the principal-point column
		/// at rows vmin and vmax, turned to point towards the rotation centre. The larger z
		/// component is treated as the sine of the elevation angle, and the height is L·tan(alpha)
		/// above the centre z. Example: with sin 0.1, L0 = 600 and r = 100, tan ≈ 0.1005 gives
		/// about +60.3 at the central point and +50.25 at the rim.
		/// </summary>
		public void CalculateHeights(out double zPosCentralPoint, out double zPosRim, double r, double vmin, double vmax, double[] rotCent = null)
		{
			if (rotCent == null)
			{
				rotCent = CalculateCenterOfRotationShiftedDetector();
			}
			var mat = GetCalibratedMatrix(0);
			var uv0 = mat.GetU0V0();
			Logger.Debug($"uv0={uv0[0]},{uv0[1]}");
			var focus = mat.GetFocusPoint();
			var diff = DenseVector.OfEnumerable(rotCent) - focus;
			Logger.Debug($"diff={diff[0]},{diff[1]},{diff[2]}");
			var rayVec0 = mat.GetDirToUV(uv0[0], vmax);
			var rayVec1 = mat.GetDirToUV(uv0[0], vmin);
			Logger.Debug($"rayVec0={rayVec0}");
			Logger.Debug($"rayVec1={rayVec1}");

			// Direction vectors can point either way along the ray; this flip makes both face the
			// rotation centre, so their z signs are comparable.
			if (rayVec0.DotProduct(diff) < 0)
			{
				rayVec0 *= -1;
			}

			if (rayVec1.DotProduct(diff) < 0)
			{
				rayVec1 *= -1;
			}

			var maxV = Math.Max(rayVec0[2], rayVec1[2]);
			var alpha = Math.Abs(Math.Asin(maxV));
			var gamma = Math.Tan(alpha);
			var L0 = Math.Abs(diff.Norm(2));
			// The rim lies r closer to the focus than the central point along the same ray.
			var L1 = L0 - r;
			zPosCentralPoint = rotCent[2] + L0 * gamma;
			zPosRim = rotCent[2] + L1 * gamma;
			Logger.Debug($"alpha={alpha} vmax={vmax} r={r} L0={L0} L1={L1} posCentralPoint={zPosCentralPoint} posRim={zPosRim} uv0[1] {uv0[1]} rayVec0[2] {rayVec0[2]} rayVec1[2] {rayVec1[2]}");
		}

		/// <summary>
		/// Returns the cached matrix if this truncated key was requested or set before; otherwise
		/// it blends the neighbouring calibration matrices linearly, normalizes the result and
		/// caches it. Example: keys 100000 and 200000 with a request at 1.25 s give key 125000,
		/// weight 0.25, and 0.75·old + 0.25·new. At least two calibration matrices are needed.
		/// </summary>
		public IProjectionMatrix GetMatrix(double requestTimeStamp)
		{
			var longTimeStamp = (long)(requestTimeStamp * 100000);
			if (_generated.TryGetValue(longTimeStamp, out IProjectionMatrix value))
			{
				return value;
			}

			var oldIndex = (long)(StartTimeStamp * 100000);
			var newIndex = (long)(EndTimeStamp * 100000);
			try
			{
				// Take the nearest original keys at or below and strictly above the request, so a
				// request at a stored stamp gets that matrix (weight 1). If none exists, the stamp
				// derived from StartTimeStamp or EndTimeStamp stays in place.
				oldIndex = _original.Keys.Last(key => key <= longTimeStamp);
			}
			catch (Exception ee)
			{
				// Only the "no element" and null-source exceptions are swallowed; anything else is
				// rethrown.
				if (ee is ArgumentNullException || ee is InvalidOperationException) { }
				else { throw; }
			}
			try
			{
				newIndex = _original.Keys.First(key => key > longTimeStamp);
			}
			catch (Exception ee)
			{
				if (ee is ArgumentNullException || ee is InvalidOperationException) { }
				else { throw; }
			}
			// Outside the range both indices end on the same boundary key, and the code switches
			// to linear extrapolation from the two outer matrices. Before the first key, with keys
			// 100000 and 200000, a request at 0.5 s gives weight -0.5, so 1.5·first - 0.5·second.
			// After the last key, a request at 2.5 s gives weight 1.5 from the second-last matrix.
			double sum = longTimeStamp - oldIndex;
			if (oldIndex == newIndex) //Extrapolation!
			{
				// Matches only when StartTimeStamp converts back to exactly the first key.
				if (oldIndex == _original.ElementAt(0).Key) //Use first two values and use the next value of the second first (1st) index - 1
				{
					newIndex = _original.ElementAt(1).Key;
				}
				else if (oldIndex == _original.ElementAt(_original.Count - 1).Key)//Use last two values and use the index of the second last (_original.Count - 1) value +1
				{
					oldIndex = _original.ElementAt(_original.Count - 2).Key;
					sum = longTimeStamp - oldIndex;
				}
			}
			double divider = newIndex - oldIndex;
			sum /= divider;
			double oldsum = 1 - sum;
			var old = _original[oldIndex] as ProjectionMatrix;
			var newM = _original[newIndex] as ProjectionMatrix;
			value = oldsum * old + sum * newM;

			// The blended matrix is normalized before caching, so stored and returned values are
			// the same object.
			value.Normalize();
			// Caching makes later GetMatrix(int) positions shift, because generated entries are
			// addressed by sorted index.
			_generated.Add(longTimeStamp, value);
			return value;
		}

		/// <summary>
		/// Positional lookup in key order by walking the sorted set; an index outside
		/// 0..CalibrationCount-1 throws.
		/// </summary>
		public IProjectionMatrix GetCalibratedMatrix(int projNumber)
		{
			return _original.ElementAt(projNumber).Value;
		}

		/// <summary>
		/// Indexes the generated set, which includes every matrix cached by GetMatrix(double), not
		/// only those from SetMatrix.
		/// </summary>
		public IProjectionMatrix GetMatrix(int projNumber)
		{
			return _generated.ElementAt(projNumber).Value;
		}

		/// <summary>
		/// Returns a list snapshot, so later changes to the sets do not show in it.
		/// </summary>
		public IReadOnlyCollection<KeyValuePair<long, IProjectionMatrix>> GetStorage(bool original)
		{
			return original
				? _original.ToList()
				: _generated.ToList();
		}

		/// <summary>
		/// Widens the time range and adds to the generated set. Add throws on a key already
		/// present, including one cached by an earlier interpolation request at the same truncated
		/// stamp.
		/// </summary>
		public void SetMatrix(IProjectionMatrix pmat, double timeStamp)
		{
			StartTimeStamp = Math.Min(StartTimeStamp, timeStamp);
			EndTimeStamp = Math.Max(EndTimeStamp, timeStamp);

			var longTimeStamp = (long)(timeStamp * 100000);
			_generated.Add(longTimeStamp, pmat);
		}

		public string ToAdjustXML()
		{
			// Reports the calibration set, or the generated set when no calibration matrices
			// exist.
			var used = CalibrationCount == 0 ? _generated : _original;
			XElement root = new XElement("EoAdjustDataResult");
			root.Add(new XElement("RecordingDateTime", string.Format("{0:yyyyMMdd-HHmmss}", CalibrationDate)));
			root.Add(new XElement("AdjustParamKind", DEVICE_ADJUSTMENT.P2K_EO_ADJ_ID_3D_FIRST));
			// A mean quality of 0.7 or higher is reported as OK; anything lower is reported as an
			// error (the result set has no warning).
			if (QualityFactor >= 0.7)
			{
				root.Add(new XElement("AdjustResult", ADJUSTMENT_RESULT.P2K_EO_ADJ_RESULT_OK));
			}
			else
			{
				root.Add(new XElement("AdjustResult", ADJUSTMENT_RESULT.P2K_EO_ADJ_RESULT_ERROR));
			}
			root.Add(new XElement("Quality", QualityFactor));
			root.Add(new XElement("NoValid", NoValid));
			root.Add(new XElement("NoInvalid", NoInvalid));
			root.Add(new XElement("NoUnknown", NoUnknown));
			root.Add(new XElement("QualityFactors", used.Select(delegate (KeyValuePair<long, IProjectionMatrix> pmat)
			{
				// TimeStamp is the raw scaled long key, not seconds.
				return new XElement("ProjectionMatrix", new XAttribute("TimeStamp", pmat.Key), new XAttribute
					("QualityFactor", pmat.Value.QualityFactor));
			})));
			return root.ToString();
		}

		/// <summary>
		/// Applies the same detector shift and scale to every matrix in both sets.
		/// </summary>
		public void TranslateAndScale(float shiftU, float shiftV, float scaleU = 1f, float scaleV = 1f)
		{
			foreach (var key in _generated.Keys.ToArray())
			{
				var value = _generated[key];
				_generated[key].TranslateAndScale(shiftU, shiftV, scaleU, scaleV);
			}
			foreach (var key in _original.Keys.ToArray())
			{
				var value = _original[key];
				_original[key].TranslateAndScale(shiftU, shiftV, scaleU, scaleV);
			}
		}

		/// <summary>
		/// Measures the rotation swept between the first and last matrix around the given centre,
		/// using the generated set when it is not empty. Both focus-point azimuths are mapped to
		/// [0, 2π), and their difference start - end is wrapped. Results below π get 2π added, so
		/// the value lies in [π, 3π). Example: a start of 0.5 and an end of 0.2 give 0.3, returned
		/// as about 6.58.
		/// </summary>
		public float GetCoveredAngleRange(double[] rotCenter)
		{
			Tuple<long, IProjectionMatrix> startM;
			Tuple<long, IProjectionMatrix> stopM;
			if (GeneratedCount > 0)
			{
				var pmats = _generated.First();
				var pmatsOld = _generated.Last();
				startM = new Tuple<long, IProjectionMatrix>(pmats.Key, pmats.Value);
				stopM = new Tuple<long, IProjectionMatrix>(pmatsOld.Key, pmatsOld.Value);
			}
			else
			{
				var pmats = _original.First();
				var pmatsOld = _original.Last();
				startM = new Tuple<long, IProjectionMatrix>(pmats.Key, pmats.Value);
				stopM = new Tuple<long, IProjectionMatrix>(pmatsOld.Key, pmatsOld.Value);
			}

			var cor = DenseVector.OfArray(rotCenter);
			var st = startM.Item2.GetFocusPoint() - cor;
			var en = stopM.Item2.GetFocusPoint() - cor;

			double startA = Math.Atan2(st[1], st[0]);
			double endA = Math.Atan2(en[1], en[0]);
			if (startA < 0.0)
				startA += (float)(Math.PI * 2.0);
			if (endA < 0.0)
				endA += (float)(Math.PI * 2.0);
			var phi = fmod((float)((float)(Math.PI * 2.0) + startA - endA), (float)(Math.PI * 2.0));
			return phi < Math.PI ? phi + (float)(Math.PI * 2.0) : phi;
		}

		public void DoLightBarrierCorrection(double angleshift)
		{
			// A zero shift leaves all matrices untouched and skips the warning.
			if (angleshift == 0)
				return;
			foreach (var key in _original.Keys.ToArray())
			{
				_original[key].LightBarrierCorrection(angleshift);
			}

			if (_generated.Keys.Any())
			{
				new Logger("ProjectionMatrixStorage").Warn("Unexpectedly generated matrices exist, doing correction nevertheless");
				foreach (var key in _generated.Keys.ToArray())
				{
					_generated[key].LightBarrierCorrection(angleshift);
				}
			}
		}

		/// <summary>
		/// Copies matrix references, not copies, from the calibration set; Add throws if a key is
		/// already in the generated set.
		/// </summary>
		public void GenerateMatrices()
		{
			foreach (var kvp in _original)
			{
				_generated.Add(kvp.Key, kvp.Value);
			}
		}

		/// <summary>
		/// Floating remainder that keeps the dividend's sign: fmod(7, 3) = 1 and fmod(-7, 3) = -1.
		/// </summary>
		private float fmod(float dividend, float divisor)
		{
			return (float)((Math.Abs(dividend) - Math.Abs(divisor) * Math.Floor(Math.Abs(dividend) / Math.Abs(divisor))) * Math.Sign(dividend));
		}

		/// <summary>
		/// Parses a calibration blob into the calibration set. With preEO2, it tries the older
		/// reader first and falls back to the current format if that reader throws
		/// InvalidDataException. The current format is: a ushort ID, a 28-byte header, an int
		/// matrix count, then records of an int64 key, a double quality, an int32 element count and
		/// that many doubles.
		/// </summary>
		private void InterpretBlob(byte[] blob, bool preEO2 = false)
		{
			if (preEO2)
			{
				try
				{
					CalibID = ReadGeometricPreEO2(blob, out var projNum, out var projection_matrices, out var start_time_sync, out var end_time_sync);
					StartTimeStamp = start_time_sync;
					EndTimeStamp = end_time_sync;
					// Keys in the old format are evenly spaced from the start stamp, since only
					// start and end times are given.
					_timeStepOriginal = (long)((EndTimeStamp - StartTimeStamp) / (projNum - 1) * 100000);
					long timeStamp = (long)(StartTimeStamp * 100000);
					foreach (var matrix in projection_matrices)
					{
						_original.Add(timeStamp, matrix);
						timeStamp += _timeStepOriginal;
					}
					QualityFactor = 1;
					NoValid = projNum;
					NoInvalid = 0;
					NoUnknown = 0;
					return;
				}
				catch (InvalidDataException)
				{
					Logger.Warn("Not an pre EO2 calibration file, trying to read new format");
				}
			}
			var blobStream = new MemoryStream(blob, false);
			using (var bReader = new BinaryReader(blobStream))
			{
				CalibID = bReader.ReadUInt16();
				// This marker is what ToByteBlob writes when a light-barrier position is known; it
				// is followed by that position as a double and 16 padding bytes.
				int magicByte = bReader.ReadInt32();
				if (magicByte == 0x7F000001)
				{
					LBPositionRef = bReader.ReadDouble();
					bReader.BaseStream.Seek(4 * 4, SeekOrigin.Current);//16 Bytes
				}
				else
				{
					// Six more ints, so both branches consume the same 28 header bytes after the
					// ID.
					bReader.ReadInt32();
					bReader.ReadInt32();
					bReader.ReadInt32();
					bReader.ReadInt32();
					bReader.ReadInt32();
					bReader.ReadInt32();
				}

				int numProj = bReader.ReadInt32();
				if (numProj < 2)
				{
					throw new InvalidDataException($"Geometric calibrationfile should contain at least 2 matrices, here are: {numProj}");
				}
				// Reading stops early if the stream ends, but the average quality and NoValid
				// below still use the header count.
				for (int i = 0; blobStream.Position < blobStream.Length && i < numProj; i++)
				{
					long time = bReader.ReadInt64();
					double quality = bReader.ReadDouble();
					int count = bReader.ReadInt32();
					// Bounds the element count by the bytes left, so a corrupt count fails before
					// a large array is allocated.
					if (count < 0 || count > (blobStream.Length - blobStream.Position) / sizeof(double))
					{
						throw new InvalidDataException($"Geometric calibrationfile contains an invalid matrix element count: {count}");
					}
					var matrixData = new double[count];
					for (int idxIterator = 0; idxIterator < count; idxIterator++)
					{
						matrixData[idxIterator] = bReader.ReadDouble();
					}
					var proj = new ProjectionMatrix(matrixData, true);
					proj.QualityFactor = quality;
					QualityFactor += quality;
					// A duplicate key in the blob makes Add throw.
					_original.Add(time, proj);
					StartTimeStamp = Math.Min(StartTimeStamp, time * 1e-5);
					EndTimeStamp = Math.Max(EndTimeStamp, time * 1e-5);
				}
				// numProj is at least 2 here, so the divisor is never zero.
				_timeStepOriginal = (long)((EndTimeStamp - StartTimeStamp) / (numProj - 1) * 100000);
				QualityFactor /= numProj;
				NoValid = numProj;
				NoUnknown = 0;
				NoInvalid = 0;
			}
		}

		/// <summary>
		/// Serializes the generated set, not the calibration set, in the layout InterpretBlob
		/// reads. Call GenerateMatrices or SetMatrix first, or the count written is 0. A positive
		/// light-barrier position from the track data selects the marker header; otherwise the
		/// program parameters or zeros are written.
		/// </summary>
		public byte[] ToByteBlob(CTrackData trackData = null)
		{
			CProgPars progPars = trackData?.GetProgPars();
			double lbTransitionPos = trackData?.GetLBTransitionPos() ?? -1;
			Logger.Info("LBTransitionPos = {0}", lbTransitionPos);
			var blobStream = new MemoryStream();
			// leaveOpen keeps the memory stream usable after the writer is disposed, so its buffer
			// can be read below.
			using (var bWriter = new BinaryWriter(blobStream, System.Text.Encoding.Unicode, true))
			{
				bWriter.Write((ushort)CalibID);
				if (lbTransitionPos > 0)
				{
					bWriter.Write(0x7F000001); // special start marker because previous entries will be removed
					bWriter.Write(lbTransitionPos);
					bWriter.Write(0);
					bWriter.Write(0);
					bWriter.Write(0);
					bWriter.Write(0);
				}
				else if (progPars != null)
				{
					bWriter.Write(progPars.GetAct1Offset());
					bWriter.Write(progPars.GetAct2Offset());
					bWriter.Write(progPars.GetCirculationOffset());
					bWriter.Write(progPars.GetSensorTUOffset());
					bWriter.Write(progPars.GetDAlpha());
					bWriter.Write(progPars.GetDX());
					bWriter.Write(progPars.GetDY());
				}
				else
				{
					// Seven zero ints: 28 bytes, matching the reader's magic int plus six ints.
					bWriter.Write(0);
					bWriter.Write(0);
					bWriter.Write(0);
					bWriter.Write(0);
					bWriter.Write(0);
					bWriter.Write(0);
					bWriter.Write(0);
				}
				bWriter.Write(GeneratedCount);
				foreach (var kvp in GetStorage(false))
				{
					bWriter.Write(kvp.Key);
					bWriter.Write(kvp.Value.QualityFactor);
					var values = kvp.Value.MatrixDataRowWise();
					bWriter.Write(values.Length);
					foreach (var value in values)
					{
						bWriter.Write(value);
					}
				}
			}
			// Trimming the capacity to the length makes GetBuffer return exactly the written
			// bytes.
			blobStream.Capacity = (int)blobStream.Length;
			return blobStream.GetBuffer();
		}

		/// <summary>
		/// Function to create a blob for the pMats table in the database
		/// </summary>
		/// <returns></returns>
		public byte[] ExportProjectionMatrixList()
		{
			// Writes only the matrix count and the row-wise values, with no keys, quality or
			// per-matrix lengths, so readers must know the matrix size.
			var blobStream = new MemoryStream();
			using (var bWriter = new BinaryWriter(blobStream, System.Text.Encoding.Unicode, true))
			{
				bWriter.Write(GeneratedCount);
				foreach (var kvp in GetStorage(false))
				{
					var values = kvp.Value.MatrixDataRowWise();
					foreach (var value in values)
						bWriter.Write(value);
				}
			}
			blobStream.Capacity = (int)blobStream.Length;
			return blobStream.GetBuffer();
		}
	}
}
