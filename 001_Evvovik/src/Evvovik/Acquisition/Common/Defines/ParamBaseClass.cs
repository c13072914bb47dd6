using System;

namespace Evvovik.Acquisition.Common.Defines
{
	/// <summary>
	/// base params like calibration, sensitivity classes must derive from this class
	/// </summary>
	[Serializable]
	public class ParamBaseClass
	{
		/// <summary>
		/// gets or sets the Reference.
		/// Represents an calibration, sensitivity etc. reference value
		/// </summary>
		/// <value>reference</value>
		[System.Xml.Serialization.XmlElement(ElementName="Reference")]
		public double Reference { get; set; }

		/// <summary>
		/// gets or sets the Precision. Precision of calculations
		/// </summary>
		/// <value>Precision</value>
	    public int Precision { get; set; }

		/// <summary>
		/// gets or sets the lower bound of valid measurement values. Valid range is [Reference - x%, Reference + y%]
		/// </summary>
		/// <value>lower tolerance in percent</value>
		[System.Xml.Serialization.XmlElement(ElementName="LowerTolerance")]
		public double LowerTolerance{ get; set; }

		/// <summary>
		/// gets or sets the upper bound of valid measurement values. Valid range is [Reference - x%, Reference + y%]
		/// </summary>
		/// <value>upper tolerance in percent</value>
		[System.Xml.Serialization.XmlElement(ElementName="UpperTolerance")]
		public double UpperTolerance { get; set; }

		/// <summary>
		/// gets or sets the measurement value.
		/// </summary>
		/// <value>measurement value</value>
		[System.Xml.Serialization.XmlElement(ElementName="Value")]
		public double? Value
        {
            // Rounds a non-null value to Precision and sets Passed in the same step, so Precision
            // must be set before Value. When XML is read, Passed is read again and overwrites the
            // computed one.
            get { return _value; }
	        set
    	    {
                if (value.HasValue)
                {
                    // With Precision 2, 1.005 becomes 1.01 with away-from-zero rounding, not
                    // banker's rounding, though the binary form of the double can still shift
                    // this.
                    value = Math.Round(value.Value, Precision, MidpointRounding.AwayFromZero);
                    Passed = ValueAccepted(value.Value);
                }
                else
                {
                    // Clearing the value clears the verdict too, so Passed is never left from an
                    // earlier value.
                    Passed = null;
                }

                _value = value;
    	    }
	    }

	    private double? _value = null;

        /// <summary>
        /// Determines whether the serialized stream should serialize the value
        /// </summary>
        /// <returns>true if value exists false otherwise</returns>
        public bool ShouldSerializeValue()
	    {
	        return _value != null;
	    }

        /// <summary>
		/// gets or sets the parameter acceptance detection.
		/// </summary>
		/// <value>Passed</value>
		[System.Xml.Serialization.XmlElement(ElementName="Passed")]
		public bool? Passed { get; set; }

        /// <summary>
        /// Determines whether the serialized stream should serialize the property Passed
        /// </summary>
        /// <returns>true if Passed exists false otherwise</returns>
        public bool ShouldSerializePassed()
        {
            return Passed != null;
        }

        /// <summary>
        /// the constructor
        /// </summary>
        public ParamBaseClass()
		{
            // Infinity marks no reference and no tolerance. Checking a value against this gives a
            // NaN bound, so every value is rejected.
            Reference = Double.PositiveInfinity;
            LowerTolerance = Double.PositiveInfinity;
            UpperTolerance = Double.PositiveInfinity;
            _value = null;
            Passed = null;
            Precision = 2;
        }

		/// <summary>
		/// the constructor
		/// </summary>
		public ParamBaseClass(double reference, double lowerTolerance, double upperTolerance, double? value = null, int precision = 2)
		{
            Reference = reference;
            LowerTolerance = lowerTolerance;
            UpperTolerance = upperTolerance;
		    // Unlike the property setter, this stores the value without rounding it; only the
		    // acceptance check rounds.
		    _value = value;
		    Precision = precision;

            if (_value.HasValue)
            {
                Passed = ValueAccepted(_value.Value);
            }
            else
            {
                Passed = null;
            }
        }

		/// <summary>
		/// Determines whether the specified value is accepted.
		/// </summary>
		/// <param name="value">value</param>
		/// <returns>true od false</returns>
		public bool ValueAccepted(double value)
		{
		    // Both bounds and the value are rounded to Precision before they are compared, and
		    // both ends are inclusive. Reference 100, lower 5, upper 10 accepts 95.00 through
		    // 110.00.
		    return ( (Math.Round(Reference*(1-LowerTolerance/100), Precision, MidpointRounding.AwayFromZero) <= 
                     Math.Round(value, Precision, MidpointRounding.AwayFromZero)) &&
                     (Math.Round(value, Precision, MidpointRounding.AwayFromZero) <= 
                     Math.Round(Reference*(1+UpperTolerance/100), Precision, MidpointRounding.AwayFromZero)) );
		}

        /// <summary>
        /// Returns a pretty print for acceptance of the value (human readable message with value and the acceptance information)
        /// </summary>
        /// <param name="value">value</param>
        /// <returns>human readable message</returns>
        public string PrettyPrintAcceptance(double value)
        {
            if (ValueAccepted(value))
            {
                return string.Format("value {0} accepted (reference: {1}, allowed range: [{2} .. {3}]",
                    Math.Round(value, Precision, MidpointRounding.AwayFromZero),
                    Math.Round(Reference, Precision, MidpointRounding.AwayFromZero),
                    Math.Round(Reference * (1 - (LowerTolerance / 100)), Precision, MidpointRounding.AwayFromZero),
                    Math.Round(Reference * (1 + (UpperTolerance / 100)), Precision, MidpointRounding.AwayFromZero));
            }
            else
            {
                return string.Format("value {0} rejected (reference: {1}, allowed range: [{2} .. {3}]",
                    Math.Round(value, Precision, MidpointRounding.AwayFromZero),
                    Math.Round(Reference, Precision, MidpointRounding.AwayFromZero),
                    Math.Round(Reference * (1 - (LowerTolerance / 100)), Precision, MidpointRounding.AwayFromZero),
                    Math.Round(Reference * (1 + (UpperTolerance / 100)), Precision, MidpointRounding.AwayFromZero));
            }
        }

		/// <summary>
		/// output function for Parameters
		/// </summary>
		public override string ToString()
		{
			string ret;
            // Math.Round throws ArgumentOutOfRangeException for a Precision outside 0 to 15; that
            // is an ArgumentException, caught below.
            try
            {
                // Same bounds as ValueAccepted, written as Reference plus or minus a percentage of
                // it.
                double upperBorder = Math.Round(Reference + (Reference * UpperTolerance / 100), Precision, MidpointRounding.AwayFromZero);
                double lowerBorder = Math.Round(Reference - (Reference * LowerTolerance / 100), Precision, MidpointRounding.AwayFromZero);

                ret = string.Format("Value: {0:0.00}\r\nTolerance: {1:0.00} - {2:0.00}\r\nPassed: {3}\r\n", Value, lowerBorder, upperBorder, Passed);
            }
            catch (ArgumentException ex)
            {
                ret = string.Format("Value: {0:0.00}\r\nPrecision={1}\r\nArgumentException=\"{2}\"", Value, Precision, ex.Message);
            }
			return ret;
		}
    }
}
