using System;

namespace Evvovik.Acquisition.Common.Defines
{
    /// <summary>
    /// Acceptance result that also carries external XML as raw bytes.
    /// </summary>
    public class AcceptanceDataResult : DataResult
    {
        /// <summary>
        /// Just to make naming consistent across all results
        /// </summary>
        public override string OrderResultType
        {
            get
            {
                // Fixed literal, so renaming the class does not change the result type string.
                return "AcceptanceDataResult";
            }
        }

        public Byte[] QualityCheckInfo { get; set; } // for storing external xml data in SimpleSuiteDB
    }
}
