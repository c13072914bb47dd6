/*
 * Holds the detruncation settings as an XML-serializable object whose root element is "Params".
 * The parameterless constructor sets the defaults, and the area-based constructor starts from
 * those defaults and changes only the padding mode. Each validated setter passes the new value,
 * its range condition and a message to PropertyCheck, then stores the result in the backing field.
 */
using System;
using System.Xml.Serialization;

using Evvovik.Acquisition.Common.Defines;
using Evvovik.DataProcessing.Base.Definitions;

using static Evvovik.DataProcessing.Tools.CommonUtils.MiscStaticTools;
using static Evvovik.Acquisition.Common.Defines.P2K_EO_FCTID_TYPE;

namespace Evvovik.DataProcessing.Plugins.Detruncation
{
    [Serializable, XmlRoot(ElementName = "Params")]
    public class DetruncationParameter
    {
        private int _linearLength;
        private int _newwidth;
        private int _slopeLength;
        private float _slopeEdgeFactor;

        /// <summary>
        /// XmlSerializer calls this constructor when it deserializes, so any element missing from
        /// the XML keeps the default set here.
        /// </summary>
        public DetruncationParameter()
        {
            PadMode = ProjectionPaddingMode.Positive;
            _newwidth = 1600;
            _slopeLength = 20;
            _linearLength = 100;
            _slopeEdgeFactor = 1.5f;
        }

        /// <summary>
        /// Example: FCT_ID_PAN_2_6 with useOpposite true gives UpperHalf padding. Any other area,
        /// or a false flag, keeps the Positive default.
        /// </summary>
        public DetruncationParameter(P2K_EO_FCTID_TYPE volArea, bool useOpposite) : this()
        {
            switch (volArea)
            {
                case FCT_ID_PAN:
                case FCT_ID_CHEST:
                case FCT_ID_CHEST_THIN_SUBJ:
                    return;
                case FCT_ID_PAN_2_6:
                    if (useOpposite)
                        PadMode = ProjectionPaddingMode.UpperHalf;
                    return;
                default:
                    return;
            }
        }


        [Obsolete]
        public float Factor { get; set; }

        public int LinearLength
        {
            get => _linearLength;
            // Zero is accepted here, unlike NewWidth and SlopeLength, which require at least 1.
            set => _linearLength = PropertyCheck(value, value >= 0, "LinearLength >= 0 required");
        }

        public int NewWidth
        {
            get => _newwidth;
            set => _newwidth = PropertyCheck(value, value >= 1, "NewWidth > 0 required");
        }

        public ProjectionPaddingMode PadMode { get; set; }

        public int SlopeLength
        {
            get => _slopeLength;
            set => _slopeLength = PropertyCheck(value, value >= 1, "SlopeLength >= 1 required");
        }

        public float SlopeEdgeFactor
        {
            get => _slopeEdgeFactor;
            set => _slopeEdgeFactor = PropertyCheck(value, value >= 0f, "SlopeEdgePercent > 0 required");
        }
    }
}
