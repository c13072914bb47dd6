/*
 * Builds the ordered list of ImageFilter steps that is serialized under a "Params" root. The list
 * is filled either from a named OperationSet preset or from a sensor type, and the sensor type is
 * mapped to one of those presets. Each preset appends its steps in order, and that order is the
 * order of the list.
 */
namespace Evvovik.DataProcessing.Plugins.ImageFilterCorrector
{
    using Evvovik.Acquisition.Common.Defines;
    using System.Collections.Generic;
    using System.Xml.Serialization;

    [System.Serializable()]
    [XmlRoot(ElementName = "Params")]
    public class ImageFilterCorrectorParameter
    {
        /// <summary>
        /// Both other constructors chain here first, so Operation exists before AddOperation
        /// appends to it.
        /// </summary>
        public ImageFilterCorrectorParameter()
        {
            this.Operation = new List<ImageFilter>();
        }

        public enum OperationSet
        {
            T_R180 = 0,
            T_FLIPLR,
            FLIPLR,
            SALTPEPPER,
            // adds no filter step: the 16-bit normalize LUT that follows it in the chain does the scaling
            Normalize
        }

        public ImageFilterCorrectorParameter(OperationSet opset)
            : this()
        {
            this.AddOperation(opset);
        }

        public ImageFilterCorrectorParameter(P2K_SENSOR_TYPE sensorType)
            : this()
        {
            // There is no default case, so any sensor type not listed leaves the operation list
            // empty.
            switch (sensorType)
            {
                case P2K_SENSOR_TYPE.PSP_IP2_PRPM_1:
                case P2K_SENSOR_TYPE.PSP_IP2_PRPM_4:
                case P2K_SENSOR_TYPE.P2K_SENSOR_BENOIST_PRPM:
                    this.AddOperation(OperationSet.T_R180);
                    break;

                case P2K_SENSOR_TYPE.CCD_VIKA_PRPM:
                    this.AddOperation(OperationSet.FLIPLR);
                    break;

                case P2K_SENSOR_TYPE.PSP248:
                    this.AddOperation(OperationSet.T_FLIPLR);
                    break;
            }
        }

        /// <summary>
        /// Appends the steps for one set and does not clear earlier ones. Two-step sets add the
        /// transpose first. Normalize and any unmatched value add nothing.
        /// </summary>
        private void AddOperation(OperationSet opset)
        {
            switch (opset)
            {
                case OperationSet.T_R180:
                    this.Operation.Add(new ImageFilter(FilterOperation.TRANSPOSE));
                    this.Operation.Add(new ImageFilter(FilterOperation.ROTATE180));
                    break;

                case OperationSet.T_FLIPLR:
                    this.Operation.Add(new ImageFilter(FilterOperation.TRANSPOSE));
                    this.Operation.Add(new ImageFilter(FilterOperation.FLIPLEFTRIGHT));
                    break;

                case OperationSet.FLIPLR:
                    this.Operation.Add(new ImageFilter(FilterOperation.FLIPLEFTRIGHT));
                    break;

                case OperationSet.SALTPEPPER:
                    // Reuses the salt-and-pepper preset with a threshold of 0 and a filter size of
                    // 3.
                    this.Operation.Add(ImageFilter.CreateSaltPepper());
                    break;
            }
        }

        /// <summary>
        /// The setter is public, so callers can replace the whole list, including after a
        /// constructor has filled it.
        /// </summary>
        public List<ImageFilter> Operation
        {
            set;
            get;
        }
    }
}
