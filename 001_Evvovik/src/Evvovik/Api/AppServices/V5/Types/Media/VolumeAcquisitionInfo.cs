using System;

namespace Evvovik.Api.AppServices.V5.Types.Media
{
  /// <summary>
  /// Inputs for acquiring one volume. The parameterless constructor leaves every reference property
  /// null, including both arrays, so only the full constructor gives the empty-array defaults
  /// below.
  /// </summary>
  public class VolumeAcquisitionInfo
  {
    /// <summary>
    /// Initializes a new instance of the <see cref="VolumeAcquisitionInfo"/> class.
    /// </summary>
    public VolumeAcquisitionInfo()
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="VolumeAcquisitionInfo" /> class.
    /// </summary>
    /// <param name="patient">The patient.</param>
    /// <param name="mediaStoragePathWhenNoPatientIsGiven">The media storage path when no patient is given.</param>
    /// <param name="scanDescriptor">The scan descriptor.</param>
    /// <param name="volumeDescriptor">The volume descriptor.</param>
    /// <param name="orderId">The order identifier.</param>
    /// <param name="wasTriggeredByUser">if set to <c>true</c> [was triggered by user].</param>
    /// <param name="isBillingRelevant">if set to <c>true</c> [is billing relevant].</param>
    /// <param name="anatomicRegions">The anatomic regions.</param>
    /// <param name="volumeHeader">The volume header.</param>
    /// <param name="generalAcquisitionInfo">The general acquisition information.</param>
    /// <param name="spatialInformation">The spatial information.</param>
    /// <param name="simpleMaterialInformation">The simple material information.</param>
    /// <param name="materialInformation">The material information.</param>
    public VolumeAcquisitionInfo (Guid? patient, 
                                  string mediaStoragePathWhenNoPatientIsGiven,
                                  string scanDescriptor,
                                  string volumeDescriptor,
                                  Guid? orderId,
                                  bool wasTriggeredByUser,
                                  bool isBillingRelevant,
                                  string[] anatomicRegions,
                                  VolumeHeader volumeHeader,
                                  GeneralAcquisitionInfo generalAcquisitionInfo,
                                  SpatialInformation spatialInformation,
                                  SimpleMaterialInformation simpleMaterialInformation = default,
                                  MaterialInformation[] materialInformation = default)
    {
      // Patient may be null, in which case MediaStoragePathWhenNoPatientIsGiven is the field named
      // for that case; the constructor stores both without checking either.
      Patient = patient;
      MediaStoragePathWhenNoPatientIsGiven = mediaStoragePathWhenNoPatientIsGiven;
      ScanDescriptor= scanDescriptor;
      VolumeDescriptor = volumeDescriptor;
      // OrderId is optional and is stored as given, null included.
      OrderId = orderId;
      WasTriggeredByUser = wasTriggeredByUser;
      // Billing relevance is taken only from the caller; nothing here derives it from the other
      // fields.
      IsBillingRelevant = isBillingRelevant;
      // A null region list becomes an empty array so readers can enumerate it without a null
      // check; a non-null array is kept as the same instance, not copied.
      AnatomicRegions = anatomicRegions ?? new string[0];
      VolumeHeader = volumeHeader;
      GeneralAcquisitionInfo = generalAcquisitionInfo;
      SpatialInformation = spatialInformation;
      // Left null when the optional argument is omitted, unlike the material array below.
      SimpleMaterialInformation = simpleMaterialInformation;
      // Omitting the optional argument or passing null yields an empty array, so code reading this
      // after the full constructor can loop over it directly.
      MaterialInformation = materialInformation ?? new MaterialInformation[0];
    }

    /// <summary>
    /// Gets or sets the patient.
    /// </summary>
    /// <value>
    /// The patient.
    /// </value>
    public Guid? Patient { get; set; }

    /// <summary>
    /// Gets or sets the media storage path when no patient is given.
    /// </summary>
    /// <value>
    /// The media storage path when no patient is given.
    /// </value>
    public string MediaStoragePathWhenNoPatientIsGiven { get; set; }

    /// <summary>
    /// Gets or sets the scan descriptor.
    /// </summary>
    /// <value>
    /// The scan descriptor.
    /// </value>
    public string ScanDescriptor { get; set; }

    /// <summary>
    /// Gets or sets the volume descriptor.
    /// </summary>
    /// <value>
    /// The volume descriptor.
    /// </value>
    public string VolumeDescriptor { get; set; }

    /// <summary>
    /// Gets or sets the order identifier.
    /// </summary>
    /// <value>
    /// The order identifier.
    /// </value>
    public Guid? OrderId { get; set; }

    /// <summary>
    /// Gets or sets a value indicating whether [was triggered by user].
    /// </summary>
    /// <value>
    ///   <c>true</c> if [was triggered by user]; otherwise, <c>false</c>.
    /// </value>
    public bool WasTriggeredByUser { get; set; }

    /// <summary>
    /// Gets or sets a value indicating whether this instance is billing relevant.
    /// </summary>
    /// <value>
    ///   <c>true</c> if this instance is billing relevant; otherwise, <c>false</c>.
    /// </value>
    public bool IsBillingRelevant { get; set; }

    /// <summary>
    /// Gets or sets the anatomic regions.
    /// </summary>
    /// <value>
    /// The anatomic regions.
    /// </value>
    public string[] AnatomicRegions { get; set; }

    /// <summary>
    /// Gets or sets the volume header.
    /// </summary>
    /// <value>
    /// The volume header.
    /// </value>
    public VolumeHeader VolumeHeader { get; set; }

    /// <summary>
    /// Gets or sets the general acquisition information.
    /// </summary>
    /// <value>
    /// The general acquisition information.
    /// </value>
    public GeneralAcquisitionInfo GeneralAcquisitionInfo { get; set; }

    /// <summary>
    /// Gets or sets the spatial information.
    /// </summary>
    /// <value>
    /// The spatial information.
    /// </value>
    public SpatialInformation SpatialInformation { get; set; }

    /// <summary>
    /// Gets or sets the simple material information.
    /// </summary>
    /// <value>
    /// The simple material information.
    /// </value>
    public SimpleMaterialInformation SimpleMaterialInformation { get; set; }

    /// <summary>
    /// Gets or sets the material information.
    /// </summary>
    /// <value>
    /// The material information.
    /// </value>
    public MaterialInformation[] MaterialInformation { get; set; }
  }
}
