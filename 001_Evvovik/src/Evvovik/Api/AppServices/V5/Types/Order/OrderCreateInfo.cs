using System;

namespace Evvovik.Api.AppServices.V5.Types.Order
{
   /// <summary>
   /// Used for creating an order
   /// </summary>
   public class OrderCreateInfo
   {
      /// <summary>
      /// The patient that this order is referring to
      /// </summary>
      public Guid PatientId { get; set; }

      /// <summary>
      /// The descriptor referred to
      /// </summary>
      public string DescriptorLogicalName { get; set; }

      /// <summary>
      /// The execution mode;  if no value is set, order's IsUndefined will be true in the data model (default).
      ///                      The client sets this value based on his specific UI state for the order that has been created.
      /// </summary>
      public OrderExecutionMode? ExecutionMode { get; set; }

   }
}
