using System;
using Evvovik.Api.AppServices.V5.Types.Media;
using Evvovik.Api.AppServices.V5.Types.UsersAndRoles;

namespace Evvovik.Api.AppServices.V5.Types.Order
{
   /// <summary>
   /// Describes an order
   /// </summary>
   public class OrderInfo
   {
      /// <summary>
      /// The id of the order
      /// </summary>
      public Guid Id { get; set; }

      /// <summary>
      /// The station that created this order
      /// </summary>
      public string RequestingStation { get; set; }

      /// <summary>
      /// Order creation timestamp
      /// </summary>
      public DateTime CreationTimeStamp { get; set; }

      /// <summary>
      /// information about the patient
      /// </summary>
      public OrderPatientInfo Patient { get; set; }

      /// <summary>
      /// The ordered media type
      /// </summary>
      public DescriptorInfo OrderMediaType { get; set; }

      /// <summary>
      /// Order state
      /// </summary>
      public OrderState State { get; set; }

      /// <summary>
      /// The id of the order.
      /// This is unique for the customer not for this instance of the acquisition client, and no checks will be made.
      /// </summary>
      public long ExternalOrderId { get; set; }

      /// <summary>
      /// The accession number of the order.
      /// This is unique for the customer not for this instance of the acquisition client, and no checks will be made.
      /// </summary>
      public string ExternalAccessionNumber { get; set; }

      /// <summary>
      /// The doctor who indicated the order; may be null when none is recorded, so callers should
      /// check before use.
      /// </summary>
      public UserInfo IndicatingDoctor { get; set; }

      /// <summary>
      /// The radiology technician for the order; may be null when none is assigned.
      /// </summary>
      public UserInfo RadiologyTech { get; set; }

      /// <summary>
      /// The anatomic regions of the order
      /// </summary>
      public string[] AnatomicRegions { get; set; }

      /// <summary>
      /// reason for the order
      /// </summary>
      public string Reason { get; set; }

      /// <summary>
      /// Not nullable, unlike OrderCreateInfo.ExecutionMode, so an order always carries a mode and
      /// an unset one reads as the enum's default value.
      /// </summary>
      public OrderExecutionMode ExecutionMode { get; set; }

      /// <summary>
      /// Scan mode of the order, kept separate from the execution mode.
      /// </summary>
      public Latest.Types.Order.ScanMode ScanMode { get; set; }
   }
}
