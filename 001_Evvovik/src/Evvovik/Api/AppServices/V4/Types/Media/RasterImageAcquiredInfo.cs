/*
 * Carries the result of an acquisition: the scan's Guid, a MediaInfo summary of the raster image,
 * and the PatientInfo it belongs to. Each is a plain settable property with no validation.
 */
using System;
using Evvovik.Api.AppServices.V4.Types.Patient;

namespace Evvovik.Api.AppServices.V4.Types.Media
{
    public class RasterImageAcquiredInfo
    {
        /// <summary>
        /// Sets nothing, so ScanGuid stays Guid.Empty and both reference properties stay null until
        /// they are assigned.
        /// </summary>
        public RasterImageAcquiredInfo()
        {

        }
        private Guid _scanGuid;
        private MediaInfo _rasterImageSummary;
        private PatientInfo _patientInfo;

        public Guid ScanGuid
        {
            get
            {
                return _scanGuid;
            }
            set
            {
                _scanGuid = value;
            }
        }

        public MediaInfo RasterImageSummary
        {
            get
            {
                return _rasterImageSummary;
            }
            set
            {
                _rasterImageSummary = value;
            }
        }

        public PatientInfo PatientInfo
        {
            get
            {
                return _patientInfo;
            }
            set
            {
                _patientInfo = value;
            }
        }

    }
}
