using System;
using System.ComponentModel;
using System.Diagnostics;
using Evvovik.Api.AppServices.Latest.Types.Patient;
using Newtonsoft.Json;

namespace Evvovik.Api.AppServices.Latest.Types.Media
{
    /// <summary>
    /// Provides information about an acquired volume, which has to be analyzed (group and process slices), so that it can be built.
    /// </summary>
    [DebuggerDisplay("Volume {ScanGuid}, File {VolumeSummary.Path}, Patient {PatientInfo.Id}")]
    public class VolumeAcquiredInfo
    {
        /// <summary>
        /// Initializes a new <see cref="VolumeAcquiredInfo"/> instance.
        /// </summary>
        public VolumeAcquiredInfo()
        {
        }

        /// <summary>
        /// The global unique id of the volume.
        /// </summary>
        [JsonProperty(PropertyName = "scanGuid", Required = Required.Always)]
        [DisplayName(nameof(ScanGuid))]
        public Guid ScanGuid { get; set; }

        /// <summary>
        /// Media information about the basis image.
        /// </summary>
        [JsonProperty(PropertyName = "volumeSummary", Required = Required.Always)]
        [DisplayName(nameof(VolumeSummary))]
        public MediaInfo VolumeSummary { get; set; }

        /// <summary>
        /// Patient information about the volume.
        /// </summary>
        [JsonProperty(PropertyName = nameof(PatientInfo), Required = Required.Always)]
        [DisplayName(nameof(PatientInfo))]
        public PatientInfo PatientInfo { get; set; }
    }
}
