using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using System.Xml.Schema;
using System.Xml.Serialization;
using MathNet.Numerics.LinearAlgebra;
using MathNet.Numerics.LinearAlgebra.Double;
using MathNet.Numerics.LinearAlgebra.Factorization;
using Evvovik.DataProcessing.Base.Exceptions;
using Evvovik.DataProcessing.Base.Interfaces;

namespace Evvovik.DataProcessing.Base.DataTypes
{
    /// <summary>
    /// A projection matrix provides the relation between a 3d point in the world coordinate system and it's projection to the 2d image on the detector.
    /// The Point in the world coordinate system get's multiplied by the projection matrix to retrieve the 2d position on the detector. The matrix is
    /// of dimensionality { 3} x { 4} and consists (in theory) of CMat * RMat * WTransMat where CMat consists of camera centered data
    /// (like fdd, skewParam, BildmittelPunktShiftU/V), RMat the rotation matrix and WTransMat the world coordinate system translation matrix.
    /// </summary>
    [XmlRoot(ElementName = "ProjectionMatrix")]
    public class ProjectionMatrix : IXmlSerializable, IProjectionMatrix
    {
        /// <summary>
        /// The matrix representing the projection data.
        /// </summary>
        private DenseMatrix _matrixData;

        /// <summary>
        /// Initializes a new instance of the <see cref="ProjectionMatrix"/> class. Row-major!
        /// </summary>
        /// <param name="matData">The mat data.</param>
        public ProjectionMatrix(double[] matData)
            : this(matData, true)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ProjectionMatrix"/> class.
        /// </summary>
        /// <param name="matData">The mat data.</param>
        /// <param name="rowmajor">if set to <c>true</c> [rowmajor].</param>
        public ProjectionMatrix(double[] matData, bool rowmajor)
        {
            if (matData == null)
            {
                throw new ArgumentNullException("matData");
            }
            if (matData.Length != 12)
            {
                throw new ArgumentException("Exactly 12 Elements needed for the matrix", "matData");
            }
            if (rowmajor)
            {
                _matrixData = new DenseMatrix(3, 4);
                _matrixData[0, 0] = matData[0];
                _matrixData[0, 1] = matData[1];
                _matrixData[0, 2] = matData[2];
                _matrixData[0, 3] = matData[3];
                _matrixData[1, 0] = matData[4];
                _matrixData[1, 1] = matData[5];
                _matrixData[1, 2] = matData[6];
                _matrixData[1, 3] = matData[7];
                _matrixData[2, 0] = matData[8];
                _matrixData[2, 1] = matData[9];
                _matrixData[2, 2] = matData[10];
                _matrixData[2, 3] = matData[11];
            }
            else
            {
                // The DenseMatrix array constructor takes column-major data: element k goes to row
                // k % 3, column k / 3.
                _matrixData = new DenseMatrix(3, 4, matData);
            }
            // Every public constructor ends by normalising, so new instances start in normalised
            // form.
            Normalize();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ProjectionMatrix"/> class.
        /// </summary>
        /// <param name="c00">The C00.</param>
        /// <param name="c01">The C01.</param>
        /// <param name="c02">The C02.</param>
        /// <param name="c03">The C03.</param>
        /// <param name="c10">The C10.</param>
        /// <param name="c11">The C11.</param>
        /// <param name="c12">The C12.</param>
        /// <param name="c13">The C13.</param>
        /// <param name="c20">The C20.</param>
        /// <param name="c21">The C21.</param>
        /// <param name="c22">The C22.</param>
        /// <param name="c23">The C23.</param>
        public ProjectionMatrix(double c00, double c01, double c02, double c03,
            double c10, double c11, double c12, double c13,
            double c20, double c21, double c22, double c23)
        {
            _matrixData = new DenseMatrix(3, 4);
            _matrixData[0, 0] = c00;
            _matrixData[0, 1] = c01;
            _matrixData[0, 2] = c02;
            _matrixData[0, 3] = c03;
            _matrixData[1, 0] = c10;
            _matrixData[1, 1] = c11;
            _matrixData[1, 2] = c12;
            _matrixData[1, 3] = c13;
            _matrixData[2, 0] = c20;
            _matrixData[2, 1] = c21;
            _matrixData[2, 2] = c22;
            _matrixData[2, 3] = c23;
            Normalize();
        }

        /// <summary>
        /// Creates a matrix from K, R and t
        /// </summary>
        /// <param name="matK">calibration matrix</param>
        /// <param name="matR">rotation matrix</param>
        /// <param name="vecT">translation vector</param>
        public ProjectionMatrix(double[] matK, double[] matR, double[] vecT)
        {
            // K and R are read column-major, the same layout that CalcKRT produces, so its outputs
            // can be passed straight back in.
            var k = new DenseMatrix(3, 3, matK);
            var r = new DenseMatrix(3, 3, matR);
            var tr = new DenseMatrix(3, 4); //RT
            //Put R in first three columns
            tr.SetSubMatrix(0, 3, 0, 3, r);
            //Put translation vector t in the 4th column
            tr.SetColumn(3, vecT);

            _matrixData = k * tr;
            Normalize();
        }


        /// <summary>
        /// Initializes a new instance of the <see cref="ProjectionMatrix"/> class.
        /// </summary>
        public ProjectionMatrix()
        {
            // The default matrix is [I | (0, 0, 1)], which already has a unit third row and a
            // positive determinant, so normalising leaves it unchanged.
            _matrixData = (DenseMatrix)DenseMatrix.Create(3, 4, (i, k) => 0);
            _matrixData[0, 0] = _matrixData[1, 1] = _matrixData[2, 2] = 1;
            _matrixData[2, 3] = 1; //vector at the end is called the translation vector
            Normalize();
        }

        private ProjectionMatrix(Matrix<double> matrix, bool normalize = true)
        {
            if (matrix.ColumnCount != 4 || matrix.RowCount != 3)
            {
                throw new ArgumentException("Passed Matrix is not a Projection Matrix", "matrix");
            }
            // The data is copied into a new DenseMatrix, so later changes to the argument do not
            // affect this instance.
            _matrixData = DenseMatrix.OfMatrix(matrix);
            if (normalize)
                Normalize();
        }

        private double _qualityFactor = -1;

        /// <summary>
        /// Gets or sets the quality factor of this calibration matrix.
        /// </summary>
        /// <value>
        /// The quality factor.
        /// </value>
        public double QualityFactor
        {
            get { return _qualityFactor; }
            set { _qualityFactor = value; }
        }

        /// <summary>
        /// Creates the specified camera offsets by calling <see cref="o:Create"/> with no roll and nick angles (0)
        /// </summary>
        /// <param name="focusPoint">The focus point.</param>
        /// <param name="detectorPoint">The detector point.</param>
        /// <param name="pixelSizeU">The pixel size U.</param>
        /// <param name="pixelSizeV">The pixel size V.</param>
        /// <param name="sensorWidth">Width of the sensor.</param>
        /// <param name="sensorHeight">Height of the sensor.</param>
        /// <param name="fdd">The FDD.</param>
        /// <returns></returns>
        public static ProjectionMatrix Create(double[] focusPoint, double[] detectorPoint, double pixelSizeU, double pixelSizeV, double sensorWidth, double sensorHeight, double fdd)
        {
            return Create(focusPoint, detectorPoint, pixelSizeU, pixelSizeV, sensorWidth, sensorHeight, fdd, 0, 0);
        }

        /// <summary>
        /// Creates a new ProjectionMatrix based on the given Input Arguments. Needed for the 3DStandardReconstruction.
        /// </summary>
        /// <param name="focusPoint">The focus point.</param>
        /// <param name="detectorPoint">The detector point.</param>
        /// <param name="pixelSizeU">The pixel size in mm in u-dimension of the pixel detector. For flat detectors mostly 200um for Voxel</param>
        /// <param name="pixelSizeV">The pixel size in mm in v-dimension of the pixel detector. For flat detectors mostly 200um for Voxel</param>
        /// <param name="sensorWidth">Width of the detector in pixels.</param>
        /// <param name="sensorHeight">Height of the detector in pixels.</param>
        /// <param name="fdd">The focus detector distance.</param>
        /// <param name="roll">The roll of this camera in radiant.</param>
        /// <param name="nick">The nick of this camera in radiant.</param>
        /// <returns>
        /// A new projection matrix will all given inputs taken into account.
        /// </returns>
        /// <exception cref="System.ArgumentNullException"></exception>
        /// <remarks>Base=Focus Point, Delta=Detector Point, Pixelsize=pixelSize</remarks>
        /// <seealso cref="http://de.wikipedia.org/wiki/Kameramatrix"/>
        public static ProjectionMatrix Create(double[] focusPoint, double[] detectorPoint, double pixelSizeU, double pixelSizeV, double sensorWidth, double sensorHeight, double fdd, double roll, double nick)
        {
            if ((focusPoint == null) || (detectorPoint == null))
            {
                throw new ArgumentNullException((focusPoint == null) ? "focusPoint" : "detectorPoint");
            }
            /*
             * Konstruiert eine Projektionsmatrix die aus der Realen Welt auf ein Array projiziert.
             * Ein Rueckschluss von der Projektionsmatrix auf ihre Eingabewerte ist sehr schwierig.
             * Dat Kameramodell ist nach dem deutschen Wikipedia "um und bei" dem Kameramodell nach Tsai
             * http://de.wikipedia.org/wiki/Kameramatrix
             */

            //Matrix zum Verschieben der Einheit | Absolut
            var wmat = (DenseMatrix)DenseMatrix.CreateIdentity(4);
            // Moves the focus point to the origin, so everything after this works in
            // focus-relative coordinates.
            wmat[0, 3] = -focusPoint[0];
            wmat[1, 3] = -focusPoint[1];
            wmat[2, 3] = -focusPoint[2];
            //Wird bei uns normal nicht benoetigt
            //Matrix fuer den Roll Winkel | Relativ und fraglich
            var wroll = (DenseMatrix)DenseMatrix.CreateIdentity(4);
            wroll[0, 0] = +Math.Cos(roll); //cos
            wroll[0, 2] = -Math.Sin(roll); //-sin
            wroll[2, 0] = +Math.Sin(roll); //+sin
            wroll[2, 2] = +Math.Cos(roll); //cos
            //Wird bei uns normal nicht benoetigt
            //Matrix fuer den Nick Winkel | Relativ und fraglich
            var wnick = (DenseMatrix)DenseMatrix.CreateIdentity(4);
            wnick[1, 1] = +Math.Cos(nick); //cos
            wnick[2, 2] = +Math.Cos(nick); //cos
            wnick[1, 2] = -Math.Sin(nick); //-sin
            wnick[2, 1] = +Math.Sin(nick); //+sin
            //Matrix zur Ausrichtung der "Kamera"
            //Die Projektionsmatrix orientiert sich auch nach der Ausrichtung (Winkel) des Detektors. (Hier: x-y-Ebene)
            var angle = Math.Atan2(detectorPoint[1] - (focusPoint[1]), detectorPoint[0] - (focusPoint[0]));
            var rmat = (DenseMatrix)DenseMatrix.CreateIdentity(4);
            rmat[0, 0] = +Math.Cos(angle);
            rmat[1, 0] = +Math.Sin(angle);
            rmat[0, 1] = +Math.Sin(angle);
            rmat[1, 1] = -Math.Cos(angle);
            //Kombination aus Verschiebung und den "Winkeln"
            var @delta = rmat * wroll * wnick * wmat;
            // Matrix zur Skalierung des Detektors (Bilderformat) | Absolut
            //Columns*pixelsize
            var base4 = (DenseMatrix)DenseMatrix.CreateIdentity(3);
            var sensorCenterU = 0.5 * sensorWidth * pixelSizeU;
            // This equals 0.5 * pixelSizeU * (sensorWidth - 1). Example: 1000 px at 0.2 mm gives
            // 100 - 0.1 = 99.9 mm, the centre of the middle pixel.
            base4[0, 2] = sensorCenterU - sensorCenterU / sensorWidth;
            // The v offset is the height difference between the focus point and the detector
            // point, in mm.
            base4[1, 2] = focusPoint[2] - detectorPoint[2];
            //Matrix zur Umrechnung in Pixel
            var base3 = (DenseMatrix)DenseMatrix.CreateIdentity(3);
            // Converts mm on the detector into pixels. A pixel size of 0 gives infinity.
            base3[0, 0] = 1 / pixelSizeU;
            base3[1, 1] = 1 / pixelSizeV;
            //Matrix, die die Matrizen in die gewollte Form bringt, bzw ein Nullromm zwischenschaltet
            var projectionMat = new DenseMatrix(3, 4);
            // Row 0 takes the rotated y, row 1 takes the rotated z, and the homogeneous row takes
            // the rotated x divided by fdd, which is the depth along the viewing direction.
            projectionMat[0, 1] = 1;
            projectionMat[1, 2] = 1;
            // fdd must be non-zero, otherwise this becomes infinity.
            projectionMat[2, 0] = 1 / fdd;
            var fact = base3 * base4 * projectionMat * @delta;
            // The result is written out column-wise and read back with rowmajor false, so the
            // element layout is kept. The constructor then normalises it.
            return new ProjectionMatrix(fact.ToColumnMajorArray(), false);
        }

        /// <summary>
        /// Creates a new ProjectionMatrix based on the given Input Arguments. Needed for the 3DStandardReconstruction.
        /// </summary>
        /// <param name="focusPointIn">The focus point in.</param>
        /// <param name="detectorPointIn">The detector point in.</param>
        /// <param name="pixelSizeU">The pixel size U.</param>
        /// <param name="pixelSizeV">The pixel size V.</param>
        /// <param name="sensorWidth">Width of the sensor.</param>
        /// <param name="sensorHeight">Height of the sensor.</param>
        /// <param name="fdd">The FDD.</param>
        /// <returns></returns>
        public static ProjectionMatrix Create(Point3D focusPointIn, Point3D detectorPointIn, float pixelSizeU, float pixelSizeV, float sensorWidth, float sensorHeight, float fdd)
        {
            return Create(focusPointIn, detectorPointIn, pixelSizeU, pixelSizeV, sensorWidth, sensorHeight, fdd, 0, 0);
        }

        /// <summary>
        /// Creates a new ProjectionMatrix based on the given Input Arguments. Needed for the 3DStandardReconstruction.
        /// </summary>
        /// <param name="focusPointIn">The focus point in.</param>
        /// <param name="detectorPointIn">The detector point in.</param>
        /// <param name="pixelSizeU">The pixel size U.</param>
        /// <param name="pixelSizeV">The pixel size V.</param>
        /// <param name="sensorWidth">Width of the sensor.</param>
        /// <param name="sensorHeight">Height of the sensor.</param>
        /// <param name="fdd">The FDD.</param>
        /// <param name="roll">The roll.</param>
        /// <param name="nick">The nick.</param>
        /// <returns></returns>
        /// <seealso cref="Create(double[], double[], double, double, double, double, double, double, double)"/>
        /// <exception cref="ArgumentNullException">
        /// </exception>
        public static ProjectionMatrix Create(Point3D focusPointIn, Point3D detectorPointIn, float pixelSizeU, float pixelSizeV, float sensorWidth, float sensorHeight, float fdd, float roll, float nick)
        {
            if ((focusPointIn == null) || (detectorPointIn == null))
            {
                throw new ArgumentNullException((focusPointIn == null) ? "focusPointIn" : "detectorPoint");
            }
            var focusPoint = new double[] { focusPointIn.X, focusPointIn.Y, focusPointIn.Z };
            var detectorPoint = new double[] { detectorPointIn.X, detectorPointIn.Y, detectorPointIn.Z };
            return Create(focusPoint, detectorPoint, pixelSizeU, pixelSizeV, sensorWidth, sensorHeight, fdd, roll, nick);
        }

        /// <summary>
        /// Implements the operator +.
        /// </summary>
        /// <param name="p1">The p1.</param>
        /// <param name="p2">The p2.</param>
        /// <returns>
        /// The result of the operator.
        /// </returns>
        /// <exception cref="System.ArgumentNullException"></exception>
        public static ProjectionMatrix operator +(ProjectionMatrix p1, ProjectionMatrix p2)
        {
            if ((p1 == null) || (p2 == null))
            {
                throw new ArgumentNullException((p1 == null) ? "p1" : "p2");
            }
            // Sums and differences are not renormalised, so the result keeps the raw element-wise
            // values.
            return new ProjectionMatrix(p1._matrixData.Add(p2._matrixData), false); //Already normalized
        }

        /// <summary>
        /// Implements the operator *.
        /// </summary>
        /// <param name="scalar">The scalar.</param>
        /// <param name="pm">The pm.</param>
        /// <returns>
        /// The result of the operator.
        /// </returns>
        /// <exception cref="System.ArgumentNullException"></exception>
        public static ProjectionMatrix operator *(double scalar, ProjectionMatrix pm)
        {
            if (pm == null)
            {
                throw new ArgumentNullException("pm");
            }
            // The scaled matrix is kept as is. Normalising would undo a positive scalar and the
            // sign of a negative one.
            return new ProjectionMatrix(pm._matrixData.Multiply(scalar), false); //No normalisation because of element-wise multiplication!
        }

        /// <summary>
        /// Implements the operator *.
        /// </summary>
        /// <param name="pm">The pm.</param>
        /// <param name="scalar">The scalar.</param>
        /// <returns>
        /// The result of the operator.
        /// </returns>
        /// <exception cref="System.ArgumentNullException"></exception>
        public static ProjectionMatrix operator *(ProjectionMatrix pm, double scalar)
        {
            if (pm == null)
            {
                throw new ArgumentNullException("pm");
            }
            return new ProjectionMatrix(pm._matrixData.Multiply(scalar), false); //No normalisation because of element-wise multiplication!
        }


        /// <summary>
        /// Implements the operator *.
        /// </summary>
        /// <param name="pm">The pm.</param>
        /// <param name="vector">The vector.</param>
        /// <returns>
        /// The result of the operator.
        /// </returns>
        /// <exception cref="System.ArgumentNullException"></exception>
        public static double[] operator *(ProjectionMatrix pm, double[] vector)
        {
            if (pm == null)
            {
                throw new ArgumentNullException("pm");
            }
            // The vector must have 4 entries (homogeneous), otherwise the library multiply throws.
            // Unlike Project, no 1 is appended here.
            var vecMem = DenseVector.OfEnumerable(vector);
            return pm._matrixData.Multiply(vecMem).ToArray();
        }

        /// <summary>
        /// Implements the operator *.
        /// </summary>
        /// <param name="pm">The pm.</param>
        /// <param name="matrix">The matrix.</param>
        /// <returns>
        /// The result of the operator.
        /// </returns>
        /// <exception cref="System.ArgumentNullException">pm</exception>
        public static ProjectionMatrix operator *(ProjectionMatrix pm, Matrix<double> matrix)
        {
            if (pm == null)
            {
                throw new ArgumentNullException("pm");
            }
            // The result stays 3x4 only if the matrix is 4x4. Any other shape makes the private
            // constructor throw. Unlike + and -, this result is normalised.
            return new ProjectionMatrix(pm._matrixData.Multiply(matrix));
        }

        /// <summary>
        /// Implements the operator -.
        /// </summary>
        /// <param name="p1">The p1.</param>
        /// <param name="p2">The p2.</param>
        /// <returns>
        /// The result of the operator.
        /// </returns>
        /// <exception cref="System.ArgumentNullException"></exception>
        public static ProjectionMatrix operator -(ProjectionMatrix p1, ProjectionMatrix p2)
        {
            if ((p1 == null) || (p2 == null))
            {
                throw new ArgumentNullException((p1 == null) ? "p1" : "p2");
            }
            return new ProjectionMatrix(p1._matrixData.Subtract(p2._matrixData), false); //Already normalized
        }

        /// <summary>
        /// Parses the old vol0 file.
        /// </summary>
        /// <param name="xmlStr">The XML string.</param>
        /// <returns>Returns a list of projection matrices parsed from the old file content.</returns>
        /// <exception cref="Evvovik.DataProcessing.Base.Exceptions.DataProcessingException">
        /// Incorrect number of LibParams tags: 1 expected but {0} found
        /// or
        /// Incorrect number of ProjectionMatrices tags: 1 expected but {0} found
        /// </exception>
        public static ProjectionMatrix[] ParseOldVol0File(string xmlStr)
        {
            // Only direct children of the root are searched, and exactly one LibParams element is
            // required.
            var libparams = XDocument.Parse(xmlStr).Root.Elements().Where(x => x.Name == "LibParams");
            if (libparams.Count() != 1)
            {
                throw new DataProcessingException(String.Format("Incorrect number of LibParams tags: 1 expected but {0} found", libparams.Count()));
            }
            var pmTag = libparams.First().Elements().Where(x => x.Name == "ProjectionMatrices");
            if (pmTag.Count() != 1)
            {
                throw new DataProcessingException(String.Format("Incorrect number of ProjectionMatrices tags: 1 expected but {0} found", pmTag.Count()));
            }
            var pmParams = pmTag.First();
            var projMatrices = new List<ProjectionMatrix>();
            // Each ArrayOfDouble element becomes one matrix, in document order. If there are none,
            // the result is an empty array.
            foreach (var matrix in pmParams.Elements().Where(x => x.Name == "ArrayOfDouble"))
            {
                projMatrices.Add(ParseOldProjectionMatrix(matrix));
            }
            return projMatrices.ToArray();
        }

        /// <summary>
        /// Value at Position
        /// </summary>
        /// <param name="row">Row Index 0..2</param>
        /// <param name="col">Column Index 0..3</param>
        /// <returns>The value at position</returns>
        public double At(int row, int col)
        {
            // Indices are checked explicitly so that the error message names the 3x4 shape.
            if (row >= 0 && row < 3 && col >= 0 && col < 4)
            {
                return _matrixData[row, col];
            }
            throw new IndexOutOfRangeException(String.Format("({0},{1}) is not an element of a 3x4 Matrix", row, col));
        }

        /// <summary>
        /// Calculates the K RT.
        /// </summary>
        /// <param name="matK">The mat K.</param>
        /// <param name="matR">The mat R.</param>
        /// <param name="vecT">The vec T.</param>
        public void CalcKRT(out double[] matK, out double[] matR, out double[] vecT)
        {
            var projMatrix = (Matrix<Double>)DenseMatrix.OfMatrix(_matrixData.SubMatrix(0, 3, 0, 3));
            // With M = K*R and R orthonormal, M*M^T equals K*K^T. Dividing by the (2,2) entry
            // scales this so that K has a 1 in its bottom-right corner.
            var mat2T = projMatrix * projMatrix.Transpose();
            mat2T = mat2T.Divide(mat2T.At(2, 2));
            var matk = (Matrix<Double>)DenseMatrix.CreateIdentity(3);
            matk.At(0, 2, mat2T.At(0, 2));
            matk.At(1, 2, mat2T.At(1, 2));
            // These entries are read off K*K^T for an upper-triangular K, from the bottom right to
            // the top left. A negative value under a square root gives NaN.
            matk.At(1, 1, Math.Sqrt(mat2T.At(1, 1) - matk.At(1, 2) * matk.At(1, 2))); //TSAI UND SO
            matk.At(0, 1, (mat2T.At(0, 1) - matk.At(0, 2) * matk.At(1, 2)) / matk.At(1, 1));
            matk.At(0, 0, Math.Sqrt(mat2T.At(0, 0) - matk.At(0, 2) * matk.At(0, 2) - matk.At(0, 1) * matk.At(0, 1)));
            // This solves K*X = M, so X is [R|t] up to scale.
            var tmpMat = matk.QR(QRMethod.Thin).Solve(_matrixData);
            // Rescaling makes the first column of R unit length, which fixes the scale of both R
            // and t.
            var normK00 = 1 / tmpMat.Column(0).Norm(2);
            tmpMat = tmpMat.Multiply(normK00);
            var matr = DenseMatrix.OfMatrix(tmpMat.SubMatrix(0, 3, 0, 3));
            var projVec = DenseVector.OfVector(tmpMat.Column(3));
            // All three outputs are column-major, matching what the K, R, t constructor expects.
            matK = matk.ToColumnMajorArray();
            matR = matr.ToColumnMajorArray();
            vecT = projVec.ToArray();
        }

        /// <summary>
        /// Gets values for given column.
        /// </summary>
        /// <param name="col">The col.</param>
        /// <returns>Column of matrix</returns>
        public double[] GetColumn(int col)
        {
            // No range check is done here, so an invalid index throws from the library instead.
            return _matrixData.Column(col).ToArray();
        }

        /// <summary>
        /// Returns the calculated fdd for the given scaling between source and detector. Solve intercept theorum.
        /// </summary>
        /// <param name="pxSize">Scaling of pixels, in [mm].</param>
        public double GetFocusDetectorDistance(float pxSize)
        {
            double[] matK, matR, vecT;
            CalcKRT(out matK, out matR, out vecT);
            // matK[0] is K(0,0), the focal length in pixels. Example: 5000 px times 0.2 mm gives
            // an fdd of 1000 mm.
            return matK[0] * pxSize;
        }

        /// <summary>
        /// return the calculated focus point from projection matrix
        /// </summary>
        /// <returns></returns>
        public DenseVector GetFocusPoint()
        {
            // The focus point c is the point that projects to (0, 0, 0), that is, the solution of
            // M3x3 * c = -m4, where m4 is the fourth column.
            var r = DenseMatrix.OfMatrix(_matrixData.SubMatrix(0, 3, 0, 3));
            var t = -1.0*DenseMatrix.OfMatrix(_matrixData.SubMatrix(0, 3, 3, 1));
            var c = r.QR(QRMethod.Thin).Solve(t);
            return DenseVector.OfVector(c.Column(0));
        }

        /// <summary>
        /// Returns the internal representation as dense matrix datatype
        /// </summary>
        public DenseMatrix GetMatrix()
        {
            // This returns the internal instance, not a copy, so changes made through it change
            // this object.
            return _matrixData;
        }

        /// <summary>
        /// Gets all values of a given row.
        /// </summary>
        /// <param name="row">index of the row desired</param>
        /// <returns>An array with contents of the requested row</returns>
        public double[] GetRow(int row)
        {
            return _matrixData.Row(row).ToArray();
        }

        /// <summary>
        /// Gets the schema.
        /// </summary>
        /// <returns></returns>
        public XmlSchema GetSchema()
        {
            return null;
        }

        /// <summary>
        /// Returns the matrix as column vector packed array
        /// </summary>
        public double[] MatrixDataColWise()
        {
            return _matrixData.ToColumnMajorArray();
        }

        /// <summary>
        /// Returns the matrix as row vector packed array
        /// </summary>
        public double[] MatrixDataRowWise()
        {
            return _matrixData.ToRowMajorArray(); ;
        }

        /// <summary>
        /// Normalizes this instance.
        /// </summary>
        public void Normalize()
        {
            // Only the left 3x3 block decides the factor, but the whole 3x4 matrix is scaled by
            // it. Afterwards the third row of that block has unit length and a non-negative
            // determinant.
            var actualMat = DenseMatrix.OfMatrix(_matrixData.SubMatrix(0, 3, 0, 3));
            var factor = 1.0;
            // Example: if the third row of the block is (0, 0, 2), the factor is 0.5, so every
            // element, translation column included, is halved.
            var vectorThreeNorm = actualMat.Row(2).Norm(2);
            // If the third row is all zeros, the scale is left alone and only the sign can change.
            if (vectorThreeNorm != 0)
            {
                factor /= vectorThreeNorm;
            }
            // A negative determinant flips the sign of the whole matrix. This leaves the projected
            // pixel unchanged, because (u, v, w) and (-u, -v, -w) divide out to the same point.
            if (actualMat.Determinant() < 0.0)
            {
                factor *= -1.0;
            }
            if (factor != 1.0)
            {
                _matrixData = DenseMatrix.OfMatrix(_matrixData.Multiply(factor));
            }
        }

        /// <summary>
        /// Projects the specified vector.
        /// </summary>
        /// <param name="vector">The vector.</param>
        /// <returns>vector projected by matrix</returns>
        /// <exception cref="System.ArgumentException">Size is not 3. - vector</exception>
        public double[] Project(double[] vector)
        {
            if (vector == null || vector.Length != 3) //It is of course 3 because of Vector3
            {
                throw new ArgumentException("Size is not 3.", "vector");
            }
            // A 1 is appended as the homogeneous coordinate. The returned (u, w, ...) triple must
            // be divided by its third element to get pixel coordinates.
            var value = new[] { vector[0], vector[1], vector[2], 1.0 };
            var vecMem = DenseVector.OfEnumerable(value);
            return _matrixData.Multiply(vecMem).ToArray();
        }

        /// <summary>
        /// Reads the XML.
        /// </summary>
        /// <param name="reader">The reader.</param>
        /// <exception cref="System.ArgumentNullException">reader</exception>
        public void ReadXml(XmlReader reader)
        {
            if (reader == null)
            {
                throw new ArgumentNullException("reader");
            }
            reader.MoveToContent();
            QualityFactor = Convert.ToDouble(reader.GetAttribute("QualityFactor"), CultureInfo.InvariantCulture);
            reader.ReadStartElement();
            // ReadElementContentAsDouble only accepts the named element at the current position,
            // so the file must list c00 to c23 in exactly this row-major order. The values read
            // are not normalised.
            _matrixData[0, 0] = reader.ReadElementContentAsDouble("c00", string.Empty);
            _matrixData[0, 1] = reader.ReadElementContentAsDouble("c01", string.Empty);
            _matrixData[0, 2] = reader.ReadElementContentAsDouble("c02", string.Empty);
            _matrixData[0, 3] = reader.ReadElementContentAsDouble("c03", string.Empty);
            _matrixData[1, 0] = reader.ReadElementContentAsDouble("c10", string.Empty);
            _matrixData[1, 1] = reader.ReadElementContentAsDouble("c11", string.Empty);
            _matrixData[1, 2] = reader.ReadElementContentAsDouble("c12", string.Empty);
            _matrixData[1, 3] = reader.ReadElementContentAsDouble("c13", string.Empty);
            _matrixData[2, 0] = reader.ReadElementContentAsDouble("c20", string.Empty);
            _matrixData[2, 1] = reader.ReadElementContentAsDouble("c21", string.Empty);
            _matrixData[2, 2] = reader.ReadElementContentAsDouble("c22", string.Empty);
            _matrixData[2, 3] = reader.ReadElementContentAsDouble("c23", string.Empty);
            reader.ReadEndElement();
        }

        /// <summary>
        /// Scales the specified matrix.
        /// </summary>
        /// <param name="scaleU">The scale U.</param>
        /// <param name="scaleV">The scale V.</param>
        public void Scale(float scaleU, float scaleV)
        {
            var scalingMatrix = new DenseMatrix(3, 3);
            scalingMatrix[0, 0] = scaleU;
            scalingMatrix[1, 1] = scaleV;
            scalingMatrix[2, 2] = 1;
            // A zero on the diagonal makes the third row of the result depend only on the old
            // third row, which is kept. No renormalisation is done here.
            _matrixData = scalingMatrix * _matrixData;
        }

        /// <summary>
        /// Sets the value given at the given position.
        /// </summary>
        /// <param name="row">Row Index 0..2</param>
        /// <param name="col">Column Index 0..3</param>
        /// <param name="value">Value.</param>
        /// <exception cref="System.IndexOutOfRangeException"></exception>
        public void Set(int row, int col, double value)
        {
            if (row >= 0 && row < 3 && col >= 0 && col < 4)
            {
                _matrixData[row, col] = value;
                return;
            }
            throw new IndexOutOfRangeException(String.Format("({0},{1}) is not an element of a 3x4 Matrix", row, col));
        }

        /// <summary>
        /// Returns a <see cref="System.String" /> that represents this instance.
        /// </summary>
        /// <returns>
        /// A <see cref="System.String" /> that represents this instance.
        /// </returns>
        public override string ToString()
        {
            return _matrixData.ToString(null, null);
        }

        /// <summary>
        /// Translates the specified matrix.
        /// </summary>
        /// <param name="shiftU">The shift U.</param>
        /// <param name="shiftV">The shift V.</param>
        public void Translate(float shiftU, float shiftV)
        {
            var shift = (DenseMatrix)DenseMatrix.CreateIdentity(3);
            shift[0, 2] = shiftU;
            shift[1, 2] = shiftV;
            // Adding multiples of the third row to rows 0 and 1 leaves the third row and the
            // determinant unchanged, so a normalised matrix stays normalised.
            _matrixData = shift * _matrixData;
        }

        /// <summary>
        /// Translates and scales the specified matrix. Order: translation then scaling
        /// </summary>
        /// <param name="scaleU">The scale U.</param>
        /// <param name="scaleV">The scale V.</param>
        /// <param name="shiftU">The shift U.</param>
        /// <param name="shiftV">The shift V.</param>
        public void TranslateAndScale(float scaleU, float scaleV, float shiftU, float shiftV)
        {
            // The combined transform maps pixel u to scaleU*u + shiftU. Example: u = 10, scaleU =
            // 2, shiftU = 5 gives 25.
            var transformMat = new DenseMatrix(3, 3);
            transformMat[0, 0] = scaleU;
            transformMat[1, 1] = scaleV;
            transformMat[2, 2] = 1;
            transformMat[0, 2] = shiftU;
            transformMat[1, 2] = shiftV;
            _matrixData = transformMat * _matrixData;
        }

        /// <summary>
        /// Writes to the xml writer
        /// </summary>
        /// <param name="writer">The writer.</param>
        /// <exception cref="System.ArgumentNullException">writer</exception>
        public void WriteXml(XmlWriter writer)
        {
            if (writer == null)
            {
                throw new ArgumentNullException("writer");
            }
            // The invariant culture keeps the decimal point culture-independent, which matches the
            // way ReadXml parses it.
            writer.WriteAttributeString("QualityFactor", QualityFactor.ToString(CultureInfo.InvariantCulture));
            writer.WriteElementString("c00", _matrixData[0, 0].ToString(CultureInfo.InvariantCulture));
            writer.WriteElementString("c01", _matrixData[0, 1].ToString(CultureInfo.InvariantCulture));
            writer.WriteElementString("c02", _matrixData[0, 2].ToString(CultureInfo.InvariantCulture));
            writer.WriteElementString("c03", _matrixData[0, 3].ToString(CultureInfo.InvariantCulture));
            writer.WriteElementString("c10", _matrixData[1, 0].ToString(CultureInfo.InvariantCulture));
            writer.WriteElementString("c11", _matrixData[1, 1].ToString(CultureInfo.InvariantCulture));
            writer.WriteElementString("c12", _matrixData[1, 2].ToString(CultureInfo.InvariantCulture));
            writer.WriteElementString("c13", _matrixData[1, 3].ToString(CultureInfo.InvariantCulture));
            writer.WriteElementString("c20", _matrixData[2, 0].ToString(CultureInfo.InvariantCulture));
            writer.WriteElementString("c21", _matrixData[2, 1].ToString(CultureInfo.InvariantCulture));
            writer.WriteElementString("c22", _matrixData[2, 2].ToString(CultureInfo.InvariantCulture));
            writer.WriteElementString("c23", _matrixData[2, 3].ToString(CultureInfo.InvariantCulture));
        }

        private static ProjectionMatrix ParseOldProjectionMatrix(System.Xml.Linq.XElement matrix)
        {
            var invC = CultureInfo.InvariantCulture;
            // The values are parsed with the invariant culture and must number exactly 12 in
            // row-major order, otherwise the constructor throws ArgumentException.
            return new ProjectionMatrix(matrix.Elements().Where(x => x.Name == "double").Select(x => double.Parse(x.Value, invC)).ToArray());
        }
    }
}
