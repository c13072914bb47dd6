/*
 * Turns a cone-beam acquisition's volume area, resolution mode and jaw region into reconstruction
 * geometry: voxel counts, voxel edge size and a homogeneous origin. GetVolumeParameter passes the
 * stored setting fields to SetVolumeParameter. That method builds a string key with
 * BuildVolumeIdString, looks the key up in the static VolumeDefinition table and fills in
 * whichever of volume size and voxel size the caller left at zero. It then gets a center from
 * SetOriginAtCenter and shifts x and y by half the volume extent. CheckSettings compares the same
 * stored fields with a recording header, so a caller can tell whether the geometry still applies.
 */
using System.Collections.Generic;
using System.Text;
using Evvovik.Acquisition.Common.Defines;
using Evvovik.DataProcessing.Tools.CommonUtils;

namespace Evvovik.DataProcessing.Tools.RCUCommon
{
    public partial class ConeBeamRCUCommon
    {
        /// <summary>
        /// One table entry: the voxel count across a cylinder (diameter) and along its axis
        /// (height), with one edge length shared by all three axes.
        /// </summary>
        public struct VolumeDefinitionStruct
        {
            public int diameter;
            public int height;
            public float isoVoxelSize;

            /// <summary>
            /// Returns a new array on each call, so a caller may change it without touching the
            /// entry.
            /// </summary>
            public float[] GetVoxelSize()
            {
                return new[] { isoVoxelSize, isoVoxelSize, isoVoxelSize };
            }

            /// <summary>
            /// Physical height is voxel count times edge length, e.g. V1_SD_OK gives 384 × 0.160 =
            /// 61.44.
            /// </summary>
            public float GetVolumeHeightMM()
            {
                return this.height * isoVoxelSize;
            }

            /// <summary>
            /// Example: V3_HD gives 704 × 0.160 = 112.64, which CalcVolSize later divides by a
            /// caller's voxel size.
            /// </summary>
            public float GetVolumeDiameterMM()
            {
                return this.diameter * isoVoxelSize;
            }
        }

        /// <summary>
        /// Keys follow the pattern V{n}[_MAR]_{SD|HD}[_OK|_UK], which is the shape
        /// BuildVolumeIdString produces. The VOL2 group has only _OK and _UK entries, so a key with
        /// no jaw suffix and a V2 prefix has no match. Looking up a key with no entry throws
        /// KeyNotFoundException. Entries are structs, so a lookup returns a copy.
        /// </summary>
        public static readonly Dictionary<string, VolumeDefinitionStruct> VolumeDefinition =
            new Dictionary<string, VolumeDefinitionStruct>
            {
                // -----------------------
                #region  VOL1
                // Setting SD
                {"V1_SD", new VolumeDefinitionStruct {diameter = 512, height = 512, isoVoxelSize = 0.160f}},
                {"V1_SD_OK", new VolumeDefinitionStruct {diameter = 512, height = 384, isoVoxelSize = 0.160f}},
                {"V1_SD_UK", new VolumeDefinitionStruct {diameter = 512, height = 384, isoVoxelSize = 0.160f}},

                // Setting HD
                {"V1_HD", new VolumeDefinitionStruct {diameter = 512, height = 512, isoVoxelSize = 0.160f}},
                {"V1_HD_OK", new VolumeDefinitionStruct {diameter = 512, height = 384, isoVoxelSize = 0.160f}},
                {"V1_HD_UK", new VolumeDefinitionStruct {diameter = 512, height = 384, isoVoxelSize = 0.160f}},

                // Setting MAR SD
                {"V1_MAR_SD", new VolumeDefinitionStruct {diameter = 288, height = 256, isoVoxelSize = 0.320f}},
                {"V1_MAR_SD_OK", new VolumeDefinitionStruct {diameter = 288, height = 192, isoVoxelSize = 0.320f}},
                {"V1_MAR_SD_UK", new VolumeDefinitionStruct {diameter = 288, height = 192, isoVoxelSize = 0.320f}},

                // Setting MAR HD
                {"V1_MAR_HD", new VolumeDefinitionStruct {diameter = 288, height = 256, isoVoxelSize = 0.320f}},
                {"V1_MAR_HD_OK", new VolumeDefinitionStruct {diameter = 288, height = 192, isoVoxelSize = 0.320f}},
                {"V1_MAR_HD_UK", new VolumeDefinitionStruct {diameter = 288, height = 192, isoVoxelSize = 0.320f}},

                #endregion
                // -----------------------
                #region  VOL2
                // Setting SD
                {"V2_SD_OK", new VolumeDefinitionStruct {diameter = 320, height = 384, isoVoxelSize = 0.160f}},
                {"V2_SD_UK", new VolumeDefinitionStruct {diameter = 320, height = 384, isoVoxelSize = 0.160f}},

                // Setting HD
                {"V2_HD_OK", new VolumeDefinitionStruct {diameter = 640, height = 768, isoVoxelSize = 0.080f}},
                {"V2_HD_UK", new VolumeDefinitionStruct {diameter = 640, height = 768, isoVoxelSize = 0.080f}},

                // Setting MAR SD
                {"V2_MAR_SD_OK", new VolumeDefinitionStruct {diameter = 192, height = 192, isoVoxelSize = 0.320f}},
                {"V2_MAR_SD_UK", new VolumeDefinitionStruct {diameter = 192, height = 192, isoVoxelSize = 0.320f}},

                // Setting MAR HD
                {"V2_MAR_HD_OK", new VolumeDefinitionStruct {diameter = 352, height = 384, isoVoxelSize = 0.160f}},
                {"V2_MAR_HD_UK", new VolumeDefinitionStruct {diameter = 352, height = 384, isoVoxelSize = 0.160f}},

                #endregion
                // -----------------------
                #region  VOL3
                // Setting SD
                {"V3_SD", new VolumeDefinitionStruct {diameter = 512, height = 480, isoVoxelSize = 0.220f}},
                {"V3_SD_OK", new VolumeDefinitionStruct {diameter = 512, height = 384, isoVoxelSize = 0.220f}},
                {"V3_SD_UK", new VolumeDefinitionStruct {diameter = 512, height = 384, isoVoxelSize = 0.220f}},

                // Setting HD
                {"V3_HD", new VolumeDefinitionStruct {diameter = 704, height = 640, isoVoxelSize = 0.160f}},
                {"V3_HD_OK", new VolumeDefinitionStruct {diameter = 704, height = 512, isoVoxelSize = 0.160f}},
                {"V3_HD_UK", new VolumeDefinitionStruct {diameter = 704, height = 512, isoVoxelSize = 0.160f}},

                // Setting MAR SD
                {"V3_MAR_SD", new VolumeDefinitionStruct {diameter = 352, height = 352, isoVoxelSize = 0.320f}},
                {"V3_MAR_SD_OK", new VolumeDefinitionStruct {diameter = 352, height = 288, isoVoxelSize = 0.320f}},
                {"V3_MAR_SD_UK", new VolumeDefinitionStruct {diameter = 352, height = 288, isoVoxelSize = 0.320f}},

                // Setting MAR HD
                {"V3_MAR_HD", new VolumeDefinitionStruct {diameter = 352, height = 320, isoVoxelSize = 0.320f}},
                {"V3_MAR_HD_OK", new VolumeDefinitionStruct {diameter = 352, height = 256, isoVoxelSize = 0.320f}},
                {"V3_MAR_HD_UK", new VolumeDefinitionStruct {diameter = 352, height = 256, isoVoxelSize = 0.320f}},

                #endregion
                // -----------------------
                #region  VOL4
                // Setting SD
                {"V4_SD", new VolumeDefinitionStruct {diameter = 800, height = 672, isoVoxelSize = 0.220f}},
                {"V4_SD_OK", new VolumeDefinitionStruct {diameter = 800, height = 384, isoVoxelSize = 0.220f}},
                {"V4_SD_UK", new VolumeDefinitionStruct {diameter = 800, height = 480, isoVoxelSize = 0.220f}},

                // Setting HD
                {"V4_HD", new VolumeDefinitionStruct {diameter = 800, height = 672, isoVoxelSize = 0.220f}},
                {"V4_HD_OK", new VolumeDefinitionStruct {diameter = 800, height = 384, isoVoxelSize = 0.220f}},
                {"V4_HD_UK", new VolumeDefinitionStruct {diameter = 800, height = 480, isoVoxelSize = 0.220f}},

                // Setting MAR SD
                {"V4_MAR_SD", new VolumeDefinitionStruct {diameter = 736, height = 608, isoVoxelSize = 0.240f}},
                {"V4_MAR_SD_OK", new VolumeDefinitionStruct {diameter = 736, height = 352, isoVoxelSize = 0.240f}},
                {"V4_MAR_SD_UK", new VolumeDefinitionStruct {diameter = 736, height = 448, isoVoxelSize = 0.240f}},

                // Setting MAR HD
                {"V4_MAR_HD", new VolumeDefinitionStruct {diameter = 736, height = 608, isoVoxelSize = 0.240f}},
                {"V4_MAR_HD_OK", new VolumeDefinitionStruct {diameter = 736, height = 352, isoVoxelSize = 0.240f}},
                {"V4_MAR_HD_UK", new VolumeDefinitionStruct {diameter = 736, height = 448, isoVoxelSize = 0.240f}}
                #endregion
            };

        #region  Variables, Pointers and ValueProperties

        private P2K_EO_FCTID_TYPE[] _jawRegionsAvail;
        private P2K_EO_FCTID_TYPE[] _rotCenterIDAvail;
        private P2K_EO_FCTID_TYPE[] _volAreaAvail;

        /// <summary>
        /// Selected acquisition settings. CheckSettings compares them and GetVolumeParameter reads
        /// them to pick a table entry and origin.
        /// </summary>
        private P2K_EO_FCTID_TYPE _program;
        private P2K_EO_FCTID_TYPE _resMode;
        private P2K_EO_FCTID_TYPE _rotCenterID;
        private P2K_EO_FCTID_TYPE _jawRegion;
        /// <summary>
        /// Read only by GetIncisalPoint, to choose between the real offset and zero.
        /// </summary>
        private DEVICE_TECHNOLOGY_DESCRIPTION _sensorTechnology;
        private P2K_EO_FCTID_TYPE _volArea;
        #endregion

        #region  CONECT_MODULE

        public bool CheckSettings(RecordingBeginV2 recordingBegin)
        {
            // When the recorded program number counts as generic, the preselected program number
            // stands in for it in the comparison.
            var programId = MiscStaticTools.IsGeneric(recordingBegin.Image.ProgramNr)
                ? recordingBegin.Image.PreselProgramNr
                : recordingBegin.Image.ProgramNr;

            // Returns true only when all five settings match the recording. The sensor technology
            // field is not part of the comparison.
            if (_program != programId)
                return false;
            if (_resMode != recordingBegin.Image.ResolutionMode)
                return false;
            if (_jawRegion != recordingBegin.Position.JawRegion)
                return false;
            if (_rotCenterID != recordingBegin.Position.RotationCenter)
                return false;
            if (_volArea != recordingBegin.Position.VolumeArea)
                return false;

            return true;
        }
        #endregion

        #region  PUBLIC FUNCTIONS

        public double[] GetIncisalPoint()
        {
            // A non-FAKE sensor gets a fixed offset of -43.5 on y, and a FAKE sensor gets the zero
            // point. Each call builds a new array.
            return this._sensorTechnology != DEVICE_TECHNOLOGY_DESCRIPTION.FAKE
                ? new[] { 0, -43.5, 0 }
                : new[] { 0d,  0d, 0d };
        }


        /// <summary>
        /// The caller passes three-element arrays. A zero in any component asks for that array to
        /// be filled from the table; otherwise the given values are kept. voxSize may come back as
        /// a different array. volSize is written in place, so it must not be null.
        /// </summary>
        public void GetVolumeParameter(
            ref int[] volSize, ref float[] voxSize,
            out float[] origin)
        {
            SetVolumeParameter(
                this._volArea, this._resMode, this._jawRegion, this._rotCenterID,
                ref volSize, ref voxSize,
                out origin);
        }

        // Calculate volume size in voxels given resolution mode and jaw region
        private void CalcVolSize(P2K_EO_FCTID_TYPE jawRegion, P2K_EO_FCTID_TYPE volArea, P2K_EO_FCTID_TYPE resolution,
                                 float[] voxSize, ref int[] volSize)
        {
            // Only the physical extent comes from the table. The voxel counts are then worked out
            // again for the caller's voxel size.
            var volumeKey = BuildVolumeIdString(volArea, resolution, jawRegion);
            var diameter = VolumeDefinition[volumeKey].GetVolumeDiameterMM();
            var height = VolumeDefinition[volumeKey].GetVolumeHeightMM();
            // Rounds up so the grid covers at least the full extent. Example: V1_SD is 512 × 0.160
            // = 81.92 across, and with a voxel size of 0.2 that gives ceil(409.6) = 410 voxels.
            volSize[0] = (int)System.Math.Ceiling(diameter / voxSize[0]);
            volSize[1] = (int)System.Math.Ceiling(diameter / voxSize[1]);
            volSize[2] = (int)System.Math.Ceiling(height / voxSize[2]);
        }

        private void SetOriginAtCenter(P2K_EO_FCTID_TYPE volArea, P2K_EO_FCTID_TYPE rotCenter, P2K_EO_FCTID_TYPE jawRegion, ref float[] origin)
        {
            // Sets only z, from the jaw region. Jaw regions not listed leave origin[2] as it was,
            // which is 0 when called from SetVolumeParameter.
            switch (jawRegion)
            {
                case P2K_EO_FCTID_TYPE.F_EO_JR_MANDIBULA_L3:
                case P2K_EO_FCTID_TYPE.F_EO_JR_MANDIBULA_L45:
                case P2K_EO_FCTID_TYPE.F_EO_JR_MANDIBULA_R3:
                case P2K_EO_FCTID_TYPE.F_EO_JR_MANDIBULA_R45:
                case P2K_EO_FCTID_TYPE.F_EO_JR_MANDIBULA_L:
                    origin[2] = -50.0f;
                    break;

                case P2K_EO_FCTID_TYPE.F_EO_JR_MAXILLA_L:
                case P2K_EO_FCTID_TYPE.F_EO_JR_MAXILLA_L3:
                case P2K_EO_FCTID_TYPE.F_EO_JR_MAXILLA_R:
                    // define INCISAL as 0 and shift Volume height
                    if (volArea == P2K_EO_FCTID_TYPE.F_EO_VOLUME_AREA_VOL2)
                    {
                        origin[2] = 9.0f;
                    }
                    else
                    {
                        origin[2] = -25.0f;
                    }
                    break;
            }

            // Sets the x/y center for each volume area and rotation center. Areas not listed leave
            // x and y untouched.
            switch (volArea)
            {
                // newCBvVol4();
                case P2K_EO_FCTID_TYPE.F_EO_VOLUME_AREA_VOL4:
                    {
                        switch (rotCenter)
                        {
                            case P2K_EO_FCTID_TYPE.F_EO_ROTATION_CENTER_X0Y:
                                origin[0] = 30f;
                                origin[1] = 0f;
                                break;

                            case P2K_EO_FCTID_TYPE.F_EO_ROTATION_CENTER_X1Y:
                                origin[0] = 15f;
                                origin[1] = -20f;
                                break;

                            case P2K_EO_FCTID_TYPE.F_EO_ROTATION_CENTER_X2Y:
                            // In C#, where a default label sits has no effect on matching. Any
                            // rotation center not named here is handled like X2Y.
                            default:
                                origin[0] = 0f;
                                origin[1] = -25f;
                                break;

                            case P2K_EO_FCTID_TYPE.F_EO_ROTATION_CENTER_X3Y:
                                origin[0] = -15f;
                                origin[1] = -20f;
                                break;

                            case P2K_EO_FCTID_TYPE.F_EO_ROTATION_CENTER_X4Y:
                                origin[0] = -30f;
                                origin[1] = 0f;
                                break;
                        }
                        break;
                    }
                //=== End of newCBvVol4 ===

                // newCBvVol1();
                case P2K_EO_FCTID_TYPE.F_EO_VOLUME_AREA_VOL1:
                    {
                        switch (rotCenter)
                        {
                            case P2K_EO_FCTID_TYPE.F_EO_ROTATION_CENTER_X0Y:
                                origin[0] = 30f;
                                origin[1] = 20f;
                                break;

                            case P2K_EO_FCTID_TYPE.F_EO_ROTATION_CENTER_X1Y:
                                origin[0] = 10f;
                                origin[1] = -5f;
                                break;

                            case P2K_EO_FCTID_TYPE.F_EO_ROTATION_CENTER_X2Y:
                            default:
                                origin[0] = 0f;
                                origin[1] = -15f;
                                break;

                            case P2K_EO_FCTID_TYPE.F_EO_ROTATION_CENTER_X3Y:
                                origin[0] = -10f;
                                origin[1] = -5f;
                                break;

                            case P2K_EO_FCTID_TYPE.F_EO_ROTATION_CENTER_X4Y:
                                origin[0] = -30f;
                                origin[1] = 20f;
                                break;
                        }
                        break;
                    }
                //=== End of newCBvVol1 ===

                // newCBvVol3();
                case P2K_EO_FCTID_TYPE.F_EO_VOLUME_AREA_VOL3:
                    {
                        switch (rotCenter)
                        {
                            case P2K_EO_FCTID_TYPE.F_EO_ROTATION_CENTER_X0Y:
                                origin[0] = 15f;
                                origin[1] = 10f;
                                break;

                            case P2K_EO_FCTID_TYPE.F_EO_ROTATION_CENTER_X1Y:
                            case P2K_EO_FCTID_TYPE.F_EO_ROTATION_CENTER_X2Y:
                            case P2K_EO_FCTID_TYPE.F_EO_ROTATION_CENTER_X3Y:
                            // For VOL3, X1Y to X3Y and any unnamed rotation center share one
                            // center. X5Y is named only in this group.
                            default:
                                origin[0] = 0f;
                                origin[1] = -2f;
                                break;

                            case P2K_EO_FCTID_TYPE.F_EO_ROTATION_CENTER_X4Y:
                                origin[0] = -15f;
                                origin[1] = 10f;
                                break;

                            case P2K_EO_FCTID_TYPE.F_EO_ROTATION_CENTER_X5Y:
                                origin[0] = 0f;
                                origin[1] = 10f;
                                break;
                        }
                        break;
                    }
                //=== End of newCBvVol3 ===
                // newCBvVol2();
                case P2K_EO_FCTID_TYPE.F_EO_VOLUME_AREA_VOL2:
                    {
                        // VOL2 ignores the rotation center and always uses (0, 20).
                        origin[0] = 0f;
                        origin[1] = 20f;
                        break;
                    }
                    //=== End of newCBvVol2 ===
            }
        }

        // Purpose of this function: set volume parameter
        private void SetVolumeParameter(
            P2K_EO_FCTID_TYPE volArea, P2K_EO_FCTID_TYPE resMode, P2K_EO_FCTID_TYPE jawRegion, P2K_EO_FCTID_TYPE rotCenter,
            ref int[] volSize, ref float[] voxSize,
            out float[] origin)
        {
            // A homogeneous point with w = 1. Components that SetOriginAtCenter does not set stay
            // 0.
            origin = new[] { 0.0f, 0.0f, 0.0f, 1.0f };

            // set volume parameters
            var voxSizeIsEmpty = voxSize[0] == 0.0 ||
                                 voxSize[1] == 0.0 ||
                                 voxSize[2] == 0.0;
            // A zero in any single component counts the whole size as unspecified, for voxel size
            // and volume size alike.
            var volSizeIsEmpty = volSize[0] == 0 ||
                                 volSize[1] == 0 ||
                                 volSize[2] == 0;

            var volumeKey = BuildVolumeIdString(volArea, resMode, jawRegion);

            // The lookup runs even when both sizes are given, so an unknown key throws in every
            // case.
            var vd = VolumeDefinition[volumeKey];
            if (voxSizeIsEmpty)
            {
                // The ref parameter gets the table's new array, so the caller's original voxSize
                // array is left as it was.
                voxSize = vd.GetVoxelSize();

                if (volSizeIsEmpty)
                {
                    // Both sizes missing: the table's voxel counts are used as they stand,
                    // matching the table's voxel size.
                    volSize[0] = vd.diameter;
                    volSize[1] = vd.diameter;
                    volSize[2] = vd.height;
                }
            }
            else
            {
                // The caller's voxel size wins. When a volume size is also given, both are kept
                // even if they disagree with the table.
                if (volSizeIsEmpty)
                    CalcVolSize(jawRegion, volArea, resMode, voxSize, ref volSize);
            }

            SetOriginAtCenter(volArea, rotCenter, jawRegion, ref origin);

            // Moves x and y from the center to the volume's edge, while z keeps the value from
            // SetOriginAtCenter. Example: VOL1 with X2Y and table sizes 512 × 0.160 gives a half
            // extent of 40.96, so the center (0, -15) becomes (-40.96, -55.96).
            origin[0] -= 0.5f * volSize[0] * voxSize[0];
            origin[1] -= 0.5f * volSize[1] * voxSize[1];
        }

        /// <summary>
        /// Builds the VolumeDefinition key from an area prefix, an optional _MAR, a resolution tag
        /// and a jaw suffix. Example: VOL1, HIGH_RES and MAXILLA_L give "V1_HD_OK".
        /// </summary>
        public static string BuildVolumeIdString(P2K_EO_FCTID_TYPE volArea, P2K_EO_FCTID_TYPE resolution,
                                                  P2K_EO_FCTID_TYPE jawRegion, bool forMar = false)
        {
            var volumeKey = new StringBuilder();

            switch (volArea)
            {
                case P2K_EO_FCTID_TYPE.F_EO_VOLUME_AREA_VOL1:
                    volumeKey.Append("V1");
                    break;

                case P2K_EO_FCTID_TYPE.F_EO_VOLUME_AREA_VOL4:
                    volumeKey.Append("V2");
                    break;

                case P2K_EO_FCTID_TYPE.F_EO_VOLUME_AREA_VOL3:
                    volumeKey.Append("V3");
                    break;

                default:
                case P2K_EO_FCTID_TYPE.F_EO_VOLUME_AREA_VOL2:
                    volumeKey.Append("V4");
                    break;
            }

            // The calls in this file leave forMar false, so the MAR entries are reached only by
            // callers that pass true.
            if (forMar)
                volumeKey.Append("_MAR");

            switch (resolution)
            {
                case P2K_EO_FCTID_TYPE.F_EO_RESOLUTION_MODE_HIGH_RES:
                    volumeKey.Append("_HD");
                    break;
                // Any resolution other than HIGH_RES, including NONE, maps to _SD.
                default:
                case P2K_EO_FCTID_TYPE.F_EO_RESOLUTION_MODE_SD:
                case P2K_EO_FCTID_TYPE.F_EO_RESOLUTION_MODE_TO_USE_NONE:
                    volumeKey.Append("_SD");
                    break;
            }

            // Jaw regions not named here add no suffix, so the key must then exist without one,
            // such as "V1_SD".
            switch (jawRegion)
            {
                case P2K_EO_FCTID_TYPE.F_EO_JR_MANDIBULA_L:
                case P2K_EO_FCTID_TYPE.F_EO_JR_MANDIBULA_L45:
                case P2K_EO_FCTID_TYPE.F_EO_JR_MANDIBULA_R45:
                    volumeKey.Append("_UK");
                    break;

                case P2K_EO_FCTID_TYPE.F_EO_JR_MAXILLA_L:
                case P2K_EO_FCTID_TYPE.F_EO_JR_MAXILLA_L3:
                case P2K_EO_FCTID_TYPE.F_EO_JR_MAXILLA_R:
                    volumeKey.Append("_OK");
                    break;

                case P2K_EO_FCTID_TYPE.F_EO_JR_MANDIBULA_L3:
                    break;
            }
            return volumeKey.ToString();
        }
        #endregion
    }
}
