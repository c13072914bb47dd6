using System;

namespace Evvovik.DataProcessing.Tools.HalfLib
{
    /// <summary>
    /// Converts between float and 16-bit half floats, stored as their raw ushort bits.
    /// </summary>
    public static class HalfLib
    {
        public static ushort[] FloatToHalfArray(float[] values)
        {
            var result = new ushort[values.Length];
            for (int i = 0; i < values.Length; i++)
            {
                // Narrowing keeps about three significant digits and turns values beyond ±65504
                // into infinity. For example, 0.1f is stored as 0.0999755859375.
                result[i] = BitConverter.HalfToUInt16Bits((Half)values[i]);
            }
            return result;
        }

        public static float[] HalfToFloatArray(ushort[] values)
        {
            var result = new float[values.Length];
            for (int i = 0; i < values.Length; i++)
            {
                // Widening to float loses nothing.
                result[i] = (float)BitConverter.UInt16BitsToHalf(values[i]);
            }
            return result;
        }
    }
}
