using System;
using System.Xml.Serialization;
using Evvovik.Acquisition.Common.Defines;

namespace Evvovik.DataProcessing.Plugins.LUTFilter
{
    [Serializable]
    [XmlRoot(ElementName = "Params")]
    public class LUTFilterParameter
    {
        /// <summary>
        /// Compared against the cast RecordingKind to select the pano-D settings in the
        /// RecordingBeginV2 constructor.
        /// </summary>
        private const int PanoDRecordingKind = 16777777;

        private double _normalizeMinimum;
        private SamplingPointEntry[] _samplingPoints;
        /// <summary>
        /// The initializer matters because the setters below read _bitDepth while _normalizeFactor
        /// is being computed, before the constructor has assigned BitDepth.
        /// </summary>
        private int _bitDepth = 12;
        private double _normalizeFactor = 1;
        private double _normalizeMaximum = 1;

        #region Ctor

        public LUTFilterParameter()
        {
            LUTMode = LUTModeEnum.ApplyLut;
            // With the defaults 0..1 and 12 bits, NormalizeFactor comes out as 4095.
            NormalizeMaximum = 1.0;
            NormalizeMinimum = 0.0;
            _samplingPoints = new SamplingPointEntry[2];
            _samplingPoints[0] = new SamplingPointEntry(0.0, 0.0);
            _samplingPoints[1] = new SamplingPointEntry(1.0, 1.0);

            BitDepth = 12;
            ClipMin = 0.0f;
            // ClipMax is computed from BitDepth at this point, so with 12 bits it is 4095.
            ClipMax = (1 << BitDepth) - 1;
            StoreMinMax = false;
            MuWater = 0.018f;
            MuAir = 0.002f;
            HUOffset = 2048;
        }

        /// <summary>
        /// Only the pano-D recording kind changes the defaults; every other kind keeps the 12-bit
        /// ApplyLut settings.
        /// </summary>
        public LUTFilterParameter(RecordingBeginV2 recordingBegin)
            : this()
        {
            if ((int)recordingBegin.Image.RecordingKind == PanoDRecordingKind)
            {
                BitDepth = 16;
                StoreMinMax = true;
                LUTMode = LUTModeEnum.NormalizeOnly;
                // 0xFFF is 4095, the same value the default constructor assigns to ClipMax.
                ClipMax = 0xFFF;
            }
        }

        #endregion

        #region Properties

        /// <summary>
        /// Bit depth after scaling and offsetting. Depth is between 1 to 16. Must be set before NormalizeMaximum.</summary>
        public int BitDepth
        {
            get { return _bitDepth; }
            set
            {
                // Only 1..16 is accepted. Even so, LUTBase still guards against values above 16.
                if (value <= 0 || value > 16)
                    throw new InvalidOperationException("Invalid bit depth, must be between 0 and 16.");
                _bitDepth = value;
                // NormalizeFactor is recalculated whenever BitDepth, NormalizeMaximum or
                // NormalizeMinimum changes. An explicit NormalizeFactor assignment is overwritten
                // by any of these setters that runs after it.
                _normalizeFactor = ((1 << BitDepth) - 1.0) / (_normalizeMaximum - _normalizeMinimum);
            }
        }

        /// <summary>
        /// Clip maximum value. First clamped to Min and Max
        /// </summary>
        public float ClipMax { get; set; }

        /// <summary>
        /// Clip minimum value. After clamping to Clip scaled to (value-Min) &gt; 0.
        /// </summary>
        public float ClipMin { get; set; }

        public LUTModeEnum LUTMode { get; set; }

        public double NormalizeFactor
        {
            get { return _normalizeFactor; }
            set
            {
                // The factor must be positive.
                if (value <= 0)
                    throw new InvalidOperationException("NormalizeFactor must be > 0");
                _normalizeFactor = value;
            }
        }

        /// <summary>
        /// Defaults to 1.0f. Maximum value. NormalizeFactor is set thereafter
        /// </summary>
        public double NormalizeMaximum
        {
            get { return _normalizeMaximum; }
            set
            {
                // Only positivity is checked here. A maximum equal to NormalizeMinimum makes the
                // factor infinite, and one below it makes the factor negative.
                if (value <= 0)
                    throw new InvalidOperationException("NormalizeMaximum must be > 0");
                _normalizeMaximum = value;
                _normalizeFactor = ((1 << BitDepth) - 1.0) / (_normalizeMaximum - _normalizeMinimum);
            }
        }

        /// <summary>Defaults to 0.0f. Minimum value. This is substracted of all LUT indices prior multiplication with NormalizeFactor.</summary>
        public double NormalizeMinimum
        {
            get { return _normalizeMinimum; }
            set
            {
                // There is no validation, so the order of assignment relative to NormalizeMaximum
                // decides which intermediate factor gets computed.
                _normalizeMinimum = value;
                _normalizeFactor = ((1 << BitDepth) - 1.0) / (_normalizeMaximum - _normalizeMinimum);
            }
        }

        /// <summary>
        /// Sampling points describe a piecewise linear sampling function. They are normalized between 0.0 - 1.0
        /// These points are equal to the lower and higher bound of the input data. 
        /// Defaults to 0.0 and 1.0.
        /// </summary>
        public SamplingPointEntry[] SamplingPoints
        {
            get { return _samplingPoints; }
            set
            {
                // Two points are enough for the linear lookup table. Map12BitCompressed needs at
                // least three.
                if (value.Length < 2)
                    throw new InvalidOperationException("At least two sampling points are needed");
                _samplingPoints = value;
            }
        }

        /// <summary>
        /// Store min/max values into recording.
        /// </summary>
        public bool StoreMinMax { get; set; }

        /// <summary>
        /// Only used in case LUTModeEnum.MapHU is selected. (MapHU uses Houndsfield Stopping Power Factor (MS))
        /// </summary>
        public float MuWater { get; set; }

        /// <summary>
        /// Only used in case LUTModeEnum.MapHU is selected. (MapHU uses Houndsfield Stopping Power Factor (MS))
        /// </summary>
        public float MuAir { get; set; }

        /// <summary>
        /// Only used in case LUTModeEnum.MapHU is selected. (MapHU uses Houndsfield Stopping Power Factor (MS))
        /// </summary>
        public float HUOffset { get; set; }

        #endregion

        #region static factory methods

        /// <summary>
        /// BitDepth 16 with the default 0..1 range gives NormalizeFactor 65535.
        /// </summary>
        public static LUTFilterParameter Create16BitAndAndScalingOnlyIfRequired(bool storeMinMax)
        {
            return new LUTFilterParameter
            {
                BitDepth = 16,
                LUTMode = LUTModeEnum.UshortConversionAndScalingOnlyIfRequired,
                StoreMinMax = storeMinMax
            };
        }

        public static LUTFilterParameter Create16BitNormalize(bool storeMinMax, bool normalizeMaxOnly)
        {
            return new LUTFilterParameter
            {
                BitDepth = 16,
                LUTMode = normalizeMaxOnly ? LUTModeEnum.NormalizeMaxValue : LUTModeEnum.NormalizeOnly,
                StoreMinMax = storeMinMax
            };
        }

        public static LUTFilterParameter Create12BitNormalize(bool storeMinMax)
        {
            return new LUTFilterParameter
            {
                BitDepth = 12,
                LUTMode = LUTModeEnum.NormalizeOnly,
                StoreMinMax = storeMinMax
            };
        }


        /// <summary>
        /// Create the default LUT parameter, for X-Ray images
        /// </summary>
        /// <param name="resolution">Resolution of the image. (for axial switch between Camera binning modes)</param>
        /// <param name="volArea">Volume area</param>
        public static LUTFilterParameter Create3D12BitParameter(P2K_EO_FCTID_TYPE resolution, P2K_EO_FCTID_TYPE volArea)
        {
            // SamplingPoints is assigned a new array of null entries, which the next lines fill;
            // the setter only checks the array's length.
            LUTFilterParameter filter = new LUTFilterParameter
            {
                LUTMode = LUTModeEnum.ApplyLut,
                BitDepth = 12,
                //ShearLayerCorrected VolTiff has negative values (Bone) as well the positive range normalized between 1. (Values are absorption in 1/cm and derive from  the Lambert-Beer law)
                ClipMin = -0.02f, //esp for bone needed
                ClipMax = 0.120f,
                SamplingPoints = new SamplingPointEntry[2]
            };
            // The identity curve makes the table a plain linear map from ClipMin..ClipMax onto
            // 0..4095.
            filter.SamplingPoints[0] = new SamplingPointEntry(0.0, 0.0);
            filter.SamplingPoints[1] = new SamplingPointEntry(1, 1);

            return filter;
        }

        /// <summary>
        /// Create the default LUT parameter, 16 bit
        /// </summary>
        /// <param name="resolution">Resolution of the image. (for axial switch between Camera binning modes)</param>
        /// <param name="volArea">Volume area</param>
        public static LUTFilterParameter Create3D16BitParameter(P2K_EO_FCTID_TYPE resolution, P2K_EO_FCTID_TYPE volArea)
        {
            LUTFilterParameter filter = new LUTFilterParameter
            {
                LUTMode = LUTModeEnum.ApplyLut,
                BitDepth = 16,
                ClipMin = -0.0375f,
                ClipMax = 0.4f,
                SamplingPoints = new SamplingPointEntry[3]
            };
            filter.SamplingPoints[0] = new SamplingPointEntry(0.0, 0.0);
            // The lower 38.3% of the clipped range maps to only 4.5% of the output, leaving most
            // output levels for the upper part.
            filter.SamplingPoints[1] = new SamplingPointEntry(0.383, 0.045);
            filter.SamplingPoints[2] = new SamplingPointEntry(1, 1);

            return filter;
        }

        /// <summary>
        /// Create the default LUT parameter. 12bit, compressed values
        /// </summary>
        /// <param name="resolution">Resolution of the image. (for axial switch between Camera binning modes)</param>
        /// <param name="volArea">Volume area</param>
        public static LUTFilterParameter Create3D12BitCompressed(P2K_EO_FCTID_TYPE resolution, P2K_EO_FCTID_TYPE volArea)
        {
            LUTFilterParameter filter = new LUTFilterParameter
            {
                LUTMode = LUTModeEnum.Map12BitCompressed,
                BitDepth = 12,
                ClipMin = -0.0375f,
                ClipMax = 0.4f,
                SamplingPoints = new SamplingPointEntry[3]
            };
            filter.SamplingPoints[0] = new SamplingPointEntry(0.0, 0.0);
            // 0.393 of the input reaches 0.957 of the output linearly. After that the square-root
            // tail in LUTBase covers the rest up to 4095.
            filter.SamplingPoints[1] = new SamplingPointEntry(0.393, 0.957);
            filter.SamplingPoints[2] = new SamplingPointEntry(1, 1);

            return filter;
        }

        #endregion

        #region LUT Mode definitions
        /// <summary>
        /// Defines the behaviour of the LUT lookup function.
        /// </summary>
        public enum LUTModeEnum
        {
            /// <summary>
            /// The LUT is applied (default)
            /// </summary>
            ApplyLut,

            /// <summary>
            /// Clip values below NormalizeMinimum followed by a normalization and (float to ushort) conversion by multiplying with
            /// NormalizeFactor.
            /// </summary>
            NormalizeOnly,

            /// <summary>Clip values to NormalizeMinimum and NormalizeMaximum followed by a normalization and (float to ushort) conversion by multiplying with
            /// NormalizeFactor.</summary>
            LimitedNormalize,

            /// <summary>
            /// Converts float image to ushort, sclaes image by multiplying with NormalizeFactor only if image data is > 1.0 (normalized float image)
            /// </summary>
            UshortConversionAndScalingOnlyIfRequired,

            /// <summary>
            /// Same a NormalizeOnly but can be used to cut of high intensity values
            /// Clip values below NormalizeMinimum followed by a normalization and (float to ushort) conversion by multiplying with
            /// NormalizeFactor and a NormlizationMaximum maximum!
            /// </summary>
            NormalizeMaxValue,
            /// <summary>
            /// Calculate Houndsfield units from data, using the Houndsfield formula; sets the voxel to 0 if the value is not defined (e.g. Teeth / Markers)
            /// </summary>
            MapHU,
            /// <summary>
            /// Map float image to a 12 bit compressed output. 
            /// LUT needs to be set up correctly
            /// </summary>
            Map12BitCompressed,
        }
        #endregion

        /// <summary>
        /// Both a parameterless constructor and public setters are present, which XmlSerializer
        /// needs.
        /// </summary>
        [Serializable]
        public class SamplingPointEntry
        {
            public SamplingPointEntry()
            {
            }

            public SamplingPointEntry(double oldval, double newval)
            {
                Old = oldval;
                New = newval;
            }

            public double New { get; set; }

            public double Old { get; set; }
        }
    }
}
