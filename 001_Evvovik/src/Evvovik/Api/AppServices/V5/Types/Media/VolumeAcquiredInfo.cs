using System;

using Evvovik.Api.AppServices.V5.Types.Patient;

namespace Evvovik.Api.AppServices.V5.Types.Media
{
  /// <summary>
  /// Details of a volume that has been acquired: which scan it came from, its media summary and the
  /// patient it belongs to.
  /// </summary>
  public class VolumeAcquiredInfo
  {
    /// <summary>
    /// Gets or sets the scan GUID.
    /// </summary>
    /// <value>The scan GUID.</value>
    public Guid ScanGuid { get; set; }

    /// <summary>
    /// Gets or sets the volume summary.
    /// </summary>
    /// <value>The volume summary.</value>
    public MediaInfo VolumeSummary { get; set; }

    /// <summary>
    /// Gets or sets the patient info.
    /// </summary>
    /// <value>The patient info.</value>
    public PatientInfo PatientInfo { get; set; }
  }
}
