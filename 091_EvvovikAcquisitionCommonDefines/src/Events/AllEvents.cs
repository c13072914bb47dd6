/*
 * Declares empty event classes, grouped by region into control, acquisition, data-processing,
 * data-acquisition and tomo events. Each one inherits only OrderId from AcqSrvEventBase. Because
 * they add no data, a receiver tells events apart by their runtime type and finds the order
 * through OrderId.
 */
namespace Evvovik.Acquisition.Common.Defines.Events
{
  #region Control events

  public class OnOrderComplete : AcqSrvEventBase
  {
  }

  public class OnOrderFailed : AcqSrvEventBase
  {
  }

  public class OnApplicationTerminate : AcqSrvEventBase
  {
  }

  #endregion

  #region Acquisition events

  public class OnAcquisitionStarted : AcqSrvEventBase
  {
  }

  public class OnAcquisitionStopped : AcqSrvEventBase
  {
  }

  public class OnImportFinished : AcqSrvEventBase
  {
  }

  public class OnImageAvailable : AcqSrvEventBase
  {
  }

  public class OnEnableWorkflow : AcqSrvEventBase
  {
  }

  #endregion

  #region Theory events

  public class OnDataProcessingDataComplete : AcqSrvEventBase
  {
  }

  public class OnDataProcessingInitialized : AcqSrvEventBase
  {
  }

  /// <summary>
  /// Unlike most classes here it has no On prefix, but like them it only carries the order id.
  /// </summary>
  public class ReInitializeDataProcessing : AcqSrvEventBase
  {
  }

  public class CalibFileAvailable : AcqSrvEventBase
  {
  }

  #endregion

  #region Data Acquisition events

  public class OnPrereqComplete : AcqSrvEventBase
  {
  }

  public class OnImageBeginReceived : AcqSrvEventBase
  {
  }

  public class OnValidateNetworkConfig : AcqSrvEventBase
  {
  }

  public class OnDeviceValidated : AcqSrvEventBase
  {
  }

  #endregion

  #region Tomo events

  public class OnLastImageDetailsReceived : AcqSrvEventBase
  {
  }

  public class OnExecuteNewBofSrvOrder : AcqSrvEventBase
  {
  }

  #endregion
}
