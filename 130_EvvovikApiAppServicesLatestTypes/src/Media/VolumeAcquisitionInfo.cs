/*
 * Describes a newly acquired volume for submission: patient or storage path, descriptors, order,
 * flags, regions, header, spatial and material data, and extra JSON records. It has no Assert, so
 * nothing here rejects a missing header or missing spatial data.
 */
using System;

namespace Evvovik.Api.AppServices.Latest.Types.Media
{
    public class VolumeAcquisitionInfo
    {
        /// <summary>
        /// Leaves AnatomicRegions and MaterialInformation null, while DynamicJsonInformation starts
        /// as an empty array from its initializer and NotifyOnImport starts as true.
        /// </summary>
        public VolumeAcquisitionInfo() { }

        /// <summary>
        /// The last four parameters default to null, and null arrays passed for regions, materials
        /// or JSON records become empty arrays, so none of those three is null afterwards.
        /// </summary>
        public VolumeAcquisitionInfo(
            Guid? patient,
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
            SimpleMaterialInformation simpleMaterialInformation = null,
            MaterialInformation[] materialInformation = null,
            DynamicJsonInformation[] dynamicJsonInformation = null,
            string md5IntegrityHash = null)
        {
            Patient = patient;
            MediaStoragePathWhenNoPatientIsGiven = mediaStoragePathWhenNoPatientIsGiven;
            ScanDescriptor = scanDescriptor;
            VolumeDescriptor = volumeDescriptor;
            OrderId = orderId;
            WasTriggeredByUser = wasTriggeredByUser;
            IsBillingRelevant = isBillingRelevant;
            AnatomicRegions = anatomicRegions ?? new string[] {};
            VolumeHeader = volumeHeader;
            GeneralAcquisitionInfo = generalAcquisitionInfo;
            SpatialInformation = spatialInformation;
            SimpleMaterialInformation = simpleMaterialInformation;
            MaterialInformation = materialInformation ?? new MaterialInformation[] {};
            DynamicJsonInformation = dynamicJsonInformation ?? new DynamicJsonInformation[] {};
            Md5IntegrityHash = md5IntegrityHash;
        }

        public Guid? Patient { get; set; }
        public string MediaStoragePathWhenNoPatientIsGiven { get; set; }
        public string ScanDescriptor { get; set; }
        public string VolumeDescriptor { get; set; }
        public Guid? OrderId { get; set; }
        public bool WasTriggeredByUser { get; set; }
        /// <summary>
        /// Neither constructor sets it, so it stays false unless assigned.
        /// </summary>
        public bool IsImport { get; set; }
        public bool IsBillingRelevant { get; set; }
        public string[] AnatomicRegions { get; set; }
        public VolumeHeader VolumeHeader { get; set; }
        public GeneralAcquisitionInfo GeneralAcquisitionInfo { get; set; }
        public SpatialInformation SpatialInformation { get; set; }
        public SimpleMaterialInformation SimpleMaterialInformation { get; set; }
        public MaterialInformation[] MaterialInformation { get; set; }
        /// <summary>
        /// The initializer runs before either constructor body, so this is empty rather than null
        /// even after the parameterless constructor.
        /// </summary>
        public DynamicJsonInformation[] DynamicJsonInformation { get; set; } = new DynamicJsonInformation[] {};
        public string Md5IntegrityHash { get; set; }
        public bool NotifyOnImport { get; set; } = true;
    }
}
