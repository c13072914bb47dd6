/*
 * Holds four tuning values for a global flat-image frame correction, which the constructor sets to
 * 25, 0.03, 500 and 20. All four are settable properties, so XmlSerializer can overwrite those
 * defaults from XML.
 */
using System;
using System.Xml.Serialization;

namespace Evvovik.DataProcessing.Plugins.AjatCorrections.Interop.Parameter
{
    [XmlRoot(ElementName = "GlobalFrameCorrectionParametersFlatImage1")]
    [Serializable]
    public sealed class GlobalFrameCorrectionParametersFlatImage1
    {
        public GlobalFrameCorrectionParametersFlatImage1()
        {
            FilterHalfWidth = 25;
            EnablingThreshold = .03f;
            MinContinuousRegionSize = 500;
            MaxAllowedDiscontinuity = 20;
        }

        public int FilterHalfWidth { get; set; }
        public float EnablingThreshold { get; set; }
        public int MinContinuousRegionSize { get; set; }
        public int MaxAllowedDiscontinuity { get; set; }
    }
}
