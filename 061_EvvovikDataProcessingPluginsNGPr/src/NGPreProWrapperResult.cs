using System;
using System.Linq;
using Evvovik.DataProcessing.Base.DataTypes;

namespace Evvovik.DataProcessing.Plugins.NGPrePro
{
    /// <summary>
    /// Result of a NGPrePro wrapper invocation
    /// </summary>
    [CLSCompliant(false)]
    public class NGPreProWrapperResult
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="NGPreProWrapperResult"/> class.
        /// </summary>
        public NGPreProWrapperResult()
        {
            // Image and Xml stay null until an invocation fills them, so readers must check for
            // null before use.
            Image = null;
            Xml = null;
            // The return code starts at 99 rather than 0, so a result that is never assigned does
            // not read as a zero code.
            ReturnCode = 99; 
        }

        /// <summary>
        /// Gets or sets the result image
        /// </summary>
        /// <value>The image.</value>
        public ReconstructedImage<UInt16> Image { get; set; }
        /// <summary>
        /// Gets or sets the model output in form od XML
        /// </summary>
        /// <value>The XML.</value>
        public String Xml { get; set; }
        /// <summary>
        /// Gets or sets the return code from managed wrapper invocation.
        /// </summary>
        /// <value>The return code.</value>
        public ulong ReturnCode { get; set; }
    }
}
