/*
 * Holds one order's data as mutable properties over private fields, combining nested patient,
 * descriptor and user objects with scalar identifiers, a timestamp and free text. No accessor
 * validates or copies anything, so callers share any object or array they assign. A fresh instance
 * has Guid.Empty, DateTime.MinValue, zero and null references.
 */
using System;
using Evvovik.Api.AppServices.V3.Types.Patient;
using Evvovik.Api.AppServices.V3.Types.UsersAndRoles;
using Evvovik.Api.AppServices.V3.Types.Media;

namespace Evvovik.Api.AppServices.V3.Types.Order
{
    public class OrderInfo
    {
        private Guid id;

        public Guid Id 
		{
            get => id;
            set => id = value;
        }

        private string requestingStation;

        public string RequestingStation 
		{
            get => requestingStation;
            set => requestingStation = value;
        }

        /// <summary>
        /// Stored as given, so its DateTime Kind is whatever the caller assigned, and an unset
        /// value reads as DateTime.MinValue.
        /// </summary>
        private DateTime creationTimeStamp;

        public DateTime CreationTimeStamp 
		{
            get => creationTimeStamp;
            set => creationTimeStamp = value;
        }

        private PatientInfo patient;

        public PatientInfo Patient 
		{
            get => patient;
            set => patient = value;
        }

        private DescriptorInfo orderMediaType;

        public DescriptorInfo OrderMediaType 
		{
            get => orderMediaType;
            set => orderMediaType = value;
        }

        private OrderState state;

        public OrderState State 
		{
            get => state;
            set => state = value;
        }

        /// <summary>
        /// A long rather than a Guid, so an unset value is 0 and cannot be told apart here from a
        /// real 0.
        /// </summary>
        private long externalOrderId;

        public long ExternalOrderId 
		{
            get => externalOrderId;
            set => externalOrderId = value;
        }

        private string externalAccessionNumber;

        public string ExternalAccessionNumber 
		{
            get => externalAccessionNumber;
            set => externalAccessionNumber = value;
        }

        private UserInfo indicatingDoctor;

        public UserInfo IndicatingDoctor 
		{
            get => indicatingDoctor;
            set => indicatingDoctor = value;
        }

        private UserInfo radiologyTech;

        public UserInfo RadiologyTech 
		{
            get => radiologyTech;
            set => radiologyTech = value;
        }

        private string[] anatomicRegions;

        /// <summary>
        /// The getter hands out the stored array itself, so changing its elements changes this
        /// order too.
        /// </summary>
        public string[] AnatomicRegions 
		{
            get => anatomicRegions;
            set => anatomicRegions = value;
        }

        private string reason;

        public string Reason 
		{
            get => reason;
            set => reason = value;
        }
    }
}
