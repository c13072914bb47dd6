/*
 * Reads a cube of voxels centered in each float volume and logs the cube's mean, the reciprocal of
 * that mean and its standard deviation. Initialize must run first. It reads the half-width
 * parameter from the XML config, uses the default of 25 if deserialization throws
 * InvalidOperationException, and then signals that initialization is done. FilterDataObject sends
 * only IVolume<float> objects to ProcessDataObjectAction and forwards everything else. Processing
 * copies the cube into a flat array, computes the statistics and forwards the same volume
 * unmodified.
 */
using System;
using System.Linq;
using System.Xml.Linq;
using System.Xml.Serialization;
using Evvovik.DataProcessing.Base.ComponentTypes;
using Evvovik.DataProcessing.Base.Interfaces;
using Evvovik.DataProcessing.Tools.CommonUtils;
using Evvovik.DataProcessing.Tools.DPMetaDataStorage;

namespace Evvovik.DataProcessing.Plugins.Utilities
{
    #region XmlConfiguration
    [Serializable]
    [XmlRoot(ElementName = "Params")]
    public class VolumeROIStatisticsExtractorParameter
    {
        public VolumeROIStatisticsExtractorParameter()
        {
            // A default half-width of 25 gives a cube edge of 51 voxels.
            HalfROISize = 25;
        }

        public int HalfROISize { get; set; }
    }
    #endregion

    [DPComponent(ComponentType = typeof(VolumeROIStatisticsExtractor), ReqVersion = 1, OverwritesInput = false)]
    public class VolumeROIStatisticsExtractor : BasicDPComponentTQ, IExtractor
    {
        private VolumeROIStatisticsExtractorParameter _parameter;

        #region overridings
        public override void Initialize(string name, XElement xmlConfig, DPMetaDataStorage globalMetaData)
        {
            base.Initialize(name, xmlConfig, globalMetaData);

            try
            {
                _parameter = XmlHelper<VolumeROIStatisticsExtractorParameter>.DeserializeFromXml(xmlConfig);
            }
            catch (InvalidOperationException ex)
            {
                Logger.Warn("Error during parameter deserialization VolumeROIStatisticsPostfilter: \"{0}\" Using default.", ex);
                _parameter = new VolumeROIStatisticsExtractorParameter();
            }
            this.OnInitialized();
        }
        
        protected override FilterDataObjectResultType FilterDataObject(object dataObject)
        {
            if (dataObject is IVolume<float>)
            {
                return FilterDataObjectResultType.PROCESSOBJECT;
            }
            return FilterDataObjectResultType.FORWARD;
        }

        //abstract methods for each TQ worker object to implement
        protected override void ProcessDataObjectAction(object dataObject)
        {
            int halfROISize = this._parameter.HalfROISize;
            // The edge length counts the center voxel, so a half-width of 25 gives 51 and the
            // array holds 51^3 = 132651 values.
            int    ROISize = 2*halfROISize+1;
            var vol = dataObject as IVolume<float>;
            // Integer division picks the center index, so a size of 100 gives 50 and a size of 101
            // also gives 50.
            var x = vol.VolSizeX / 2;
            var y = vol.VolSizeY / 2;
            var z = vol.VolSizeZ / 2;

            Logger.Info("Evaluating ROI of size {0}^3 centered at {1},{2},{3}", ROISize, x, y, z);

            var ROI = new float[ROISize * ROISize * ROISize];
            int ccurrent = 0;
            // The loops run z outermost and x innermost, so ccurrent fills the array with x
            // varying fastest.
            for (int zz = z-halfROISize; zz <= z+halfROISize; zz++)
            {
                for (int yy = y-halfROISize; yy <= y+halfROISize; yy++)
                {
                    for (int xx = x-halfROISize; xx <= x+halfROISize; xx++)
                    {
                        ROI[ccurrent] = vol.At(xx, yy, zz);
                        ccurrent++;
                    }
                }
            }

            var mean = ROI.Average();
            // This is the population standard deviation: the squared deviations are averaged over
            // all N values, not N-1.
            var sigma = (float)Math.Sqrt(ROI.Select(val => (val - mean)*(val - mean)).Average());
            // Because this is float division, a zero mean logs an infinite reciprocal rather than
            // throwing.
            Logger.Info($"Mean_ROI={mean} Inv_of_Mean_ROI={1/mean} Sigma_ROI={sigma}");

            ForwardDataObject(vol);
        }
        #endregion
    }
}
