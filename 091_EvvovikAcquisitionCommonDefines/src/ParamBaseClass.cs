/*
 * Holds a measured value with a reference and percentage tolerances, and records whether the value
 * lies within them. Setting Value rounds it to Precision and updates Passed through ValueAccepted,
 * so Reference, the tolerances and Precision must be set before Value; changing them later does
 * not recompute Passed. XmlSerializer writes Value and Passed only when they are non-null, through
 * the ShouldSerialize methods.
 */
namespace Evvovik.Acquisition.Common.Defines
{
    using System;
    using System.Xml.Serialization;

    /// <summary>
    /// The base class for all job parameters and other optics data, containing the value
    /// and its tolerance
    /// </summary>
    [Serializable]
    public class ParamBaseClass
    {
        private double? _value;

        /// <summary>
        /// Defaults put Reference and both tolerances at positive infinity and leave Value and
        /// Passed null, so the XML carries no Value until one is assigned.
        /// </summary>
        public ParamBaseClass()
        {
            Reference = Double.PositiveInfinity;
            LowerTolerance = Double.PositiveInfinity;
            UpperTolerance = Double.PositiveInfinity;
            _value = null;
            Passed = null;

            Precision = 2;
        }

        public ParamBaseClass(double reference, double lowerTolerance, double upperTolerance, double? value = null, int precision = 2)
        {
            this.Reference = reference;
            this.LowerTolerance = lowerTolerance;
            this.UpperTolerance = upperTolerance;
            // Unlike the Value setter, the constructor stores value without rounding it; Passed is
            // still computed, and ValueAccepted rounds internally.
            this._value = value;
            this.Precision = precision;

            if (_value.HasValue)
            {
                Passed = ValueAccepted(_value.Value);
            }
            else
            {
                Passed = null;
            }
        }

        [XmlElement(ElementName = "Reference")]
        public double Reference { get; set; }

        /// <summary>
        /// Number of digits after decimal point to which the value should be
        /// rounded to
        /// </summary>
        public int Precision { get; set; }

        [XmlElement(ElementName = "LowerTolerance")]
        public double LowerTolerance { get; set; }

        [XmlElement(ElementName = "UpperTolerance")]
        public double UpperTolerance { get; set; }

        [XmlElement(ElementName = "Value")]
        public double? Value
        {
            get
            {
                return _value;
            }

            set
            {
                // Example: Precision 2 turns 9.876 into 9.88 before the acceptance check; a null
                // value clears both Value and Passed.
                var roundedValue = value.HasValue ? Math.Round(value.Value, Precision, MidpointRounding.AwayFromZero) : (double?)null;
                Passed = roundedValue.HasValue ? ValueAccepted(roundedValue.Value) : (bool?)null;
                this._value = roundedValue;
            }
        }

        /// <summary>
        /// Method used by XmlSerializer to just exclude empty Value properties from the xml instance of this class
        /// </summary>
        public bool ShouldSerializeValue()
        {
            return _value != null;
        }

        [XmlElement(ElementName = "Passed")]
        public bool? Passed { get; set; }

        /// <summary>
        /// Method used by XmlSerializer to just exclude empty Passed properties from the xml instance of this class
        /// </summary>
        public bool ShouldSerializePassed()
        {
            return Passed != null;
        }

        /// <summary>
        /// Tolerances are percentages of Reference: with Reference 10, LowerTolerance 5,
        /// UpperTolerance 10 and Precision 2 the range is [9.5 .. 11], both ends inclusive; 11.004
        /// rounds to 11.00 and is accepted, while 11.006 rounds to 11.01 and is rejected.
        /// </summary>
        public bool ValueAccepted(double value)
        {
            return Math.Round(Reference * (1 - LowerTolerance / 100), Precision, MidpointRounding.AwayFromZero) <= Math.Round(value, Precision, MidpointRounding.AwayFromZero)
                   && Math.Round(value, Precision, MidpointRounding.AwayFromZero) <= Math.Round(Reference * (1 + UpperTolerance / 100), Precision, MidpointRounding.AwayFromZero);
        }

        /// <summary>
        /// Uses the same rounded bounds as ValueAccepted, and the two branches differ only in the
        /// word accepted or rejected, e.g. "value 11.01 rejected (reference: 10, allowed range:
        /// [9.5 .. 11]".
        /// </summary>
        public string PrettyPrintAcceptance(double value)
        {
            if (ValueAccepted(value))
            {
                return string.Format("value {0} accepted (reference: {1}, allowed range: [{2} .. {3}]", Math.Round(value, Precision, MidpointRounding.AwayFromZero),
                                     Math.Round(Reference, Precision, MidpointRounding.AwayFromZero),
                                     Math.Round(Reference * (1 - LowerTolerance / 100), Precision, MidpointRounding.AwayFromZero),
                                     Math.Round(Reference * (1 + UpperTolerance / 100), Precision, MidpointRounding.AwayFromZero));
            }
            else
            {
                return string.Format("value {0} rejected (reference: {1}, allowed range: [{2} .. {3}]", Math.Round(value, Precision, MidpointRounding.AwayFromZero),
                                     Math.Round(Reference, Precision, MidpointRounding.AwayFromZero),
                                     Math.Round(Reference * (1 - LowerTolerance / 100), Precision, MidpointRounding.AwayFromZero),
                                     Math.Round(Reference * (1 + UpperTolerance / 100), Precision, MidpointRounding.AwayFromZero));
            }
        }

        public override string ToString()
        {
            string result;
            // Math.Round throws ArgumentOutOfRangeException, an ArgumentException, when Precision
            // is below 0 or above 15; the catch then reports Value, Precision and the message
            // instead of the bounds.
            try
            {
                // These bounds equal those in ValueAccepted, written as Reference plus or minus
                // its percentage share.
                var upperAllowed = Math.Round(Reference + (Reference * UpperTolerance) / 100, Precision, MidpointRounding.AwayFromZero);
                var lowerAllowed = Math.Round(Reference - (Reference * LowerTolerance) / 100, Precision, MidpointRounding.AwayFromZero);

                // The 0.00 format always shows two decimals whatever Precision is, and a null
                // Value or Passed prints as empty text.
                result = string.Format("Value: {0:0.00}\r\nTolerance: {1:0.00} - {2:0.00}\r\nPassed: {3}\r\n", Value, lowerAllowed, upperAllowed, Passed);
            }
            catch (ArgumentException e)
            {
                result = string.Format("Value: {0:0.00}\r\nPrecision={1}\r\nArgumentException=\"{2}\"", Value, Precision, e.Message);
            }

            return result;
        }
    }
}
