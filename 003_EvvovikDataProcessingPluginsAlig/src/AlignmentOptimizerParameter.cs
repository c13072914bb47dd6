/*
 * Holds alignment optimizer settings that serialize to an XML element named Params: the structure
 * element's centre, the allowed Z deviation, the initial Z rotation, an edge ROI and which edge to
 * use. The default constructor sets generic values. The area constructor chains to it first, then
 * overrides only the Z centre, the deviation, the ROI and, in one case, the edge choice.
 */
using System;
using System.Xml.Serialization;
using Evvovik.Acquisition.Common.Defines;

namespace Evvovik.DataProcessing.Plugins.AlignmentOptimizer
{
    [Serializable]
    [XmlRoot (ElementName = "Params")]
    public class AlignmentOptimizerParameter
    {
        public AlignmentOptimizerParameter ()
        {
            this.XCenterStructureElementMM = 0;
            this.YCenterStructureElementMM = -17;
            this.ZCenterStructureElementMM = -20;
            this.ZCenterStructureAllowedDeviationMM = 1;
            this.InitialRotationZDeg = -45;
            this.EdgeROI = new Alignement3DROI (-5, 3, 30, 12);
            this.UseLowerEdge = true;
        }

        public AlignmentOptimizerParameter (P2K_EO_FCTID_TYPE volArea)
            : this ()
        {
            // Any area not listed here keeps every default, and X, Y and the rotation are never
            // changed. For example, DEF_IDS_VP_TCANTR_6 ends with Z centre -4.7, ROI (-22.5,
            // -20.5, 30, 12) and UseLowerEdge false, while the rotation stays -45.
            switch (volArea)
            {
                case P2K_EO_FCTID_TYPE.DEF_IDS_VP_IMPLANT:
                    this.ZCenterStructureElementMM = -5.3f;
                    this.ZCenterStructureAllowedDeviationMM = 1.5f;
                    // This equals the default ROI, so for this area only the Z centre and the
                    // deviation differ from the defaults.
                    this.EdgeROI = new Alignement3DROI (-5, 3, 30, 12);
                    break;
                case P2K_EO_FCTID_TYPE.DEF_IDS_VP_BITEWING:
                    this.ZCenterStructureElementMM = -4.8f;
                    this.ZCenterStructureAllowedDeviationMM = 1.0f;
                    this.EdgeROI = new Alignement3DROI (-5, 5, 30, 12);
                    break;
                case P2K_EO_FCTID_TYPE.DEF_IDS_VP_TCANTR_7:
                    this.ZCenterStructureElementMM = -4.6f;
                    this.ZCenterStructureAllowedDeviationMM = 1.0f;
                    this.EdgeROI = new Alignement3DROI (-15, 13.5f, 30, 12);
                    break;
                case P2K_EO_FCTID_TYPE.DEF_IDS_VP_TCANTR_6:
                    this.ZCenterStructureElementMM = -4.7f;
                    this.ZCenterStructureAllowedDeviationMM = 1.0f;
                    this.EdgeROI = new Alignement3DROI (-22.5f, -20.5f, 30, 12);
                    this.UseLowerEdge = false;
                    break;
            }
        }

        public Alignement3DROI EdgeROI { get; set; }
        public float InitialRotationZDeg { get; set; }

        public float XCenterStructureElementMM { get; set; }
        public float YCenterStructureElementMM { get; set; }

        public float ZCenterStructureElementMM { get; set; }
        public float ZCenterStructureAllowedDeviationMM { get; set; }

        public bool UseLowerEdge { get; set; }
    }
}
