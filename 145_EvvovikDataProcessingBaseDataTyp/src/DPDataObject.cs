/*
 * Reference-counted base for pipeline data objects, paired with a case-insensitive table of named
 * integer metadata indices. The count starts at 1 for the creator. Claim raises it, and Release
 * lowers it and runs the subclass's Clean once it reaches zero. GetWriteableInstance uses the
 * count to decide whether a caller may write to this instance or must receive a copy built by the
 * subclass's copy constructor.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Runtime.CompilerServices;
using System.Threading;
using Evvovik.DataProcessing.Base.Interfaces;
using Evvovik.DataProcessing.Tools.Logging;


namespace Evvovik.DataProcessing.Base.DataTypes
{
  public abstract class DPDataObject : IDPDataObject
  {
    /// <summary>
    /// Starts at 1 so that the creating code holds the first reference without calling Claim.
    /// </summary>
    private int _referenceCounter = 1;
    private readonly Dictionary<string, int> _metaData;

    protected DPDataObject()
    {
      _metaData = new Dictionary<string, int>();
    }

    public IReadOnlyDictionary<string, int> MetaDataIndices
    {
      get
      {
        // Wraps the live dictionary rather than copying it, so later SetMetaDataIndex calls show
        // through this view.
        return new ReadOnlyDictionary<string, int>(_metaData);
      }
    }

    public int ReferenceCounter
    {
      get
      {
        return _referenceCounter;
      }
    }

    public virtual bool NeedsCopy
    {
      get
      {
        return ReferenceCounter > 1;
      }
    }

    public int Claim([CallerMemberName] string callerName = null)
    {
      int newClaim = 0;
      // Repeats until the count is positive: if over-release left it at -2, the increments give
      // -1, 0 and then 1, and 1 is returned.
      while (newClaim <= 0)
      {
        newClaim = Interlocked.Increment(ref _referenceCounter);
      }
      return newClaim;
    }

    protected abstract void Clean();

    public int GetMetaDataIndex(string key)
    {
      if (key == null)
      {
        throw new ArgumentNullException("key");
      }
      // Keys are lowercased with the invariant culture, so "Gain" and "GAIN" reach the same entry;
      // a key that was never set yields -1.
      key = key.ToLowerInvariant();
      if (_metaData.ContainsKey(key))
      {
        return _metaData[key];
      }
      return -1;
    }

    public int Release([CallerMemberName] string callerName = null)
    {
      int remainingReferences = Interlocked.Decrement(ref _referenceCounter);
      // Clean runs only on the step from 1 to 0. Further releases push the count negative while
      // the return value stays 0.
      if (remainingReferences == 0)
      {
        Clean();
      }
      return Math.Max(remainingReferences, 0);
    }

    public void SetMetaDataIndex(string key, int index)
    {
      if (_metaData == null || key == null)
      {
        throw new ArgumentNullException((key == null) ? "key" : "metaData");
      }
      key = key.ToLowerInvariant();

      if (_metaData.ContainsKey(key))
      {
        _metaData[key] = index;
      }
      else
      {
        _metaData.Add(key, index);
      }
    }

    public IDPDataObject GetWriteableInstance()
    {
      var logger = new Logger(GetType().Name);
      // With a count of 2 or more, another holder shares this object, so a copy is made through a
      // public constructor that takes this instance; making the copy does not claim the original.
      if (NeedsCopy)
      {
        try
        {
          var dpDataObject = Activator.CreateInstance(GetType(), this) as IDPDataObject;
          logger.Debug($"Object used more than once in parallel ({ReferenceCounter}), returning a copy");
          if (dpDataObject != null && dpDataObject.ReferenceCounter == 0)
          {
            dpDataObject.Claim("GetWriteableInstance");
            logger.Warn($"No claim when constructing object of type {dpDataObject.GetType()}, so we need to do it here!");
          }
          return dpDataObject;
        }
        catch (Exception e)
        {
          // If no such constructor exists or it throws, the exception is logged and control falls
          // through to claim and return the original.
          logger.Warn("Encountered exception {0} during call of copy constructor, passing original object on!", e);
        }
      }

      // On either path the caller ends up holding one reference to what it receives.
      Claim("GetWriteableInstance");
        return this;
    }

    #region ClaimReleaseSupportDefines
    [System.Diagnostics.Conditional("CLAIM_RELEASE_STATS")]
    private void TrackClaimCallsInClaimReleaseStatsMode(string callerName)
    {
    }

    [System.Diagnostics.Conditional("CLAIM_RELEASE_STATS")]
    private void TrackReleaseCallsInClaimReleaseStatsMode(string callerName)
    {
    }
    #endregion
  }

}
