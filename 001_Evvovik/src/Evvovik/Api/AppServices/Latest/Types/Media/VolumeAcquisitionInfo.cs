/*
 * VolumeAcquisitionInfo is a mutable record that carries a volume's descriptors, its patient or
 * order links, flags and attached header, spatial and material data, with no behaviour beyond
 * storage. Its two constructors leave the object in different states: the parameterless one leaves
 * most arrays null, while the full one replaces null arrays with empty ones. Neither constructor
 * assigns IsImport or NotifyOnImport, so those always start at their field defaults and can only
 * be changed through their properties.
 */
using System;

namespace Evvovik.Api.AppServices.Latest.Types.Media
{
    public class VolumeAcquisitionInfo
    {
        Guid? patient;
        //If there is no patient, allow the media storage (Cloud/Local) to be set programmatically.
        string mediaStoragePathWhenNoPatientIsGiven;
        string scanDescriptor;
        string volumeDescriptor;
        Guid? orderId;
        bool wasTriggeredByUser;
        bool isImport;
        /// <summary>
        /// This is the only field with a true default; isImport and every other bool start false.
        /// </summary>
        bool notifyOnImport = true;
        bool isBillingRelevant;
        string[] anatomicRegions;
        VolumeHeader volumeHeader;
        GeneralAcquisitionInfo generalAcquisitionInfo;
        SpatialInformation spatialInformation;
        SimpleMaterialInformation simpleMaterialInformation;
        MaterialInformation[] materialInformation;
        /// <summary>
        /// This is the only array with an initializer, so after the parameterless constructor it is
        /// empty while anatomicRegions and materialInformation stay null.
        /// </summary>
        DynamicJsonInformation[] dynamicJsonInformation = new DynamicJsonInformation[0];
        string md5IntegrityHash;

        /// <summary>
        /// Leaves every reference field null except dynamicJsonInformation, and every bool false
        /// except notifyOnImport.
        /// </summary>
        public VolumeAcquisitionInfo()
        {
        }

        /// <summary>
        /// The trailing optional arguments default to null, which the body turns into empty arrays
        /// for the array parameters but keeps as null for simpleMaterialInformation and
        /// md5IntegrityHash.
        /// </summary>
        public VolumeAcquisitionInfo(Guid? patient, string mediaStoragePathWhenNoPatientIsGiven, string scanDescriptor, string volumeDescriptor,
            Guid? orderId,
            bool wasTriggeredByUser, bool isBillingRelevant, string[] anatomicRegions,
            VolumeHeader volumeHeader, GeneralAcquisitionInfo generalAcquisitionInfo, SpatialInformation spatialInformation,
            SimpleMaterialInformation simpleMaterialInformation = null, MaterialInformation[] materialInformation = null, DynamicJsonInformation[] dynamicJsonInformation = null, string md5IntegrityHash = null)
        {
            this.patient = patient;
            this.mediaStoragePathWhenNoPatientIsGiven = mediaStoragePathWhenNoPatientIsGiven ;
            this.scanDescriptor = scanDescriptor;
            this.volumeDescriptor = volumeDescriptor;
            this.orderId = orderId;
            this.wasTriggeredByUser = wasTriggeredByUser;
            this.isBillingRelevant = isBillingRelevant;
            // A null argument becomes an array of Length 0, so readers of an object built here can
            // iterate without a null check.
            this.anatomicRegions = anatomicRegions ?? new string[0];
            this.volumeHeader = volumeHeader;
            this.generalAcquisitionInfo = generalAcquisitionInfo;
            this.spatialInformation = spatialInformation;
            // Not normalised, so it stays null when omitted, unlike the arrays around it.
            this.simpleMaterialInformation = simpleMaterialInformation;
            this.materialInformation = materialInformation ?? new MaterialInformation[0];
            this.dynamicJsonInformation = dynamicJsonInformation ?? new DynamicJsonInformation[0];
            // The hash is stored exactly as passed; nothing here computes or compares it against
            // volume data.
            this.md5IntegrityHash = md5IntegrityHash;
        }

        public Guid? Patient
        {
            get => patient;
            set => patient = value;
        }
        public string MediaStoragePathWhenNoPatientIsGiven
        {
            get => mediaStoragePathWhenNoPatientIsGiven;
            set => mediaStoragePathWhenNoPatientIsGiven = value;
        }


        public string ScanDescriptor
        {
            get => scanDescriptor;
            set => scanDescriptor = value;
        }

        public string VolumeDescriptor
        {
            get => volumeDescriptor;
            set => volumeDescriptor = value;
        }

        public Guid? OrderId
        {
            get => orderId;
            set => orderId = value;
        }

        public bool WasTriggeredByUser
        {
            get => wasTriggeredByUser;
            set => wasTriggeredByUser = value;
        }
        public bool IsImport
        {
            get => isImport;
            set => isImport = value;
        }
        public bool NotifyOnImport
        {
            get => notifyOnImport;
            set => notifyOnImport = value;
        }
        public bool IsBillingRelevant
        {
            get => isBillingRelevant;
            set => isBillingRelevant = value;
        }

        /// <summary>
        /// The setter accepts null, so assigning null undoes the empty-array state the full
        /// constructor set up; the same holds for the other array properties.
        /// </summary>
        public string[] AnatomicRegions
        {
            get => anatomicRegions;
            set => anatomicRegions = value;
        }

        public VolumeHeader VolumeHeader
        {
            get => volumeHeader;
            set => volumeHeader = value;
        }

        public GeneralAcquisitionInfo GeneralAcquisitionInfo
        {
            get => generalAcquisitionInfo;
            set => generalAcquisitionInfo = value;
        }
        public SpatialInformation SpatialInformation
        {
            get => spatialInformation;
            set => spatialInformation = value;
        }
        public SimpleMaterialInformation SimpleMaterialInformation
        {
            get => simpleMaterialInformation;
            set => simpleMaterialInformation = value;
        }
        public MaterialInformation[] MaterialInformation
        {
            get => materialInformation;
            set => materialInformation = value;
        }
        public DynamicJsonInformation[] DynamicJsonInformation
        {
            get => dynamicJsonInformation;
            set => dynamicJsonInformation = value;
        }

        public string Md5IntegrityHash
        {
            get => md5IntegrityHash;
            set => md5IntegrityHash = value;
        }
    }
}
