using System;
using Evvovik.DataProcessing.Base.Interfaces;

namespace Evvovik.DataProcessing.Plugins.NGPrePro
{
    /// <summary>
    /// Encapsulates all data required by NGPrePro
    /// </summary>
    public class NGPreProComponentInput
    { /// <summary>
        /// Initializes a new instance of the <see cref="NGPreProComponentInput"/> class.
        /// </summary>
        public NGPreProComponentInput()
        {
            // Every field gets an explicit start value, so a caller that sets only some properties
            // still passes known defaults to the wrapper.
            Image = null;
            Xml =null;
            IsPanImage = false;
            // DoseAreaProduct starts at -1 rather than 0, so an unset dose can be told apart from
            // a measured value of zero.
            DoseAreaProduct = -1;
            // Voltage and current start at 0 and have no separate unset marker, so zero here
            // cannot be told apart from a real reading.
            ExposurekV = 0;
            ExposuremA = 0;
            
        }

        /// <summary>
        /// Gets or sets the image.
        /// </summary>
        /// <value>The image.</value>
        [CLSCompliant(false)]
        public IImage<UInt16> Image { get; set; }
        /// <summary>
        /// Gets or sets the XML.
        /// </summary>
        /// <value>The XML.</value>
        public String Xml { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is pan image.
        /// </summary>
        /// <value><c>true</c> if this instance is pan image; otherwise, <c>false</c>.</value>
        public bool IsPanImage { get; set; }

        /// <summary>
        /// Gets or sets the DAP of the pan used.
        /// </summary>
        public Int32 DoseAreaProduct { get; set; }

        /// <summary>
        /// Gets or sets the pan high-voltage in kV used for acquisition of the image.
        /// </summary>
        public Single ExposurekV { get; set; }

        /// <summary>
        /// Gets or sets the pan current in mA used for acquisition of the image.
        /// </summary>
        public Single ExposuremA { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the image was taken in termination state. This is only of interest for GDExt images.
        /// In this cases GDExt checks whether the processing pipeline was terminated with a success message according to the post conditions
        /// of the nominal processing pipeline. If this condition is false the image needs to be discarded.
        /// </summary>
        public Boolean IsTerminationStateOk { get; set; }
    }
}
