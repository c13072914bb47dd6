using System;

namespace Evvovik.DataProcessing.Plugins.LUTFilter
{
    public class LUTBase
    {
        private ushort[] _lut;
        private ushort[] _ushortdirectlut;
        private (float, double, double, double) _ushortdirectlutKey;
        private int _maxOutValue;

        public LUTFilterParameter Parameter
        {
            get;
            private set;
        }

        /// <summary>Initializes the LUT based on the given parameters.</summary>
        public void InitializeLut(LUTFilterParameter lutParams)
        {
            Parameter = lutParams;
            _ushortdirectlut = null;

            // Computed before the clamp below, so this is the only place the output range is
            // fixed; BitDepth 12 gives 4095, 16 gives 65535.
            _maxOutValue = (1 << Parameter.BitDepth) - 1;

            // The normalize modes convert arithmetically in LutLookup and never touch _lut, so no
            // table is built for them.
            if (Parameter.LUTMode == LUTFilterParameter.LUTModeEnum.NormalizeOnly ||
                Parameter.LUTMode == LUTFilterParameter.LUTModeEnum.LimitedNormalize ||
                Parameter.LUTMode == LUTFilterParameter.LUTModeEnum.NormalizeMaxValue)
                return;

            //LUT can handle up to 16bit input
            _lut = new ushort[65536];

            int size = _lut.Length;

            if (Parameter.BitDepth > 16)
                Parameter.BitDepth = 16;

            LUTFilterParameter.SamplingPointEntry[] curve = Parameter.SamplingPoints;

            for (int x = 0; x < size; x++)
            {
                // Table index x maps onto 0..1; with 65536 entries, index 32768 is about 0.50001.
                double xVal = (double)x / (double)(size - 1);
                int i = 0;
                while (xVal > curve[i + 1].Old && i + 2 < curve.Length) i++;

                // Linear interpolation between the two sampling points, scaled by _maxOutValue.
                // Sampling points with equal Old values divide by zero here.
                double yVal = (curve[i].New + (
                    (curve[i + 1].New - curve[i].New) *
                    (xVal - curve[i].Old)
                        / (curve[i + 1].Old - curve[i].Old))) * (_maxOutValue);

                //No clipping... it's a LUT ;-))
                _lut[x] = (ushort)(yVal + 0.5);
            }

            // The compressed curve first builds the linear table, then overwrites everything past
            // the second-to-last sampling point.
            if (
                Parameter.LUTMode == LUTFilterParameter.LUTModeEnum.Map12BitCompressed)
            {
                ApplyLutSqrtTransform();
            }

        }
        /// <summary>
        /// Replaces the last segment with a square-root curve that starts at the table value of the
        /// second-to-last sampling point. It needs at least three sampling points, since it reads
        /// curve[i - 1].
        /// </summary>
        private void ApplyLutSqrtTransform()
        {
            int size = _lut.Length;
            LUTFilterParameter.SamplingPointEntry[] curve = Parameter.SamplingPoints;
            int i = curve.Length - 2;
            int x = (int)(curve[i].Old * (size - 1) + 0.5);
            double gradient =
                _maxOutValue * (curve[i].New - curve[i - 1].New) / (curve[i].Old - curve[i - 1].Old);
            // k is chosen so that at xVal = 1 the curve reaches _lut[x] + (_maxOutValue -
            // _lut[x]), which is _maxOutValue.
            double k = (_maxOutValue - _lut[x]) * (_maxOutValue - _lut[x]) / (gradient * (1 - curve[i].Old));

            for (int j = x + 1; j < size; j++)
            {
                double xVal = (double)j / (double)(size - 1);
                _lut[j] = (ushort)(_lut[x] + Math.Sqrt(k * gradient * (xVal - curve[i].Old)) + 0.5);
            }
        }

        /// <summary>Performs a LUT lookup for 16 bit integer arrays.</summary>
        /// <param name="viewin">The view of the input array.</param>
        /// <param name="viewout">The view of the output array.</param>
        /// <param name="magicBorderValue">The magic border value defines the value of the
        /// surrounding of the sensor.</param>
        public void LutLookup(ArraySegment<ushort> viewin, ArraySegment<ushort> viewout, float magicBorderValue)
        {
            // Builds a 65536-entry direct table by running every possible ushort value through the
            // float path. It is rebuilt when magicBorderValue or the normalize values change.
            (float, double, double, double) key = (magicBorderValue, Parameter.NormalizeMinimum, Parameter.NormalizeMaximum, Parameter.NormalizeFactor);
            if (_ushortdirectlut == null || !_ushortdirectlutKey.Equals(key))
            {
                float[] tmp = new float[65536];
                for (int i = 0; i < tmp.Length; i++) tmp[i] = i;
                _ushortdirectlut = new ushort[65536];
                LutLookup(new ArraySegment<float>(tmp), new ArraySegment<ushort>(_ushortdirectlut), magicBorderValue);
                _ushortdirectlutKey = key;
            }
            for (int i = 0; i < viewin.Count; i++)
            {
                // Indexing never goes out of range because every ushort is below 65536.
                viewout.Array[viewout.Offset + i] = _ushortdirectlut[viewin.Array[viewin.Offset + i]];
            }
        }

        /// <summary>Performs a LUT lookup for float arrays.</summary>
        /// <param name="viewin">The view of the input array.</param>
        /// <param name="viewout">The view of the output array.</param>
        /// <param name="magicBorderValue">The magic border value defines the value of the
        /// surrounding of the sensor.</param>
        public void LutLookup(ArraySegment<float> viewin, ArraySegment<ushort> viewout, float magicBorderValue)
        {
            int offset = viewout.Offset;

            float clipmin = (float)Parameter.NormalizeMinimum;
            float clipmax = (float)Parameter.NormalizeMaximum;
            float norm = (float)Parameter.NormalizeFactor;
            // Adding 0.5 before the truncating cast rounds to nearest. The normalize cases below
            // recompute this without the 0.5, so they truncate.
            float normbase = -clipmin * norm + 0.5f;

            Func<float, ushort> lookupFunction;
            switch (Parameter.LUTMode)
            {
                case LUTFilterParameter.LUTModeEnum.NormalizeOnly:
                case LUTFilterParameter.LUTModeEnum.LimitedNormalize:
                case LUTFilterParameter.LUTModeEnum.NormalizeMaxValue:
                    norm = (float)Parameter.NormalizeFactor;
                    normbase = -clipmin * norm;
                    // Values above clipmax are pulled down to clipmax; values below clipmin are
                    // zeroed by the test in the loop.
                    lookupFunction = (value) => (ushort)(Math.Min(clipmax, value) * norm + normbase);
                    break;
                case LUTFilterParameter.LUTModeEnum.UshortConversionAndScalingOnlyIfRequired:
                    norm = (float)Parameter.NormalizeFactor;
                    normbase = 0;
                    // With clipmin at 0, negative inputs become 0 in the loop below.
                    clipmin = 0;
                    lookupFunction = (value) => (ushort)(value * norm + normbase);
                    break;
                case LUTFilterParameter.LUTModeEnum.MapHU:
                    // With the defaults, water (0.018) gives 0 + 2048 and air gives -1000 + 2048 =
                    // 1048. Clamping to MuAir keeps the lower end at or above the air value.
                    lookupFunction = (value) => (ushort)(
                        (Math.Max(Parameter.MuAir, value) - Parameter.MuWater) / (Parameter.MuWater - Parameter.MuAir) * 1000.0f
                        + Parameter.HUOffset);
                    break;
                case LUTFilterParameter.LUTModeEnum.ApplyLut:
                case LUTFilterParameter.LUTModeEnum.Map12BitCompressed:
                default:
                    //I use the internal lut for 16 bit inputdata, convert from float to ushort.
                    clipmin = (float)Parameter.ClipMin;
                    clipmax = (float)Parameter.ClipMax;
                    // Spreads ClipMin..ClipMax over all 65536 table entries. For the 3D 12-bit
                    // preset (-0.02..0.12), norm is 65535 / 0.14, about 468107.
                    norm = (_lut.Length - 1) / (clipmax - clipmin);
                    normbase = -clipmin * norm + 0.5f; //Apply cliping and round
                    // Values above ClipMax are pulled down to ClipMax, which yields index 65535
                    // after rounding. The loop has already zeroed values below clipmin.
                    lookupFunction = (value) => _lut[(ushort)(Math.Min(clipmax, value) * norm + normbase)];
                    break;
            }
            for (int i = viewin.Offset; i < viewin.Offset + viewin.Count; i++)
            {
                float value = viewin.Array[i];

                // Magic border values and values below the minimum are handled as 0
                if (Single.IsNaN(value) || value == magicBorderValue || value < clipmin)
                    viewout.Array[offset] = 0;
                else
                    viewout.Array[offset] = lookupFunction(value);

                offset++;
            }
        }

        public void Release()
        {
            Parameter = null;
            _lut = null;
            _ushortdirectlut = null;
        }
    }
}
