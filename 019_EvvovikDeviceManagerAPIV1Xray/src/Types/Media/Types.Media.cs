/*
 * Describes the X-ray media data moved through the device API. It covers what was acquired (device
 * readings, auto-correction, orientation, 3D points and material data) and how an image is
 * displayed (brightness, contrast, filters, rotation). It also gives the shapes used to create,
 * attach, update, upload and list images, volumes and viewsets. The acquisition and attach infos
 * gather these parts, and their Assert methods throw if the image header, general acquisition info
 * or orientation marker is missing. Several types reuse display and 3D types aliased from the
 * AppServices media namespace.
 */
using System;
using System.Collections.Generic;
using Evvovik.DeviceManager.API.V1.Xray.Types.Patient;
using ExposureQuality = Evvovik.Api.AppServices.Latest.Types.Media.ExposureQuality;
using VolumeHeader = Evvovik.Api.AppServices.Latest.Types.Media.VolumeHeader;
using Vector3D = Evvovik.Api.AppServices.Latest.Types.Media.Vector3D;
using ViewboxInstanceInfo = Evvovik.Api.AppServices.Latest.Types.Media.ViewboxInstanceInfo;
using ViewboxTemplateInfo = Evvovik.Api.AppServices.Latest.Types.Media.ViewboxTemplateInfo;

namespace Evvovik.DeviceManager.API.V1.Xray.Types.Media
{
    /// <summary>
    /// Collects every kind of per-image acquisition detail in one object, plus the same three
    /// display settings that DisplayInfo carries on its own; each part is a separate reference and
    /// nothing here fills it in, so any may be null.
    /// </summary>
    public class AccumulatedAcquisitionInfo
    {
        public GeneralAcquisitionInfo GeneralAcquisitionInfo { get; set; }
        public AutoCorrAcquisitionInfo AutoCorrAcquisitionInfo { get; set; }
        public OrientationMarker OrientationMarker { get; set; }
        public SpatialInformation SpatialInformation { get; set; }
        public SimpleMaterialInformation SimpleMaterialInformation { get; set; }
        /// <summary>
        /// Nullable, so a missing rotation stays distinct from a rotation of zero.
        /// </summary>
        public double? Rotation { get; set; }
        public ImageProcessingHints ImageProcessingHints { get; set; }
        public ExposureQuality ExposureQuality { get; set; }
    }

    /// <summary>
    /// Only the region names; this is the payload wrapped by RasterImageUpdateInfo.AnatomicRegions.
    /// </summary>
    public class AnatomicRegionsUpdateInfo
    {
        public string[] AnatomicRegions { get; set; }
    }

    public class AutoCorrAcquisitionInfo
    {
        public double AutoCal { get; set; }
    }

    /// <summary>
    /// ClassicTakeType is a plain string, so nothing here restricts it to the codes defined in
    /// Constants.
    /// </summary>
    public class DescriptorInfo
    {
        public string LogicalName { get; set; }
        public string ClassicTakeType { get; set; }
        public string ShortName { get; set; }
        public string VerboseName { get; set; }
    }

    /// <summary>
    /// Display-only subset: the hints, exposure quality and rotation that
    /// AccumulatedAcquisitionInfo also carries, without any acquisition data.
    /// </summary>
    public class DisplayInfo
    {
        public ImageProcessingHints ImageProcessingHints { get; set; }
        public ExposureQuality ExposureQuality { get; set; }
        public double? Rotation { get; set; }
    }

    /// <summary>
    /// An applied filter as two strings; unlike FilterOption it has no typed parameters, so any
    /// parameter data travels in the single FilterParameter string.
    /// </summary>
    public class FilterInfo
    {
        public string FilterKey { get; set; }
        public string FilterParameter { get; set; }
    }

    
    /// <summary>
    /// One available filter. FilterKey is set only through the constructor and cannot be changed
    /// from outside afterwards; FilterParameters starts as an empty list, so callers can add to it
    /// straight away.
    /// </summary>
    public class FilterOption
    {
        public FilterOption(string filterKey) => FilterKey = filterKey;

        public string FilterKey { get; private set; }
        public string FilterDisplayText { get; set; }
        public string FilterDescription { get; set; }
        public List<FilterParameterBase> FilterParameters { get; set; } = new List<FilterParameterBase>();
    }

    /// <summary>
    /// Typed parameter of a filter option; for a reference or nullable T, a null current value
    /// falls back to the default, e.g. FilterParameter&lt;string&gt;("k", "Text", "a") ends with
    /// both Value and DefaultValue equal to "a".
    /// </summary>
    public class FilterParameter<T> : FilterParameterBase
    {
        public FilterParameter(string key, string displayText, T defaultValue = default(T), T parameterValue = default(T))
        {
            Key = key;
            DisplayText = displayText;
            DefaultValue = defaultValue;
            Value = parameterValue == null ? defaultValue : parameterValue;
        }

        public string DisplayText { get; set; }
        public T Value { get; set; }
        /// <summary>
        /// Fixed once constructed, so the original default stays available while Value is changed.
        /// </summary>
        public T DefaultValue { get; private set; }
        public string Key { get; private set; }
    }

    /// <summary>
    /// Empty non-generic base that lets FilterOption.FilterParameters hold parameters of different
    /// T in one list; readers must cast to FilterParameter&lt;T&gt; to reach the key or value.
    /// </summary>
    public abstract class FilterParameterBase
    {
    }

    public class FindingInfo
    {
        public string Title { get; set; }
        public string Description { get; set; }
        public string[] AnatomicRegions { get; set; }
        public DateTime CreationTimeStamp { get; set; }
    }

    /// <summary>
    /// Device and exposure readings for one acquisition; every value-type field is nullable, so
    /// null means no value was supplied rather than zero.
    /// </summary>
    public class GeneralAcquisitionInfo
    {
        public DateTime? AcquisitionDateTime { get; set; }
        public string Hardware { get; set; }
        public string DeviceDriverSoftwareVersion { get; set; }
        public string DeviceFirmwareVersion { get; set; }
        public string ImageProcessingSoftwareVersion { get; set; }
        public string Vendor { get; set; }
        public double? ImageAreaDoseProduct { get; set; }
        public int? ExposureTime { get; set; }
        public int? XRayTubeCurrent { get; set; }
        public double? XRayTubeVoltage { get; set; }
        public int? TripodPosition { get; set; }
        public TempleWidthEnum? TempleWidth { get; set; }
        public int? ForheadBrace { get; set; }
        public JawFormEnum? JawForm { get; set; }
        public int? SequenceId { get; set; }
        public string CameraSerial { get; set; }
        public bool? AcquisitionWasInterrupted { get; set; }
        public string DeviceSerial { get; set; }
        public string TubeSerial { get; set; }
        public string DiaphragmSerial { get; set; }
    }

    /// <summary>
    /// Every header has integer pixel dimensions, while the physical pixel sizes are nullable and
    /// may be absent.
    /// </summary>
    public class ImageHeader
    {
        public PixelFormat PixelFormat { get; set; }
        public int PixelHeight { get; set; }
        public int PixelWidth { get; set; }
        public double? PhysicalPixelSizeX { get; set; }
        public double? PhysicalPixelSizeY { get; set; }
    }

    public class ImageProcessingHints
    {
        /// <summary>
        /// Starts FilterInfos as an empty array so a new hints object can be enumerated without a
        /// null check; a later set can still replace it with null.
        /// </summary>
        public ImageProcessingHints()
        {
            FilterInfos = new FilterInfo[0];
        }

        public double? Brightness { get; set; }
        public double? Contrast { get; set; }
        public FilterInfo[] FilterInfos { get; set; }
    }

    /// <summary>
    /// Summary shared by RasterImageAcquiredInfo and VolumeAcquiredInfo; Id is nullable, and the
    /// three URL strings hold the locations of the media, its preview and its acquisition info.
    /// </summary>
    public class MediaInfo
    {
        public Guid? Id { get; set; }
        public int ImageNumber { get; set; }
        public long ContainerHash { get; set; }
        public string Name { get; set; }
        public DateTime CreationTimeStamp { get; set; }
        public DescriptorInfo Descriptor { get; set; }
        public bool IsXRay { get; set; }
        public string[] AnatomicRegions { get; set; }
        public FindingInfo[] Findings { get; set; }
        public string PreviewImageUrl { get; set; }
        public string Url { get; set; }
        public string AcquisitionInfoUrl { get; set; }
    }

    public class OrientationMarker
    {
        public string LRMark { get; set; }
        public Alignment2D LogicalPosition { get; set; }
    }

    /// <summary>
    /// Result of a raster acquisition: the scan id, the stored image summary and the patient data.
    /// </summary>
    public class RasterImageAcquiredInfo
    {
        public System.Guid ScanGuid { get; set; }
        public MediaInfo RasterImageSummary { get; set; }
        public PatientInfo PatientInfo { get; set; }
    }

    public class RasterImageAcquisitionInfo
    {
        /// <summary>
        /// Leaves every property at its default, so Assert throws until ImageHeader,
        /// GeneralAcquisitionInfo and OrientationMarker are set.
        /// </summary>
        public RasterImageAcquisitionInfo()
        {
        }

        /// <summary>
        /// The last three parameters are optional and default to null; Assert does not require
        /// them.
        /// </summary>
        public RasterImageAcquisitionInfo(
            Guid? patient,
            string mediaStoragePathWhenNoPatientIsGiven,
            string scanDescriptor,
            string imageDescriptor,
            Guid? orderId,
            bool wasTriggeredByUser,
            bool isBillingRelevant,
            string[] anatomicRegions,
            ImageHeader imageHeader,
            GeneralAcquisitionInfo generalAcquisitionInfo,
            OrientationMarker orientationMarker,
            ImageProcessingHints imageProcessingHints = null,
            AutoCorrAcquisitionInfo autoCorrAcquisitionInfo = null,
            ExposureQuality exposureQuality = null)
        {
            Patient = patient;
            MediaStoragePathWhenNoPatientIsGiven = mediaStoragePathWhenNoPatientIsGiven;
            ScanDescriptor = scanDescriptor;
            ImageDescriptor = imageDescriptor;
            OrderId = orderId;
            WasTriggeredByUser = wasTriggeredByUser;
            IsBillingRelevant = isBillingRelevant;
            // A null region list becomes an empty array, but only here; setting AnatomicRegions
            // directly can still store null.
            AnatomicRegions = anatomicRegions ?? new string[0];
            ImageHeader = imageHeader;
            OrientationMarker = orientationMarker;
            ImageProcessingHints = imageProcessingHints;
            GeneralAcquisitionInfo = generalAcquisitionInfo;
            AutoCorrAcquisitionInfo = autoCorrAcquisitionInfo;
            ExposureQuality = exposureQuality;
        }

        public Guid? Patient { get; set; }
        public string MediaStoragePathWhenNoPatientIsGiven { get; set; }
        public string ScanDescriptor { get; set; }
        public string ImageDescriptor { get; set; }
        public Guid? OrderId { get; set; }
        public bool WasTriggeredByUser { get; set; }
        public bool IsBillingRelevant { get; set; }
        public string[] AnatomicRegions { get; set; }
        public ImageHeader ImageHeader { get; set; }
        public GeneralAcquisitionInfo GeneralAcquisitionInfo { get; set; }
        public AutoCorrAcquisitionInfo AutoCorrAcquisitionInfo { get; set; }
        public ExposureQuality ExposureQuality { get; set; }
        public OrientationMarker OrientationMarker { get; set; }
        public ImageProcessingHints ImageProcessingHints { get; set; }
        
        /// <summary>
        /// Checks only three parts, in the order header, general info, orientation marker, and
        /// stops at the first null; the optional parts, descriptors and patient fields are not
        /// checked.
        /// </summary>
        public void Assert()
        {
            AssertNotNull(ImageHeader, nameof(ImageHeader));
            AssertNotNull(GeneralAcquisitionInfo, nameof(GeneralAcquisitionInfo));
            AssertNotNull(OrientationMarker, nameof(OrientationMarker));
        }

        /// <summary>
        /// Throws a plain Exception whose message names the missing property, e.g. "ImageHeader
        /// must not be null."
        /// </summary>
        private static void AssertNotNull(object value, string name)
        {
            if (value == null)
            {
                throw new Exception($"{name} must not be null.");
            }
        }
    }

    /// <summary>
    /// An attached image identified by station name, media name and creation time instead of
    /// patient, descriptors and order; it has no display hints, exposure quality or anatomic
    /// regions.
    /// </summary>
    public class RasterImageAttachInfo
    {
        public RasterImageAttachInfo()
        {
        }

        /// <summary>
        /// Only the auto-correction info is optional; it defaults to null.
        /// </summary>
        public RasterImageAttachInfo(
            bool wasTriggeredByUser,
            string requestingStationName,
            string mediaName,
            DateTime creationTime,
            ImageHeader imageHeader, GeneralAcquisitionInfo generalAcquisitionInfo,
            OrientationMarker orientationMarker,
            AutoCorrAcquisitionInfo autoCorrAcquisitionInfo = null
            )
        {
            WasTriggeredByUser = wasTriggeredByUser;
            RequestingStationName = requestingStationName;
            MediaName = mediaName;
            CreationTime = creationTime;
            ImageHeader = imageHeader;
            OrientationMarker = orientationMarker;
            GeneralAcquisitionInfo = generalAcquisitionInfo;
            AutoCorrAcquisitionInfo = autoCorrAcquisitionInfo;
        }

        public bool WasTriggeredByUser { get; set; }
        public string RequestingStationName { get; set; }
        public string MediaName { get; set; }
        public DateTime CreationTime { get; set; }
        public ImageHeader ImageHeader { get; set; }
        public GeneralAcquisitionInfo GeneralAcquisitionInfo { get; set; }
        public AutoCorrAcquisitionInfo AutoCorrAcquisitionInfo { get; set; }
        public OrientationMarker OrientationMarker { get; set; }

        /// <summary>
        /// Requires the same three parts in the same order as RasterImageAcquisitionInfo.Assert,
        /// and each type carries its own copy of the helper.
        /// </summary>
        public void Assert()
        {
            AssertNotNull(ImageHeader, nameof(ImageHeader));
            AssertNotNull(GeneralAcquisitionInfo, nameof(GeneralAcquisitionInfo));
            AssertNotNull(OrientationMarker, nameof(OrientationMarker));
        }

        private static void AssertNotNull(object value, string name)
        {
            if (value == null)
            {
                throw new Exception($"{name} must not be null.");
            }
        }
    }

    /// <summary>
    /// Both members may be left null; AnatomicRegions is wrapped in its own object rather than held
    /// as a bare array.
    /// </summary>
    public class RasterImageUpdateInfo
    {
        public double? Rotation { get; set; }
        public AnatomicRegionsUpdateInfo AnatomicRegions { get; set; }
    }

    public class RasterImageUploadInfo
    {
        public string UploadUrl { get; set; }
    }

    public class SimpleMaterialInformation
    {
        public int StructureOffset { get; set; }
    }

    /// <summary>
    /// Three points in the 3D vector type aliased from the AppServices media namespace.
    /// </summary>
    public class SpatialInformation
    {
        public Vector3D RotationCenter { get; set; }
        public Vector3D IncisalPoint { get; set; }
        public Vector3D Origin { get; set; }
    }

    /// <summary>
    /// Nullable, so null is a value distinct from any image id.
    /// </summary>
    public class ViewboxInstanceUpdateInfo
    {
        public Guid? AssociatedImage { get; set; }
    }

    /// <summary>
    /// Creation input names its descriptor by a logical-name string, whereas ViewsetInstanceInfo
    /// returns a full DescriptorInfo; PatientId and OrderId are non-nullable Guids here.
    /// </summary>
    public class ViewsetInstanceCreationInfo
    {
        public Guid PatientId { get; set; }
        public Guid OrderId { get; set; }
        public string DescriptorLogicalName { get; set; }
        public double Width { get; set; }
        public double Height { get; set; }
        public ViewboxInstanceInfo[] Viewboxes { get; set; }
    }

    public class ViewsetInstanceInfo
    {
        public DescriptorInfo DescriptorInfo { get; set; }
        public double Width { get; set; }
        public double Height { get; set; }
        public ViewboxInstanceInfo[] Viewboxes { get; set; }
    }

    /// <summary>
    /// Each viewbox carries only an optional image id; AdaptAnatomicRegionsOfSwappedImages is a
    /// plain flag sent with them.
    /// </summary>
    public class ViewsetInstanceUpdateInfo
    {
        public bool AdaptAnatomicRegionsOfSwappedImages { get; set; }
        public ViewboxInstanceUpdateInfo[] Viewboxes { get; set; }
    }

    /// <summary>
    /// Same shape as ViewsetInstanceInfo, but with template viewboxes instead of instance
    /// viewboxes.
    /// </summary>
    public class ViewsetTemplateInfo
    {
        public DescriptorInfo DescriptorInfo { get; set; }
        public double Width { get; set; }
        public double Height { get; set; }
        public ViewboxTemplateInfo[] Viewboxes { get; set; }
    }

    /// <summary>
    /// Volume counterpart of RasterImageAcquiredInfo, with the same three members.
    /// </summary>
    public class VolumeAcquiredInfo
    {
        public Guid ScanGuid { get; set; }
        public MediaInfo VolumeSummary { get; set; }
        public PatientInfo PatientInfo { get; set; }
    }

    /// <summary>
    /// Unlike the raster acquisition info, Patient is a non-nullable Guid here, there is no
    /// MediaStoragePathWhenNoPatientIsGiven property, and no Assert method checks the header or the
    /// other parts.
    /// </summary>
    public class VolumeAcquisitionInfo
    {
        public VolumeAcquisitionInfo()
        {
        }

        public VolumeAcquisitionInfo(
            Guid patient,
            string scanDescriptor,
            string volumeDescriptor,
            Guid? orderId,
            bool wasTriggeredByUser,
            bool isBillingRelevant,
            string[] anatomicRegions,
            VolumeHeader volumeHeader,
            GeneralAcquisitionInfo generalAcquisitionInfo,
            SpatialInformation spatialInformation,
            SimpleMaterialInformation simpleMaterialInformation = null)
        {
            Patient = patient;
            ScanDescriptor = scanDescriptor;
            VolumeDescriptor = volumeDescriptor;
            OrderId = orderId;
            WasTriggeredByUser = wasTriggeredByUser;
            IsBillingRelevant = isBillingRelevant;
            // Null regions become an empty array here too; only simpleMaterialInformation is
            // optional.
            AnatomicRegions = anatomicRegions ?? new string[0];
            VolumeHeader = volumeHeader;
            GeneralAcquisitionInfo = generalAcquisitionInfo;
            SpatialInformation = spatialInformation;
            SimpleMaterialInformation = simpleMaterialInformation;
        }

        public Guid Patient { get; set; }
        public string ScanDescriptor { get; set; }
        public string VolumeDescriptor { get; set; }
        public Guid? OrderId { get; set; }
        public bool WasTriggeredByUser { get; set; }
        public bool IsBillingRelevant { get; set; }
        public string[] AnatomicRegions { get; set; }
        public VolumeHeader VolumeHeader { get; set; }
        public GeneralAcquisitionInfo GeneralAcquisitionInfo { get; set; }
        public SpatialInformation SpatialInformation { get; set; }
        public SimpleMaterialInformation SimpleMaterialInformation { get; set; }
    }

    /// <summary>
    /// Holds only an upload URL string, as RasterImageUploadInfo does.
    /// </summary>
    public class VolumeUploadInfo
    {
        public string UploadUrl { get; set; }
    }
}
