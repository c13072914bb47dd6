/*
 * Holds the reconstruction inputs for one panoramic dataset as parallel float arrays (focal
 * points, sensor points, twelve arrays that together hold one 3x4 projection matrix per index, and
 * the global and local autofocus grids) plus scalar geometry, version and type fields. The sized
 * constructor allocates every array from the given counts and records those counts. The
 * parameterless one leaves every array null, so they must be assigned before the indexed accessors
 * are used. Get and Set methods read or write one index across the matching parallel arrays,
 * converting to and from Point2D, Point3D and ProjectionMatrix. Equals compares the arrays element
 * by element and then the scalar fields, and ToString prints only the scalars.
 */
using System;
using System.Text;
using System.Collections.Generic;

using Evvovik.Acquisition.Common.Defines;
using Evvovik.Acquisition.Common.Defines.Media;

namespace Evvovik.DataProcessing.Base.DataTypes
{

    /// <summary>
    /// Plain data holder marked serializable, so every auto-property's backing field, arrays
    /// included, goes into the serialized form. Nothing here keeps the array lengths, the Number...
    /// counts and the grid sizes in step after construction; all of them have public setters and
    /// can be replaced independently.
    /// </summary>
    [Serializable()]
    public class FFPanRecoData
    {


        /// <summary>
        /// Mesh variant stored in Type. An instance whose Type is never set holds the first member,
        /// Z_CORRECTED, because an enum field defaults to the member with value 0.
        /// </summary>
        public enum MeshType
        {
            Z_CORRECTED,
            Z_NON_CORRECTED_MIN,
            Z_NON_CORRECTED_MAX,
            Z_CONSTANT,
            Z_UNDEFINED
        }

        /// <summary>
        /// Allocates each array at its final length so the index-based setters can fill it in
        /// place. All elements start at 0. A negative count or a negative grid product makes the
        /// array creation throw. The grid arrays are flat with X*Y entries, and nothing here fixes
        /// the order in which cells map to indices.
        /// </summary>
        public FFPanRecoData(int numberOfFocalPoints,
                             int numberOfProjectionMatrices,
                             int numberOfSensorPoints,
                             int globalAFGridSizeX,
                             int globalAFGridSizeY,
                             int localAFGridSizeX,
                             int localAFGridSizeY)
        {
            // FocalPoints_X and FocalPoints_Y run in parallel. Index i of both together forms the
            // focal point that GetFocalPoint returns.
            FocalPoints_X = new float[numberOfFocalPoints];
            FocalPoints_Y = new float[numberOfFocalPoints];

            // The three sensor arrays share one index, so index i across X, Y and Z forms one
            // Point3D for GetSensorPoint and SetSensorPoint.
            SensorPoints_X = new float[numberOfSensorPoints];
            SensorPoints_Y = new float[numberOfSensorPoints];
            SensorPoints_Z = new float[numberOfSensorPoints];

            // Twelve arrays stand for one 3x4 matrix per index. Prc holds row r, column c, which
            // matches the At(r, c) mapping used by SetImageProjectionMatrix. For example, P13[5]
            // is row 1, column 3 of matrix 5.
            P00 = new float[numberOfProjectionMatrices];
            P01 = new float[numberOfProjectionMatrices];
            P02 = new float[numberOfProjectionMatrices];
            P03 = new float[numberOfProjectionMatrices];
            P10 = new float[numberOfProjectionMatrices];
            P11 = new float[numberOfProjectionMatrices];
            P12 = new float[numberOfProjectionMatrices];
            P13 = new float[numberOfProjectionMatrices];
            P20 = new float[numberOfProjectionMatrices];
            P21 = new float[numberOfProjectionMatrices];
            P22 = new float[numberOfProjectionMatrices];
            P23 = new float[numberOfProjectionMatrices];

            // The global grid gets three arrays of X*Y entries each. For example, an 8 by 5 grid
            // gives 40 elements in each of RelX, RelY and Value.
            GlobalAutoFocusRelX = new float[globalAFGridSizeX * globalAFGridSizeY];
            GlobalAutoFocusRelY = new float[globalAFGridSizeX * globalAFGridSizeY];
            GlobalAutoFocusValue = new float[globalAFGridSizeX * globalAFGridSizeY];
            
            // The local grid follows the same layout with its own size. For example, a 4 by 4
            // local grid gives 16 elements in each array.
            LocalAutoFocusRelX = new float[localAFGridSizeX * localAFGridSizeY];
            LocalAutoFocusRelY = new float[localAFGridSizeX * localAFGridSizeY];
            LocalAutoFocusValue = new float[localAFGridSizeX * localAFGridSizeY];

            // The counts are stored separately from the arrays. They equal the array lengths only
            // right after this constructor, because both can be reassigned later. Equals and
            // ToString read these stored values, not the lengths.
            NumberOfProjectionMatrices = numberOfProjectionMatrices;
            NumberOfFocalPoints = numberOfFocalPoints;
            GlobalAFGridSizeX = globalAFGridSizeX;
            GlobalAFGridSizeY = globalAFGridSizeY;
            LocalAFGridSizeX = localAFGridSizeX;
            LocalAFGridSizeY = localAFGridSizeY;
            // The products are computed again here instead of being read back from an array
            // length. With 8 by 5, NumberOfGlobalAutofocusData becomes 40.
            NumberOfGlobalAutofocusData = (globalAFGridSizeX * globalAFGridSizeY);
            NumberOfLocalAutofocusData = (localAFGridSizeX * localAFGridSizeY);
            NumberOfSensorPoints = numberOfSensorPoints;
        }

        /// <summary>Parameterless FFPanRecoData ctor</summary>
        public FFPanRecoData() { }

        /// <summary>
        /// The six ...Version integers are compared one by one in Equals and printed at the end of
        /// ToString. Nothing else in this class reads them.
        /// </summary>
        public int ApplyAFResults2MeshVersion { get; set; }
        public int BasicPointsInterpolationVersion { get; set; }
        public int BasicPointsSamplingVersion { get; set; }
        public int BasicPointsVersion { get; set; }
        /// <summary>
        /// DiaphragmSigma and the other float scalars are compared in Equals with exact float
        /// equality.
        /// </summary>
        public float DiaphragmSigma { get; set; }
        /// <summary>
        /// When the object is built with the parameterless constructor, this array and every other
        /// array property starts null. GetFocalPoint and SetFocalPoint then throw
        /// InvalidOperationException.
        /// </summary>
        public float[] FocalPoints_X { get; set; }
        public float[] FocalPoints_Y { get; set; }
        public int FocalPointsVersion { get; set; }
        public float FocusDetectorDistance { get; set; }
        public int GlobalAFGridSizeX { get; set; }
        public int GlobalAFGridSizeY { get; set; }
        public int GlobalAFMesh2LocalMeshAdjustmentVersion { get; set; }
        public float[] GlobalAutoFocusRelX { get; set; }
        public float[] GlobalAutoFocusRelY { get; set; }
        public float[] GlobalAutoFocusValue { get; set; }
        /// <summary>
        /// JawRegion, ProgramType and TmjAngle all share the type P2K_EO_FCTID_TYPE. ToString
        /// prints all three by name, but Equals compares none of them.
        /// </summary>
        public P2K_EO_FCTID_TYPE JawRegion { get; set; }
        /// <summary>
        /// JawType takes part in Equals, and ToString prints it.
        /// </summary>
        public JawType JawType { get; set; }
        public int LocalAFGridSizeX { get; set; }
        public int LocalAFGridSizeY { get; set; }
        public float[] LocalAutoFocusRelX { get; set; }
        public float[] LocalAutoFocusRelY { get; set; }
        public float[] LocalAutoFocusValue { get; set; }
        public int NumberOfFocalPoints { get; set; }
        public int NumberOfGlobalAutofocusData { get; set; }
        public int NumberOfLocalAutofocusData { get; set; }
        public int NumberOfProjectionMatrices { get; set; }
        public int NumberOfSensorPoints { get; set; }
        public float[] P00 { get; set; }
        public float[] P01 { get; set; }
        public float[] P02 { get; set; }
        public float[] P03 { get; set; }
        public float[] P10 { get; set; }
        public float[] P11 { get; set; }
        public float[] P12 { get; set; }
        public float[] P13 { get; set; }
        public float[] P20 { get; set; }
        public float[] P21 { get; set; }
        public float[] P22 { get; set; }
        public float[] P23 { get; set; }
        /// <summary>
        /// PartImage is compared in Equals and printed, but no method in this class interprets it.
        /// </summary>
        public int PartImage { get; set; }
        public float PixelSize { get; set; }
        public P2K_EO_FCTID_TYPE ProgramType { get; set; }
        /// <summary>
        /// The four RadiatedArea bounds are separate integers. No code here checks that Start is at
        /// most End.
        /// </summary>
        public int RadiatedAreaXEnd { get; set; }
        public int RadiatedAreaXStart { get; set; }
        public int RadiatedAreaYEnd { get; set; }
        public int RadiatedAreaYStart { get; set; }
        public float SensorBottomZPosition { get; set; }
        /// <summary>
        /// SensorWidth and SensorHeight are ushort, so each ranges from 0 to 65535. They are
        /// independent of every array size in this class.
        /// </summary>
        public ushort SensorHeight { get; set; }
        public float[] SensorPoints_X { get; set; }
        public float[] SensorPoints_Y { get; set; }
        public float[] SensorPoints_Z { get; set; }
        public ushort SensorWidth { get; set; }
        public P2K_EO_FCTID_TYPE TmjAngle { get; set; }
        public float TubeBottomZPosition { get; set; }
        /// <summary>
        /// The property name Type hides nothing from System.Type in the calling code, because it is
        /// always reached through an instance.
        /// </summary>
        public FFPanRecoData.MeshType Type { get; set; }



        /// <summary>
        /// This is an overload taking FFPanRecoData, not an override of object.Equals, so == and a
        /// call through an object reference still compare references. The method returns false at
        /// the first difference, checking arrays in the order focal, sensor, global AF, local AF,
        /// projection, then scalars. ProgramType, JawRegion and TmjAngle are not among the compared
        /// fields.
        /// </summary>
        public bool Equals(FFPanRecoData otherFFPanRecoDataObject)
        {
            // A null argument gives false. A call on a null instance never gets here, because
            // calling an instance method on null throws first.
            if (otherFFPanRecoDataObject == null)
            {
                return false;
            }

            // A null array on either side counts as a mismatch, even when both are null. Two
            // objects built with the parameterless constructor therefore compare unequal even when
            // every scalar matches.
            if ((FocalPoints_X == null) || (otherFFPanRecoDataObject.FocalPoints_X == null))
            {
                return false;
            }
            // Lengths are checked before the element loop so that indexing the other object's
            // array stays in range.
            if (FocalPoints_X.Length != otherFFPanRecoDataObject.FocalPoints_X.Length)
            {
                return false;
            }

            if ((FocalPoints_Y == null) || (otherFFPanRecoDataObject.FocalPoints_Y == null))
            {
                return false;
            }
            if (FocalPoints_Y.Length != otherFFPanRecoDataObject.FocalPoints_Y.Length)
            {
                return false;
            }
            // Floats are compared with !=. Equal values match exactly, and a NaN element makes the
            // result false even when an instance is compared with itself.
            for (int i = 0; i < FocalPoints_X.Length; i++)
            {
                if (FocalPoints_X[i] != otherFFPanRecoDataObject.FocalPoints_X[i])
                {
                    return false;
                }
                if (FocalPoints_Y[i] != otherFFPanRecoDataObject.FocalPoints_Y[i])
                {
                    return false;
                }
            }

            // The sensor arrays follow the same pattern: null check and length check for X, Y and
            // Z, then one loop over all three.
            if ((SensorPoints_X == null) || (otherFFPanRecoDataObject.SensorPoints_X == null))
            {
                return false;
            }
            if (SensorPoints_X.Length != otherFFPanRecoDataObject.SensorPoints_X.Length)
            {
                return false;
            }

            if ((SensorPoints_Y == null) || (otherFFPanRecoDataObject.SensorPoints_Y == null))
            {
                return false;
            }
            if (SensorPoints_Y.Length != otherFFPanRecoDataObject.SensorPoints_Y.Length)
            {
                return false;
            }

            if ((SensorPoints_Z == null) || (otherFFPanRecoDataObject.SensorPoints_Z == null))
            {
                return false;
            }
            if (SensorPoints_Z.Length != otherFFPanRecoDataObject.SensorPoints_Z.Length)
            {
                return false;
            }
            // The loop compares X, then Y, then Z at each index. A mismatch in Z at index 0 ends
            // the check before any later X element is read.
            for (int i = 0; i < SensorPoints_X.Length; i++)
            {
                if (SensorPoints_X[i] != otherFFPanRecoDataObject.SensorPoints_X[i])
                {
                    return false;
                }
                if (SensorPoints_Y[i] != otherFFPanRecoDataObject.SensorPoints_Y[i])
                {
                    return false;
                }
                if (SensorPoints_Z[i] != otherFFPanRecoDataObject.SensorPoints_Z[i])
                {
                    return false;
                }
            }

            // In the global autofocus block, Value is checked first and its length drives the
            // loop, which then compares RelX and RelY at the same index.
            if ((GlobalAutoFocusValue == null) || (otherFFPanRecoDataObject.GlobalAutoFocusValue == null))
            {
                return false;
            }
            if (GlobalAutoFocusValue.Length != otherFFPanRecoDataObject.GlobalAutoFocusValue.Length)
            {
                return false;
            }
            if ((GlobalAutoFocusRelX == null) || (otherFFPanRecoDataObject.GlobalAutoFocusRelX == null))
            {
                return false;
            }
            if (GlobalAutoFocusRelX.Length != otherFFPanRecoDataObject.GlobalAutoFocusRelX.Length)
            {
                return false;
            }
            if ((GlobalAutoFocusRelY == null) || (otherFFPanRecoDataObject.GlobalAutoFocusRelY == null))
            {
                return false;
            }
            if (GlobalAutoFocusRelY.Length != otherFFPanRecoDataObject.GlobalAutoFocusRelY.Length)
            {
                return false;
            }
            for (int i = 0; i < GlobalAutoFocusValue.Length; i++)
            {
                if (GlobalAutoFocusValue[i] != otherFFPanRecoDataObject.GlobalAutoFocusValue[i])
                {
                    return false;
                }
                if (GlobalAutoFocusRelX[i] != otherFFPanRecoDataObject.GlobalAutoFocusRelX[i])
                {
                    return false;
                }
                if (GlobalAutoFocusRelY[i] != otherFFPanRecoDataObject.GlobalAutoFocusRelY[i])
                {
                    return false;
                }
            }

            // The local autofocus block mirrors the global one, with LocalAutoFocusValue driving
            // the loop.
            if ((LocalAutoFocusValue == null) || (otherFFPanRecoDataObject.LocalAutoFocusValue == null))
            {
                return false;
            }
            if (LocalAutoFocusValue.Length != otherFFPanRecoDataObject.LocalAutoFocusValue.Length)
            {
                return false;
            }
            if ((LocalAutoFocusRelX == null) || (otherFFPanRecoDataObject.LocalAutoFocusRelX == null))
            {
                return false;
            }
            if (LocalAutoFocusRelX.Length != otherFFPanRecoDataObject.LocalAutoFocusRelX.Length)
            {
                return false;
            }
            if ((LocalAutoFocusRelY == null) || (otherFFPanRecoDataObject.LocalAutoFocusRelY == null))
            {
                return false;
            }
            if (LocalAutoFocusRelY.Length != otherFFPanRecoDataObject.LocalAutoFocusRelY.Length)
            {
                return false;
            }
            for (int i = 0; i < LocalAutoFocusValue.Length; i++)
            {
                if (LocalAutoFocusValue[i] != otherFFPanRecoDataObject.LocalAutoFocusValue[i])
                {
                    return false;
                }
                if (LocalAutoFocusRelX[i] != otherFFPanRecoDataObject.LocalAutoFocusRelX[i])
                {
                    return false;
                }
                if (LocalAutoFocusRelY[i] != otherFFPanRecoDataObject.LocalAutoFocusRelY[i])
                {
                    return false;
                }
            }

            // All twelve projection arrays pass their null and length checks before any element is
            // compared. For example, if P23 is null the method returns false before it reads
            // P00[0].
            if ((P00 == null) || (otherFFPanRecoDataObject.P00 == null))
            {
                return false;
            }
            if (P00.Length != otherFFPanRecoDataObject.P00.Length)
            {
                return false;
            }
            if ((P01 == null) || (otherFFPanRecoDataObject.P01 == null))
            {
                return false;
            }
            if (P01.Length != otherFFPanRecoDataObject.P01.Length)
            {
                return false;
            }
            if ((P02 == null) || (otherFFPanRecoDataObject.P02 == null))
            {
                return false;
            }
            if (P02.Length != otherFFPanRecoDataObject.P02.Length)
            {
                return false;
            }
            if ((P03 == null) || (otherFFPanRecoDataObject.P03 == null))
            {
                return false;
            }
            if (P03.Length != otherFFPanRecoDataObject.P03.Length)
            {
                return false;
            }
            if ((P10 == null) || (otherFFPanRecoDataObject.P10 == null))
            {
                return false;
            }
            if (P10.Length != otherFFPanRecoDataObject.P10.Length)
            {
                return false;
            }
            if ((P11 == null) || (otherFFPanRecoDataObject.P11 == null))
            {
                return false;
            }
            if (P11.Length != otherFFPanRecoDataObject.P11.Length)
            {
                return false;
            }
            if ((P12 == null) || (otherFFPanRecoDataObject.P12 == null))
            {
                return false;
            }
            if (P12.Length != otherFFPanRecoDataObject.P12.Length)
            {
                return false;
            }
            if ((P13 == null) || (otherFFPanRecoDataObject.P13 == null))
            {
                return false;
            }
            if (P13.Length != otherFFPanRecoDataObject.P13.Length)
            {
                return false;
            }
            if ((P20 == null) || (otherFFPanRecoDataObject.P20 == null))
            {
                return false;
            }
            if (P20.Length != otherFFPanRecoDataObject.P20.Length)
            {
                return false;
            }
            if ((P21 == null) || (otherFFPanRecoDataObject.P21 == null))
            {
                return false;
            }
            if (P21.Length != otherFFPanRecoDataObject.P21.Length)
            {
                return false;
            }
            if ((P22 == null) || (otherFFPanRecoDataObject.P22 == null))
            {
                return false;
            }
            if (P22.Length != otherFFPanRecoDataObject.P22.Length)
            {
                return false;
            }
            if ((P23 == null) || (otherFFPanRecoDataObject.P23 == null))
            {
                return false;
            }
            if (P23.Length != otherFFPanRecoDataObject.P23.Length)
            {
                return false;
            }
            // One pass over the indices compares all twelve entries of matrix i, in the order P00
            // through P23.
            for (int i = 0; i < P00.Length; i++)
            {
                if (P00[i] != otherFFPanRecoDataObject.P00[i])
                {
                    return false;
                }
                if (P01[i] != otherFFPanRecoDataObject.P01[i])
                {
                    return false;
                }
                if (P02[i] != otherFFPanRecoDataObject.P02[i])
                {
                    return false;
                }
                if (P03[i] != otherFFPanRecoDataObject.P03[i])
                {
                    return false;
                }
                if (P10[i] != otherFFPanRecoDataObject.P10[i])
                {
                    return false;
                }
                if (P11[i] != otherFFPanRecoDataObject.P11[i])
                {
                    return false;
                }
                if (P12[i] != otherFFPanRecoDataObject.P12[i])
                {
                    return false;
                }
                if (P13[i] != otherFFPanRecoDataObject.P13[i])
                {
                    return false;
                }
                if (P20[i] != otherFFPanRecoDataObject.P20[i])
                {
                    return false;
                }
                if (P21[i] != otherFFPanRecoDataObject.P21[i])
                {
                    return false;
                }
                if (P22[i] != otherFFPanRecoDataObject.P22[i])
                {
                    return false;
                }
                if (P23[i] != otherFFPanRecoDataObject.P23[i])
                {
                    return false;
                }
            }

            // The scalar comparisons run only after every array matches. Their order changes only
            // which check returns false, never the result.
            if (GlobalAFMesh2LocalMeshAdjustmentVersion != otherFFPanRecoDataObject.GlobalAFMesh2LocalMeshAdjustmentVersion)
            {
                return false;
            }

            if (ApplyAFResults2MeshVersion != otherFFPanRecoDataObject.ApplyAFResults2MeshVersion)
            {
                return false;
            }

            if (FocalPointsVersion != otherFFPanRecoDataObject.FocalPointsVersion)
            {
                return false;
            }

            if (BasicPointsVersion != otherFFPanRecoDataObject.BasicPointsVersion)
            {
                return false;
            }

            if (BasicPointsInterpolationVersion != otherFFPanRecoDataObject.BasicPointsInterpolationVersion)
            {
                return false;
            }

            if (BasicPointsSamplingVersion != otherFFPanRecoDataObject.BasicPointsSamplingVersion)
            {
                return false;
            }

            if (PartImage != otherFFPanRecoDataObject.PartImage)
            {
                return false;
            }

            if (JawType != otherFFPanRecoDataObject.JawType)
            {
                return false;
            }

            if (Type != otherFFPanRecoDataObject.Type)
            {
                return false;
            }

            if (RadiatedAreaYEnd != otherFFPanRecoDataObject.RadiatedAreaYEnd)
            {
                return false;
            }

            if (RadiatedAreaYStart != otherFFPanRecoDataObject.RadiatedAreaYStart)
            {
                return false;
            }

            if (RadiatedAreaXEnd != otherFFPanRecoDataObject.RadiatedAreaXEnd)
            {
                return false;
            }

            if (RadiatedAreaXStart != otherFFPanRecoDataObject.RadiatedAreaXStart)
            {
                return false;
            }

            // The stored counts are compared in addition to the array lengths, because a setter
            // can change a count without touching its array.
            if (NumberOfFocalPoints != otherFFPanRecoDataObject.NumberOfFocalPoints)
            {
                return false;
            }

            if (NumberOfGlobalAutofocusData != otherFFPanRecoDataObject.NumberOfGlobalAutofocusData)
            {
                return false;
            }

            if (GlobalAFGridSizeX != otherFFPanRecoDataObject.GlobalAFGridSizeX)
            {
                return false;
            }

            if (GlobalAFGridSizeY != otherFFPanRecoDataObject.GlobalAFGridSizeY)
            {
                return false;
            }

            if (NumberOfLocalAutofocusData != otherFFPanRecoDataObject.NumberOfLocalAutofocusData)
            {
                return false;
            }

            if (LocalAFGridSizeX != otherFFPanRecoDataObject.LocalAFGridSizeX)
            {
                return false;
            }

            if (LocalAFGridSizeY != otherFFPanRecoDataObject.LocalAFGridSizeY)
            {
                return false;
            }

            if (NumberOfProjectionMatrices != otherFFPanRecoDataObject.NumberOfProjectionMatrices)
            {
                return false;
            }

            if (NumberOfSensorPoints != otherFFPanRecoDataObject.NumberOfSensorPoints)
            {
                return false;
            }

            if (SensorWidth != otherFFPanRecoDataObject.SensorWidth)
            {
                return false;
            }

            if (SensorHeight != otherFFPanRecoDataObject.SensorHeight)
            {
                return false;
            }

            // PixelSize, FocusDetectorDistance, TubeBottomZPosition, SensorBottomZPosition and
            // DiaphragmSigma use exact float inequality. For example, 0.1f and 0.1f+1e-7f count as
            // different once they round to distinct floats.
            if (PixelSize != otherFFPanRecoDataObject.PixelSize)
            {
                return false;
            }

            if (FocusDetectorDistance != otherFFPanRecoDataObject.FocusDetectorDistance)
            {
                return false;
            }
            if (TubeBottomZPosition != otherFFPanRecoDataObject.TubeBottomZPosition)
            {
                return false;
            }
            if (SensorBottomZPosition != otherFFPanRecoDataObject.SensorBottomZPosition)
            {
                return false;
            }


            if (DiaphragmSigma != otherFFPanRecoDataObject.DiaphragmSigma)
            {
                return false;
            }




            // Reached only when every compared array element and scalar matches.
            return true;
        }


        /// <summary>
        /// Returns a single focal point in the corr. projection.
        /// </summary>
        /// <param name="index">The index of the focal point in the corr. projection.</param>
        /// <returns>The focal point.</returns>
        public Point2D GetFocalPoint(int index)
        {
            // Both arrays are checked for null before reading. An index outside the array range
            // throws IndexOutOfRangeException from the array access.
            if ((FocalPoints_X == null) || (FocalPoints_Y == null))
            {
                throw new System.InvalidOperationException("FocalPoints_X/FocalPoints_Y must not be null");
            }

            // Returns a new Point2D built from the two float values. Changing the returned point
            // does not change the arrays.
            Point2D point = new Point2D(FocalPoints_X[index], FocalPoints_Y[index]);
            return point;
        }

        /// <summary>
        /// Set a single focal point of the corr. projection.
        /// </summary>
        /// <param name="point">The focal point.</param>
        /// <param name="index">the index in the corr. projection.</param>
        public void SetFocalPoint(Point2D point, int index)
        {
            // A null point throws ArgumentNullException before any array is touched.
            if (point == null)
            {
                throw new System.ArgumentNullException("point");
            }

            // Delegates to the float overload, so the null checks on the arrays are made in one
            // place.
            SetFocalPoint(point.X, point.Y, index);
        }



        /// <summary>
        /// Sets the point from raw values
        /// </summary>
        /// <param name="x">X-Value</param>
        /// <param name="y">Y-Value</param>
        /// <param name="index">the index in the corr. projection.</param>
        public void SetFocalPoint(float x, float y, int index)
        {
            // Both arrays are checked before writing, so a null FocalPoints_Y stops the call
            // before FocalPoints_X is changed.
            if ((FocalPoints_X == null) || (FocalPoints_Y == null))
            {
                throw new System.InvalidOperationException("FocalPoints_X/FocalPoints_Y must not be null");
            }

            // X is written before Y. If only Y is too short for the index, X has already been
            // updated when the exception is thrown.
            FocalPoints_X[index] = x;
            FocalPoints_Y[index] = y;
        }

        /// <summary>
        /// Returns a single global autofocus point rel. x-position (adjustment value).
        /// </summary>
        /// <param name="index">The index of the global autofocus point rel. x-position (adjustment value).</param>
        /// <returns>The GlobalAutofocusRelX value.</returns>
        public float GetGlobalAutofocusRelX(int index)
        {
            // There is no null check here, so a null array surfaces as NullReferenceException
            // instead of the InvalidOperationException raised by the local getters.
            return GlobalAutoFocusRelX[index];
        }

        /// <summary>
        /// Returns a single global autofocus point rel. y-position (adjustment value).
        /// </summary>
        /// <param name="index">The index of the global autofocus point rel. y-position (adjustment value).</param>
        /// <returns>The GlobalAutofocusRelY value.</returns>
        public float GetGlobalAutofocusRelY(int index)
        {
            // Same contract as GetGlobalAutofocusRelX, reading the RelY array at the same flat
            // grid index.
            return GlobalAutoFocusRelY[index];
        }

        /// <summary>
        /// Returns a global autofocus value.
        /// </summary>
        /// <param name="index">The index of the global autofocus value.</param>
        /// <returns>The global autofocus value.</returns>
        public float GetGlobalAutofocusValue(int index)
        {
            // Reads the value array directly. Together with the two RelX and RelY getters, the
            // same index gives one complete global grid cell.
            return GlobalAutoFocusValue[index];
        }

        /// <summary>
        /// Retrieve the corr. projection matrix by index.
        /// </summary>
        /// <param name="index">The projection matrix index.</param>
        /// <returns>The projection matrix.</returns>
        public ProjectionMatrix GetImageProjectionMatrix(int index)
        {
            // The twelve arrays are gathered into a list only for the null test.
            // List.Contains(null) is true if any of them is null, which blocks a partial read.
            if (new List<float[]>() { P00, P01, P02, P03, P10, P11, P12, P13, P20, P21, P22, P23 }.Contains(null))
            {
                throw new System.InvalidOperationException("All Pxy must not be null.");
            }

            // The entries at one index are passed in the order P00 to P23, the same order in which
            // SetImageProjectionMatrix reads At(0,0) through At(2,3). Any index outside an array's
            // range throws.
            ProjectionMatrix projectionMatrix = new ProjectionMatrix(P00[index],
                                                                     P01[index],
                                                                     P02[index],
                                                                     P03[index],
                                                                     P10[index],
                                                                     P11[index],
                                                                     P12[index],
                                                                     P13[index],
                                                                     P20[index],
                                                                     P21[index],
                                                                     P22[index],
                                                                     P23[index]);
            return projectionMatrix;
        }

        /// <summary>
        /// Returns a single local autofocus point rel. x-position (adjustment value).
        /// </summary>
        /// <param name="index">The index of the local autofocus point rel. x-position (adjustment value).</param>
        /// <returns>The LocalAutofocusRelX value.</returns>
        public float GetLocalAutofocusRelX(int index)
        {
            // The local getters check for null and throw InvalidOperationException with the
            // array's name, so a missing array is reported distinctly from a bad index.
            if (LocalAutoFocusRelX == null)
            {
                throw new System.InvalidOperationException("LocalAutoFocusRelX is null");
            }

            return LocalAutoFocusRelX[index];
        }

        /// <summary>
        /// Returns a single local autofocus point rel. y-position (adjustment value).
        /// </summary>
        /// <param name="index">The index of the local autofocus point rel. y-position (adjustment value).</param>
        /// <returns>The LocalAutofocusRelY value.</returns>
        public float GetLocalAutofocusRelY(int index)
        {
            // A null RelY array is reported by name here before any index is read.
            if (LocalAutoFocusRelY == null)
            {
                throw new System.InvalidOperationException("LocalAutoFocusRelY is null");
            }

            return LocalAutoFocusRelY[index];
        }

        /// <summary>
        /// Returns a local autofocus value.
        /// </summary>
        /// <param name="index">The index of the local autofocus value.</param>
        /// <returns>The local autofocus value.</returns>
        public float GetLocalAutofocusValue(int index)
        {
            // The same null check protects the local value array, which holds the third component
            // of a local grid cell.
            if (LocalAutoFocusValue == null)
            {
                throw new System.InvalidOperationException("LocalAutoFocusValue is null");
            }

            return LocalAutoFocusValue[index];
        }

        /// <summary>
        /// Returns a single sensor point (in tooth-space).
        /// The corr. point in focal plane can be interpreted in image space.
        /// </summary>
        /// <param name="index">The sensor point index.</param>
        /// <returns>The sensor point.</returns>
        public Point3D GetSensorPoint(int index)
        {
            // All three sensor arrays must be non-null before any of them is read.
            if ((SensorPoints_X == null) || (SensorPoints_Y == null) || (SensorPoints_Z == null))
            {
                throw new System.InvalidOperationException("SensorPoints_X/SensorPoints_Y/SensorPoints_Z must not be null");
            }

            // Builds a fresh Point3D from index i of X, Y and Z. The arrays keep their own values
            // when the point is later changed.
            var point = new Point3D(SensorPoints_X[index], SensorPoints_Y[index], SensorPoints_Z[index]);
            return point;
        }

        /// <summary>
        /// Writes relX, relY and value into the three global arrays at one index. There is no null
        /// or range check beyond what the array access itself does.
        /// </summary>
        public void SetGlobalAutofocusPoint(float relX, float relY, float value, int index)
        {
            GlobalAutoFocusRelX[index] = relX;
            GlobalAutoFocusRelY[index] = relY;
            GlobalAutoFocusValue[index] = value;
        }

        /// <summary>
        /// Sets the corr. projection matrix by index.
        /// </summary>
        /// <param name="pm">The new projection matrix.</param>
        public void SetImageProjectionMatrix(ProjectionMatrix pm, int index)
        {
            // The matrix is checked for null first, then the arrays, so a null pm is reported as
            // ArgumentNullException even when the arrays are also null.
            if (pm == null)
            {
                throw new System.ArgumentNullException("pm");
            }

            // This is the same any-null test as GetImageProjectionMatrix. All twelve arrays must
            // be present before any entry is overwritten.
            if (new List<float[]>() { P00, P01, P02, P03, P10, P11, P12, P13, P20, P21, P22, P23 }.Contains(null))
            {
                throw new System.InvalidOperationException("All Pxy must not be null.");
            }

            // Each entry is cast to float, so a wider value returned by At is rounded to float
            // precision when stored. A later GetImageProjectionMatrix returns the rounded values.
            P00[index] = (float)pm.At(0, 0);
            P01[index] = (float)pm.At(0, 1);
            P02[index] = (float)pm.At(0, 2);
            P03[index] = (float)pm.At(0, 3);
            P10[index] = (float)pm.At(1, 0);
            P11[index] = (float)pm.At(1, 1);
            P12[index] = (float)pm.At(1, 2);
            P13[index] = (float)pm.At(1, 3);
            P20[index] = (float)pm.At(2, 0);
            P21[index] = (float)pm.At(2, 1);
            P22[index] = (float)pm.At(2, 2);
            P23[index] = (float)pm.At(2, 3);
        }

        /// <summary>
        /// This is the local counterpart of SetGlobalAutofocusPoint, writing one local grid cell
        /// across the three local arrays.
        /// </summary>
        public void SetLocalAutofocusPoint(float relX, float relY, float value, int index)
        {
            LocalAutoFocusRelX[index] = relX;
            LocalAutoFocusRelY[index] = relY;
            LocalAutoFocusValue[index] = value;
        }

        /// <summary>
        /// Set a single sensor point (in tooth-space).
        /// The corr. point in focal plane can be interpreted in image space.
        /// </summary>
        /// <param name="point">The sensor point.</param>
        /// <param name="index">The array index of the sensor point, the value shall be placed at.</param>
        public void SetSensorPoint(Point3D point, int index)
        {
            // A null point throws ArgumentNullException before the arrays are inspected.
            if (point == null)
            {
                throw new System.ArgumentNullException("point");
            }

            // Delegates to the component overload so that the array null checks live in one place.
            SetSensorPoint(point.X, point.Y, point.Z, index);
        }

        /// <summary>
        /// Sets a Point3D via components.
        /// </summary>
        /// <param name="x">X-component.</param>
        /// <param name="y">Y-component.</param>
        /// <param name="z">Z-component</param>
        /// <param name="index">The array index of the sensor point, the values shall be placed at.</param>
        public void SetSensorPoint(float x, float y, float z, int index)
        {
            // All three arrays are checked before writing, so a null Z array stops the call before
            // X or Y changes.
            if ((SensorPoints_X == null) || (SensorPoints_Y == null) || (SensorPoints_Z == null))
            {
                throw new System.InvalidOperationException("SensorPoints_X/SensorPoints_Y/SensorPoints_Z must not be null");
            }

            // Writes X, then Y, then Z at the same index. The three arrays must each be long
            // enough for it.
            SensorPoints_X[index] = x;
            SensorPoints_Y[index] = y;
            SensorPoints_Z[index] = z;
        }

        /// <summary>
        /// Produces a multi-line dump of scalar fields only; no array contents are printed. Only
        /// FocalPoints_X is checked. If it is set, the dump is built even when other arrays are
        /// null.
        /// </summary>
        public override string ToString()
        {
            if (FocalPoints_X == null)
            {
                // The short message returned when FocalPoints_X is null replaces the whole dump.
                return "FFPanRecoData incomplete (_focalPoints_X == null)";
            }

            StringBuilder stringBuilder = new StringBuilder();
            // Enum values are printed through ToString, which gives the member name, or the number
            // when the value matches no member.
            stringBuilder.AppendLine(string.Format("ProgramType               : {0}", ProgramType.ToString()));
            stringBuilder.AppendLine(string.Format("JawType                   : {0}", JawType.ToString()));
            stringBuilder.AppendLine(string.Format("JawRegion                 : {0}", JawRegion.ToString()));
            stringBuilder.AppendLine(string.Format("TmjAngle                  : {0}", TmjAngle.ToString()));
            stringBuilder.AppendLine(string.Format("PartImage                 : {0}", PartImage));
            // The counts printed here are the stored properties, which may differ from the current
            // array lengths after later assignments.
            stringBuilder.AppendLine(string.Format("NumberOfProjectionMatrices: {0}", NumberOfProjectionMatrices));
            stringBuilder.AppendLine(string.Format("NumberOfFocalPoints       : {0}", NumberOfFocalPoints));
            stringBuilder.AppendLine(string.Format("NumberOfSensorPoints      : {0}", NumberOfSensorPoints));
            stringBuilder.AppendLine(string.Format("NumberOfGlobalAFData      : {0}", NumberOfGlobalAutofocusData));
            stringBuilder.AppendLine(string.Format("GlobalAFGridSizeX         : {0}", GlobalAFGridSizeX));
            stringBuilder.AppendLine(string.Format("GlobalAFGridSizeY         : {0}", GlobalAFGridSizeY));
            stringBuilder.AppendLine(string.Format("NumberOfLocalAFData       : {0}", NumberOfLocalAutofocusData));
            stringBuilder.AppendLine(string.Format("LocalAFGridSizeX          : {0}", LocalAFGridSizeX));
            stringBuilder.AppendLine(string.Format("LocalAFGridSizeY          : {0}", LocalAFGridSizeY));
            stringBuilder.AppendLine(string.Format("RadiatedAreaYStart        : {0}", RadiatedAreaYStart));
            stringBuilder.AppendLine(string.Format("RadiatedAreaYEnd          : {0}", RadiatedAreaYEnd));
            stringBuilder.AppendLine(string.Format("RadiatedAreaXStart        : {0}", RadiatedAreaXStart));
            stringBuilder.AppendLine(string.Format("RadiatedAreaXEnd          : {0}", RadiatedAreaXEnd));
            // Type is labelled MeshType in the output, after its enum.
            stringBuilder.AppendLine(string.Format("MeshType                  : {0}", Type.ToString()));
            stringBuilder.AppendLine(string.Format("SensorWidth               : {0}", SensorWidth));
            stringBuilder.AppendLine(string.Format("SensorHeight              : {0}", SensorHeight));
            stringBuilder.AppendLine(string.Format("PixelSize                 : {0}", PixelSize));
            stringBuilder.AppendLine(string.Format("FocusDetectorDistance     : {0}", FocusDetectorDistance));
            stringBuilder.AppendLine(string.Format("DiaphragmSigma            : {0}", DiaphragmSigma));
            stringBuilder.AppendLine(string.Format("SensorBottomZPosition     : {0}", SensorBottomZPosition));
            stringBuilder.AppendLine(string.Format("TubeBottomZPosition       : {0}", TubeBottomZPosition));

            // The version block uses a wider label column than the lines above it, so the two
            // groups align separately.
            stringBuilder.AppendLine(string.Format("GlobalAFMesh2LocalMeshAdjustmentVersion     : {0}", GlobalAFMesh2LocalMeshAdjustmentVersion));
            stringBuilder.AppendLine(string.Format("ApplyAFResults2MeshVersion                  : {0}", ApplyAFResults2MeshVersion));
            stringBuilder.AppendLine(string.Format("FocalPointsVersion                          : {0}", FocalPointsVersion));
            stringBuilder.AppendLine(string.Format("BasicPointsVersion                          : {0}", BasicPointsVersion));
            stringBuilder.AppendLine(string.Format("BasicPointsInterpolationVersion             : {0}", BasicPointsInterpolationVersion));
            stringBuilder.AppendLine(string.Format("BasicPointsSamplingVersion                  : {0}", BasicPointsSamplingVersion));

            // Every line, the last included, ends with the newline added by AppendLine.
            return stringBuilder.ToString();
        }
    }
}
