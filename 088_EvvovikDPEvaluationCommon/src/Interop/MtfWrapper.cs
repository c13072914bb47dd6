/*
 * Defines the MTF result types: MtfResult holds a curve, its frequencies and the MTF10 and MTF50
 * values, and OptimalMtfResult pairs one with the ROI it was computed from.
 */
using System.Linq;

using Evvovik.Phobos.Common;

namespace Evvovik.DPEvaluation.Common.Interop
{
    public struct OptimalMtfResult
    {
        public OptimalMtfResult(RoiBaseClass usedRoi, MtfResult mtf)
        {
            UsedRoi = usedRoi;
            Mtf = mtf;
        }

        public RoiBaseClass UsedRoi { get; set; }

        public MtfResult Mtf { get; }
    }

    public class MtfResult
    {
        /// <summary>
        /// Allocates zero-filled curve and frequency arrays of length size; the properties are
        /// get-only, but the array elements stay writable.
        /// </summary>
        public MtfResult(int size, double mtf10, double mtf50)
        {
            Mtf10 = mtf10;
            Mtf50 = mtf50;
            Curve = new double[size];
            Frequencies = new double[size];
        }

        /// <summary>
        /// ToArray copies both sequences, so later changes to the source collections do not reach
        /// this result.
        /// </summary>
        public MtfResult(System.Collections.Generic.IEnumerable<double> curve, System.Collections.Generic.IEnumerable<double> frequencies, double mtf10, double mtf50)
        {
            Mtf10 = mtf10;
            Mtf50 = mtf50;
            Curve = curve.ToArray();
            Frequencies = frequencies.ToArray();
        }

        public double[] Curve { get; }

        public double[] Frequencies { get; }

        public double Mtf10 { get; }

        public double Mtf50 { get; }
    }
}
