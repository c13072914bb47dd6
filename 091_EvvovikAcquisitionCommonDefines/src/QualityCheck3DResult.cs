/*
 * Defines an abstract base for 3D quality-check results and a struct that groups the regions of
 * interest and values a 3D check uses. The XmlInclude attributes let XmlSerializer write and read
 * the two derived result types through this base type.
 */
#pragma warning disable 1591 // mute missing api documentation warning
#pragma warning restore 1591

using System.Xml.Serialization;

namespace Evvovik.Acquisition.Common.Defines
{
    /// <summary>
    /// Without these, XmlSerializer rejects derived instances held in a member declared as this
    /// base type.
    /// </summary>
    [XmlInclude(typeof(QualityCheckDIN6868RecoResult))]
    [XmlInclude(typeof(QualityCheckEvvovik3DRecoResult))]
    public abstract class QualityCheck3DResult : DataResult
    {
        protected QualityCheck3DResult() { }
    }

    /// <summary>
    /// As a struct it is copied on assignment, but its RoiBaseClass members are references, so
    /// copies share the same ROI objects; the default value has every ROI null.
    /// </summary>
    public struct QualityCheck3D_ROIDefinitions
    {
        public RoiBaseClass Spatial_ROI1
        {
            get;
            set;
        }

        public RoiBaseClass Spatial_ROI2
        {
            get;
            set;
        }

        public bool HorizontalEdge
        {
            get;
            set;
        }

        public RoiBaseClass MTF_ROI1
        {
            get;
            set;
        }

        public RoiBaseClass MTF_ROI2
        {
            get;
            set;
        }

        public RoiBaseClass CNR_ROI1
        {
            get;
            set;
        }

        public RoiBaseClass CNR_ROI2
        {
            get;
            set;
        }

        public RoiBaseClass Homogeneity_ROICenter
        {
            get;
            set;
        }

        public RoiBaseClass Homogeneity_ROIUp
        {
            get;
            set;
        }

        public RoiBaseClass Homogeneity_ROIDown
        {
            get;
            set;
        }

        public RoiBaseClass Homogeneity_ROILeft
        {
            get;
            set;
        }

        public RoiBaseClass Homogeneity_ROIRight
        {
            get;
            set;
        }

        public float VolumeDiameterMM
        {
            get;
            set;
        }
    }
}
