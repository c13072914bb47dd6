/*
 * Plain data holders for patient lists, package and manifest versions, order creation requests,
 * stored orders and the patient data embedded in an order, spread over several namespaces in one
 * file. Each class is only private backing fields behind get/set properties. None has validation,
 * defaults set in code or links kept between fields, so every value is exactly what the last
 * caller assigned. Types point at each other in two ways: an OrderInfo holds an OrderPatientInfo
 * and user records directly, while an OrderCreateInfo names its patient only by Guid. Array
 * properties store and hand out the same array reference, so every holder of it sees the same
 * elements.
 */
using System;
using System.ComponentModel.Design.Serialization;
using System.Runtime.InteropServices;
using System.Security;
using System.Security.Cryptography;
using Evvovik.Api.AppServices.Latest.Types.Patient;
using Evvovik.Api.AppServices.Latest.Types.Order;
using Evvovik.Api.AppServices.Latest.Types.PackageDeployment;
using Evvovik.Api.AppServices.Latest.Types.DicomManagement;
using Evvovik.Api.AppServices.Latest.Types.Media;
using Evvovik.Api.AppServices.Latest.Types.UsersAndRoles;

namespace Evvovik.Api.AppServices.Latest.Types.Patient
{
    /// <summary>
    /// Pairs a total count with an array of patients, but nothing here keeps OverallCount equal to
    /// Patients.Length. A list holding 0 entries may still report 42 overall, so readers must not
    /// derive one value from the other.
    /// </summary>
    public class PatientList
    {
        private int overallCount;
        private PatientInfo[] patients;

        public int OverallCount
        {
            get
            {
                return this.overallCount;
            }
            set
            {
                this.overallCount = value;
            }
        }

        /// <summary>
        /// Returns the stored array itself, not a copy. It is null until assigned, which differs
        /// from an empty array, so code looping over it needs a null check.
        /// </summary>
        public PatientInfo[] Patients
        {
            get
            {
                return this.patients;
            }
            set
            {
                this.patients = value;
            }
        }
    }
}
namespace Evvovik.Api.AppServices.Latest.Types.PackageDeployment
{
    /// <summary>
    /// Carries a single version number, which is 0 until set and takes any int, negative values
    /// included.
    /// </summary>
    public class ManifestDto
    {
        private int version;

        public int Version
        {
            get
            {
                return this.version;
            }
            set
            {
                this.version = value;
            }
        }
    }
    /// <summary>
    /// Describes a package by name, description and version. The strings are null and Version is 0
    /// until set, and nothing in code ties this Version to ManifestDto.Version.
    /// </summary>
    public class PackageInfo
    {
        private string packageName;
        private string productDescription;
        private int version;

        public string PackageName
        {
            get
            {
                return this.packageName;
            }
            set
            {
                this.packageName = value;
            }
        }
        public string ProductDescription
        {
            get
            {
                return this.productDescription;
            }
            set
            {
                this.productDescription = value;
            }
        }
        public int Version
        {
            get
            {
                return this.version;
            }
            set
            {
                this.version = value;
            }
        }
    }
}
namespace Evvovik.Api.AppServices.Latest.Types.Order
{
    /// <summary>
    /// Request shape for creating an order. The patient is named only by Guid, so a new instance
    /// carries Guid.Empty until PatientId is assigned, and nothing here checks that the Guid or
    /// DescriptorLogicalName refer to anything.
    /// </summary>
    public class OrderCreateInfo
    {
        private Guid patientId;
        private string descriptorLogicalName;
        /// <summary>
        /// Nullable, unlike OrderInfo.ExecutionMode, so a request can leave the mode unset. It
        /// stays null unless assigned, and code reading it must handle that case.
        /// </summary>
        private OrderExecutionMode? executionMode;

        public Guid PatientId
        {
            get
            {
                return this.patientId;
            }
            set
            {
                this.patientId = value;
            }
        }
        public string DescriptorLogicalName
        {
            get
            {
                return this.descriptorLogicalName;
            }
            set
            {
                this.descriptorLogicalName = value;
            }
        }
        public OrderExecutionMode? ExecutionMode
        {
            get
            {
                return this.executionMode;
            }
            set
            {
                this.executionMode = value;
            }
        }
    }
}
namespace Evvovik.Api.AppServices.Latest.Types.Order
{
    /// <summary>
    /// Full view of an order that embeds the patient, media descriptor and user records as objects
    /// rather than ids. Every reference field is null and every value field holds its type's
    /// default until set.
    /// </summary>
    public class OrderInfo
    {
        private Guid id;
        private string requestingStation;
        /// <summary>
        /// A non-nullable DateTime, so a timestamp that was never set reads as DateTime.MinValue
        /// rather than null.
        /// </summary>
        private DateTime creationTimeStamp;
        private OrderPatientInfo patient;
        private Evvovik.Api.AppServices.Latest.Types.Media.DescriptorInfo orderMediaType;
        private OrderState state;
        /// <summary>
        /// A non-nullable long, so the type alone cannot tell a missing external id from an id of
        /// 0.
        /// </summary>
        private long externalOrderId;
        private string externalAccessionNumber;
        private Evvovik.Api.AppServices.Latest.Types.UsersAndRoles.UserInfo indicatingDoctor;
        private Evvovik.Api.AppServices.Latest.Types.UsersAndRoles.UserInfo radiologyTech;
        /// <summary>
        /// Stored by reference, so a caller that changes the array after setting it also changes
        /// what AnatomicRegions returns.
        /// </summary>
        private string[] anatomicRegions;
        private string reason;
        /// <summary>
        /// Non-nullable here, so an order read back always has a mode, default(OrderExecutionMode)
        /// if nothing was assigned. This contrasts with the optional mode in OrderCreateInfo.
        /// </summary>
        private OrderExecutionMode executionMode;
        private ScanMode scanMode;

        public Guid Id
        {
            get
            {
                return this.id;
            }
            set
            {
                this.id = value;
            }
        }
        public string RequestingStation
        {
            get
            {
                return this.requestingStation;
            }
            set
            {
                this.requestingStation = value;
            }
        }
        public DateTime CreationTimeStamp
        {
            get
            {
                return this.creationTimeStamp;
            }
            set
            {
                this.creationTimeStamp = value;
            }
        }
        public OrderPatientInfo Patient
        {
            get
            {
                return this.patient;
            }
            set
            {
                this.patient = value;
            }
        }
        public Evvovik.Api.AppServices.Latest.Types.Media.DescriptorInfo OrderMediaType
        {
            get
            {
                return this.orderMediaType;
            }
            set
            {
                this.orderMediaType = value;
            }
        }
        public OrderState State
        {
            get
            {
                return this.state;
            }
            set
            {
                this.state = value;
            }
        }
        public long ExternalOrderId
        {
            get
            {
                return this.externalOrderId;
            }
            set
            {
                this.externalOrderId = value;
            }
        }
        public string ExternalAccessionNumber
        {
            get
            {
                return this.externalAccessionNumber;
            }
            set
            {
                this.externalAccessionNumber = value;
            }
        }
        public Evvovik.Api.AppServices.Latest.Types.UsersAndRoles.UserInfo IndicatingDoctor
        {
            get
            {
                return this.indicatingDoctor;
            }
            set
            {
                this.indicatingDoctor = value;
            }
        }
        public Evvovik.Api.AppServices.Latest.Types.UsersAndRoles.UserInfo RadiologyTech
        {
            get
            {
                return this.radiologyTech;
            }
            set
            {
                this.radiologyTech = value;
            }
        }
        public string[] AnatomicRegions
        {
            get
            {
                return this.anatomicRegions;
            }
            set
            {
                this.anatomicRegions = value;
            }
        }
        public string Reason
        {
            get
            {
                return this.reason;
            }
            set
            {
                this.reason = value;
            }
        }
        public OrderExecutionMode ExecutionMode
        {
            get
            {
                return this.executionMode;
            }
            set
            {
                this.executionMode = value;
            }
        }
        public ScanMode ScanMode
        {
            get
            {
                return this.scanMode;
            }
            set
            {
                this.scanMode = value;
            }
        }
    }
}
namespace Evvovik.Api.AppServices.Latest.Types.Order
{
    /// <summary>
    /// Patient data as embedded in an order, with the attending doctor held as a UserInfo object.
    /// It is a separate type, and this class defines no conversion to or from other patient types.
    /// </summary>
    public class OrderPatientInfo
    {
        private Guid id;
        private string cardId;
        /// <summary>
        /// Only a flag for readers: none of this class's setters consult it, so every property
        /// stays writable whatever its value.
        /// </summary>
        private bool isReadOnly;
        private string firstName;
        private string lastName;
        private Evvovik.Api.AppServices.Latest.Types.Patient.Sex sex;
        /// <summary>
        /// BirthDate and LastMediaDate are nullable and can be absent, while EntryDate is not
        /// nullable and reads as DateTime.MinValue when never set.
        /// </summary>
        private DateTime? birthDate;
        private DateTime entryDate;
        private string insuranceNumber;
        private DateTime? lastMediaDate;
        private string birthplace;
        private Evvovik.Api.AppServices.Latest.Types.UsersAndRoles.UserInfo attendingDoctor;
        /// <summary>
        /// Kept as a plain string that the class neither parses nor checks as a URL.
        /// </summary>
        private string mediaListUrl;
        /// <summary>
        /// IsPatientPregnant and WeekOfPregnancy are set independently. Nothing rejects a week of
        /// 12 with the flag false, or a negative week, so consumers must check both values
        /// together.
        /// </summary>
        private bool isPatientPregnant;
        private int weekOfPregnancy;

        public Guid Id
        {
            get
            {
                return this.id;
            }
            set
            {
                this.id = value;
            }
        }
        public string CardId
        {
            get
            {
                return this.cardId;
            }
            set
            {
                this.cardId = value;
            }
        }
        public bool IsReadOnly
        {
            get
            {
                return this.isReadOnly;
            }
            set
            {
                this.isReadOnly = value;
            }
        }
        public string FirstName
        {
            get
            {
                return this.firstName;
            }
            set
            {
                this.firstName = value;
            }
        }
        public string LastName
        {
            get
            {
                return this.lastName;
            }
            set
            {
                this.lastName = value;
            }
        }
        public Evvovik.Api.AppServices.Latest.Types.Patient.Sex Sex
        {
            get
            {
                return this.sex;
            }
            set
            {
                this.sex = value;
            }
        }
        public DateTime? BirthDate
        {
            get
            {
                return this.birthDate;
            }
            set
            {
                this.birthDate = value;
            }
        }
        public DateTime EntryDate
        {
            get
            {
                return this.entryDate;
            }
            set
            {
                this.entryDate = value;
            }
        }
        public string InsuranceNumber
        {
            get
            {
                return this.insuranceNumber;
            }
            set
            {
                this.insuranceNumber = value;
            }
        }
        public DateTime? LastMediaDate
        {
            get
            {
                return this.lastMediaDate;
            }
            set
            {
                this.lastMediaDate = value;
            }
        }
        public string Birthplace
        {
            get
            {
                return this.birthplace;
            }
            set
            {
                this.birthplace = value;
            }
        }
        public Evvovik.Api.AppServices.Latest.Types.UsersAndRoles.UserInfo AttendingDoctor
        {
            get
            {
                return this.attendingDoctor;
            }
            set
            {
                this.attendingDoctor = value;
            }
        }
        public string MediaListUrl
        {
            get
            {
                return this.mediaListUrl;
            }
            set
            {
                this.mediaListUrl = value;
            }
        }
        public bool IsPatientPregnant
        {
            get
            {
                return this.isPatientPregnant;
            }
            set
            {
                this.isPatientPregnant = value;
            }
        }
        public int WeekOfPregnancy
        {
            get
            {
                return this.weekOfPregnancy;
            }
            set
            {
                this.weekOfPregnancy = value;
            }
        }
    }
}
