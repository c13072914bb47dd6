using Evvovik.Acquisition.Common.Defines;
using Evvovik.DataProcessing.Tools.CommonUtils;

namespace Evvovik.DataProcessing.Tools.RCUCommon
{
    public partial class ConeBeamRCUCommon
    {
        /// <summary>
        /// Takes program, resolution, jaw region, rotation centre, volume area and sensor technology from the recording.
        /// </summary>
        public ConeBeamRCUCommon(RecordingBeginV2 recordingBegin, string deviceProgram)
        {
            _program = MiscStaticTools.IsGeneric(recordingBegin.Image.ProgramNr)
                ? recordingBegin.Image.PreselProgramNr
                : recordingBegin.Image.ProgramNr;
            _resMode = recordingBegin.Image.ResolutionMode;
            _jawRegion = recordingBegin.Position.JawRegion;
            _rotCenterID = recordingBegin.Position.RotationCenter;
            _volArea = recordingBegin.Position.VolumeArea;
            _sensorTechnology = recordingBegin.Image.Technology;
        }

        /// <summary>
        /// Corner origin (mm) of a volume centred on the rotation centre in x and y, whose bottom lies where the
        /// lowest radiated ray crosses the rotation axis: the detector bottom edge raised by the collimator shift
        /// (both mm on the detector) scaled by focus-axis over focus-sensor distance.
        /// </summary>
        public void ReCalcOrigin(double[] rotCenter, float detectorBottom, float axisFocusDist, float sensorFocusDist,
                                 float collimatorFocusShift, out double[] origin, float[] voxelSizes, int[] volSizes)
        {
            origin = new[]
            {
                rotCenter[0] - 0.5 * volSizes[0] * voxelSizes[0],
                rotCenter[1] - 0.5 * volSizes[1] * voxelSizes[1],
                rotCenter[2] - (detectorBottom - collimatorFocusShift) * axisFocusDist / sensorFocusDist
            };
        }
    }
}
