using System;
using System.Xml.Serialization;

namespace Evvovik.DataProcessing.Plugins.SPCSFrameCorrections
{
    [Serializable]
    [XmlRoot(ElementName = "Params")]
    public class ResidualOffsetCorrectorParameter
    {
        public ResidualOffsetCorrectorParameter()
        {
            ImageStackSize = 150;
            FramesBeforeCount = 1;
        }

        /// <summary>
        /// The number of frames processed together
        /// </summary>
        public int ImageStackSize { get; set; }

        /// <summary>
        /// The number of preceding frames whose residual offset is removed
        /// </summary>
        public int FramesBeforeCount { get; set; }
    }
}
