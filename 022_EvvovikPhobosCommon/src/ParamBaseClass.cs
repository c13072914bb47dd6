/*
 * Holds one measured value with its reference, percentage tolerances and rounding precision, and
 * decides whether the value lies in the tolerance band. Assigning Value rounds it and recomputes
 * Passed through ValueAccepted, so Reference and the tolerances must already be set when that
 * happens.
 */
using System;
using System.Xml.Serialization;

namespace Evvovik.Phobos.Common
{
    [Serializable]
    public class ParamBaseClass
    {
        /// <summary>
        /// Defaults leave the band open. The upper bound is positive infinity directly, and the
        /// lower bound works out as infinite Reference times (1 − ∞), which is negative infinity.
        /// With Value null, Passed stays false.
        /// </summary>
        public ParamBaseClass()
        {
            Precision = 3;
            LowerTolerance = double.PositiveInfinity;
            UpperTolerance = double.PositiveInfinity;
            Reference = double.PositiveInfinity;
            Value = null;
            Passed = false;
        }

        /// <summary>
        /// Precision is assigned first because the Value setter rounds with it;
        /// moving it later would round with the old precision.
        /// </summary>
        public ParamBaseClass(double reference, double lowerTolerance, double upperTolerance, double? value = null, int precision = 3)
        {
            Precision = precision;
            LowerTolerance = lowerTolerance;
            UpperTolerance = upperTolerance;
            Reference = reference;
            // Value comes last because its setter computes Passed from Reference and the
            // tolerances; assigned earlier, it would be tested against zeros.
            Value = value;
        }

        #region -----------  ABSOLUTE PROPERTIES IN  XML-------------

        [XmlIgnore]
        public double AbsoluteLowerTolerance
        {
            get
            {
                // Negative infinity means no lower bound. Without this check, 1 − (−∞ / 100) would
                // make the bound +∞ for a positive Reference, and every value would fail.
                if (double.IsNegativeInfinity(LowerTolerance))
                {
                    return double.NegativeInfinity;
                }

                // The tolerance is a percentage of Reference: Reference 100, LowerTolerance 10 and
                // Precision 3 give round(100 × 0.9, 3) = 90.
                return Math.Round((Reference * (1 - (LowerTolerance / 100))), Precision, MidpointRounding.AwayFromZero);
            }
        }

        [XmlIgnore]
        public double AbsoluteUpperTolerance
        {
            get
            {
                if (double.IsPositiveInfinity(UpperTolerance))
                {
                    return double.PositiveInfinity;
                }

                return Math.Round((Reference * (1 + (UpperTolerance / 100))), Precision, MidpointRounding.AwayFromZero);
            }
        }

        #endregion -----------  ABSOLUTE PROPERTIES IN  XML-------------

        #region -------------- PROPERTIES IN  XML--------------

        [XmlElement(ElementName = "LowerTolerance", Order = 3)]
        public double LowerTolerance { get; set; }

        [XmlElement(ElementName = "Passed", Order = 6)]
        public bool Passed { get; set; }

        [XmlElement(ElementName = "Precision", Order = 2)]
        public int Precision { get; set; }
        

        private double _reference;

        [XmlElement(ElementName = "Reference", Order = 1)]
        public double Reference
        {
            get => Math.Round(_reference, Precision, MidpointRounding.AwayFromZero);
            // Rounds with the current Precision when read, for example 1.23456 with
            // precision 3 reads 1.235.
            set => _reference = value;
        }

        [XmlElement(ElementName = "UpperTolerance", Order = 4)]
        public double UpperTolerance { get; set; }


        private double? _value;

        /// <summary>
        /// Order puts Precision (2) before Value (5), so reading XML rounds Value with the stored
        /// precision. Passed (6) comes after and replaces the flag the setter computed.
        /// </summary>
        [XmlElement(ElementName = "Value", Order = 5)]
        public double? Value
        {
            get => _value;
            set
            {
                if (value.HasValue == true)
                {
                    value = Math.Round(value.Value, Precision, MidpointRounding.AwayFromZero);
                    // Passed is fixed here; changing Reference, the tolerances or Precision later
                    // does not update it.
                    Passed = ValueAccepted(value.Value);
                }
                else
                {
                    Passed = false;
                }
                _value = value;
            }
        }

        /// <summary>
        /// Uses the same bounds as the Absolute properties, and both ends are inclusive. With
        /// Reference 100, tolerances 10 and 5 and Precision 3, 104.9996 rounds to 105 and passes,
        /// while 105.0006 rounds to 105.001 and fails.
        /// </summary>
        public bool ValueAccepted(double value)
        {
            double val = Math.Round(value, Precision, MidpointRounding.AwayFromZero);
            double lower = double.NegativeInfinity;

            if (double.IsNegativeInfinity(LowerTolerance) == false)
            {
                lower = Math.Round((Reference * (1 - (LowerTolerance / 100))), Precision, MidpointRounding.AwayFromZero);
            }

            double upper = double.PositiveInfinity;

            if (double.IsPositiveInfinity(UpperTolerance) == false)
            {
                upper = Math.Round((Reference * (1 + (UpperTolerance / 100))), Precision, MidpointRounding.AwayFromZero);
            }

            return lower <= val && val <= upper;
        }
        #endregion -------------- PROPERTIES IN  XML--------------
    }
}
