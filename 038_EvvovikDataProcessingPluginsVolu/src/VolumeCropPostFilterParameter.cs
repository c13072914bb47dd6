/*
 * Holds crop settings that serialize to XML under a "Params" root element. The constructor that
 * takes a mode runs the parameterless one first, so every default is set before the mode is
 * replaced.
 */
using System.Xml.Serialization;
using System;
namespace Evvovik.DataProcessing.Plugins.VolumeCropPostFilter
{
    [Serializable]
    [XmlRoot(ElementName="Params")]
    public class VolumeCropPostFilterParameter
    {
        private double _cropPercentage;

        public VolumeCropPostFilterParameter()
        {
            // Assigned through the property so the range check runs; 1.0 is the inclusive upper
            // bound.
            CropPercentage = 1.0;
            CropFactor = 0.0;
            CropMode = VolumeCropMode.CROP_CYL;
            MaskFileName = null;
        }

        public VolumeCropPostFilterParameter(VolumeCropMode cropMode) : this()
        {
            CropMode = cropMode;
        }

        public double CropPercentage 
        {
            get
            {
                return _cropPercentage;
            }
            set
            {
                // Both bounds are inclusive: 0.0 and 1.0 pass, while 1.01 or -0.1 throws and
                // leaves the stored value unchanged.
                if (value < 0.0 || value > 1.0)
                {
                    throw new ArgumentException("Value must be >= 0 and <= 1");
                }

                _cropPercentage = value;
            }
        }

        [Obsolete]
        public double CropGrayValue { get; set; }

        public double CropFactor { get; set; }

        public VolumeCropMode CropMode { get; set; }

        public string MaskFileName { get; set; }
    }
}
