using System;
using System.Threading;
using Evvovik.Acquisition.Common.Defines.Interfaces;
using Evvovik.Acquisition.Common.Defines.Order;

namespace Evvovik.Acquisition.Common.Defines
{
  /// <summary>
  /// Observer that passes orders to the registered acquisition server managers.
  /// </summary>
  public class OrderObserver : Observer<IAcquisitionServerManager>
  {
    /// <summary>
    /// Initializes the registered subjects with the order.
    /// </summary>
    /// <param name="acqSrvOrder">The acq SRV order.</param>
    protected void Initialize(AcqSrvOrder acqSrvOrder)
    {
      try
      {
        Mutex.WaitOne();

        if (SubjectList == null)
          return;

        foreach (var plugin in SubjectList)
        {
          // There is no per-plugin catch here. The first plugin that throws stops the loop, later
          // plugins stay uninitialized, and the exception reaches the caller after the mutex is
          // released.
          plugin.Initialize(acqSrvOrder);
        }
      }
      catch (Exception)
      {
        throw;
      }
      finally
      {
        Mutex.ReleaseMutex();
      }
    }

    /// <summary>
    /// Cancels the order.
    /// </summary>
    protected void CancelOrder()
    {
      try
      {
        Mutex.WaitOne();

        if (SubjectList == null)
          return;

        foreach (var subject in SubjectList)
        {
          try
          {
            // Every subject is asked to cancel, and failures are swallowed so one subject cannot
            // block the rest.
            subject.CancelOrder();
          }
          catch
          {
          }
        }
      }
      catch (Exception)
      {
        throw;
      }
      finally
      {
        Mutex.ReleaseMutex();
      }
    }
  }
}
