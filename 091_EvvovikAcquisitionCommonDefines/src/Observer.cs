using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Evvovik.Acquisition.Common.Defines.Interfaces;

namespace Evvovik.Acquisition.Common.Defines
{
  /// <summary>
  /// Keeps a thread-safe list of subjects and forwards notifications to them.
  /// </summary>
  /// <typeparam name="T">The subject type.</typeparam>
  public class Observer<T> : ObserverInterfaces.IObserver<T>
    where T : ObserverInterfaces.ISubject
  {
    protected List<T> SubjectList = new List<T>();
    protected Mutex Mutex = new Mutex();

    /// <summary>
    /// Registers the specified subject.
    /// </summary>
    /// <param name="subject">The subject.</param>
    public void Register(T subject)
    {
      try
      {
        Mutex.WaitOne();

        // Contains uses Equals, so registering a subject twice adds it only once and attaches the
        // handler only once.
        if (SubjectList.Contains(subject))
          return;

        SubjectList.Add(subject);

        // Subscribe to the StatusChanged event published by the subject
        subject.StatusChanged += SubjectStatusChanged;
      }
      finally
      {
        Mutex.ReleaseMutex();
      }
    }

    /// <summary>
    /// Handler of the StatusChanged event of a registered subject.
    /// </summary>
    protected virtual void SubjectStatusChanged()
    {
    }

    /// <summary>
    /// Unregisters the specified subject.
    /// </summary>
    /// <param name="subject">The subject.</param>
    public void Unregister(T subject)
    {
      try
      {
        Mutex.WaitOne();

        if (SubjectList == null)
          return;

        // The handler is detached even if the subject was not in the list.
        SubjectList.Remove(subject);

        // Unregister the handler on Subject once not required
        subject.StatusChanged -= SubjectStatusChanged;
      }
      finally
      {
        Mutex.ReleaseMutex();
      }
    }

    /// <summary>
    /// Updates the specified notification.
    /// </summary>
    /// <param name="notification">The notification.</param>
    public void Update(Object notification)
    {
      try
      {
        Mutex.WaitOne();

        if (SubjectList == null)
          return;

        // Subjects run while the mutex is held, so Register and Unregister on other threads wait
        // until every Update call has returned.
        foreach (var subject in SubjectList)
        {
          try
          {
            // An exception from one subject is swallowed. The remaining subjects still get the
            // notification, and the caller sees no error.
            subject.Update(notification);
          }
          catch
          {
          }
        }
      }
      finally
      {
        Mutex.ReleaseMutex();
      }
    }
  }
}
