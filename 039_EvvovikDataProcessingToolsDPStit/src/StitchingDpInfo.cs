/*
 * Groups the clipping, sensor and radiated-area settings into one serializable object, creating
 * each of these nested parts when the object is built.
 */
using System;

namespace Evvovik.DataProcessing.Tools.DPStitchingService.StitchingInfo
{
    [Serializable]
    public class StitchingDpInfo
    {
        /// <summary>
        /// Declared as object, and left null unlike the other three properties.
        /// </summary>
        public object GeoCalibData { get; set; }
        public ClippingParameters ClippingParameters { get; set; } = new ClippingParameters();
        public SensorInfo SensorInfo { get; set; } = new SensorInfo();
        public RadiatedArea RadiatedArea { get; set; } = new RadiatedArea();
    }
}
