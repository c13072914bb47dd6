/*
 * Holds back incoming data objects until a configured number of objects of each preferred type has
 * passed, then releases the held objects and lets everything through. Initialize reads the
 * preferred type ids and counts, starts a counter for each id at zero and closes the gate.
 * ProcessDataObjectAction then sends preferred objects on at once, queues all others, and reopens
 * once AllPreferredArrived is satisfied. FinishAction flushes whatever is still queued. The
 * counter dictionary, the deferred list and the open flag are shared by these calls, and only
 * Initialize resets them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Xml.Linq;
using Evvovik.DataProcessing.Base.ComponentTypes;
using Evvovik.DataProcessing.Base.DataTypes;
using Evvovik.DataProcessing.Base.Definitions;
using Evvovik.DataProcessing.Base.Interfaces;
using Evvovik.DataProcessing.Tools.CommonUtils;
using Evvovik.DataProcessing.Tools.Logging;

namespace Evvovik.DataProcessing.Plugins.Utilities
{
    [DPComponent(ReqVersion = 1, ComponentType = typeof(Barrier), OverwritesInput = false)]
    public class Barrier : BasicDPComponentTQ, IExtractor
    {
        /// <summary>
        /// Arrival count so far for each preferred type id; keys come only from the parameters, so
        /// an id that is not listed is never counted.
        /// </summary>
        private Dictionary<string, int> _numPreferredArrivedDict;
        /// <summary>
        /// Non-preferred objects received while closed, kept in arrival order until they are
        /// released.
        /// </summary>
        private List<object> _deferredObjects;
        /// <summary>
        /// Pass-through flag; it is false only while preferred types are configured and not all of
        /// them have arrived.
        /// </summary>
        private bool _isOpen;
        private BarrierParameter _params;

        public override void Initialize(string name, XElement xmlConfig, Tools.DPMetaDataStorage.DPMetaDataStorage globalMetaData)
        {
            base.Initialize(name, xmlConfig, globalMetaData);

            _deferredObjects = new List<object>();
            _numPreferredArrivedDict = new Dictionary<string, int>();
            _isOpen = true;
            
            //try to parse parameters, if paramters are defined
            _params = DeserializeParams<BarrierParameter>(xmlConfig, true);

            // With no preferred-type list there is nothing to wait for, so the gate stays open and
            // every object passes unchanged.
            if (_params?.PreferredTypes == null)
            {
                Logger.Warn("PreferredTypes parameter null. Barrier stays open.");
                OnInitialized();
                return;
            }

            var preferredTypes = _params.PreferredTypes.Select(o => o.TypeId).ToList();
            // Repeated ids are rejected here because Dictionary.Add below would throw on a
            // duplicate key.
            if (preferredTypes.Distinct().Count() != preferredTypes.Count())
            {
                Logger.Warn("Given list of types seems to be not unique. Barrier stays open.");
                OnInitialized();
                return;
            }

            foreach (var preferredType in _params.PreferredTypes)
            {
                var typeId = preferredType.TypeId;
                _numPreferredArrivedDict.Add(typeId, 0);
                Logger.Debug("Param PreferredType: {0}, Count: {1}", typeId, preferredType.Count);
            }

            //when we have preferred types, close it until they arrived
            _isOpen = false;
            OnInitialized();
        }

        protected override void ProcessDataObjectAction(object dataObject)
        {
            //if we are open, just forward data
            if (_isOpen)
            {
                ForwardDataObject(dataObject);
                return;
            }

            //if barrier is closed and no preferred type, just add object to defer list        
            if (CheckAndIncrementPreferred(dataObject))
            {
                // Preferred objects overtake the queue: they go out immediately, ahead of anything
                // deferred earlier.
                ForwardDataObject(dataObject);
            }
            else
            {
                _deferredObjects.Add(dataObject);
            }

            //check for all preferred types receveived
            if (AllPreferredArrived())
            {
                Logger.Debug("All objects we wait for have arrived. Start forwarding and deactivate priorization.");
                // Queued objects are sent in their arrival order, and the gate then stays open
                // until the next Initialize.
                ForwardDeferredObjects();
                _isOpen = true;
            }
        }

        /// <summary>
        /// Compares each configured count with its counter; counts 1 and 1 with counters 1 and 0
        /// give false, and once the second reaches 1 the result is true. A count of zero or less is
        /// met from the start.
        /// </summary>
        private bool AllPreferredArrived()
        {
            foreach (var preferredType in _params.PreferredTypes)
            {
                var typeId = preferredType.TypeId;
                // A missing counter keeps the gate closed rather than letting it open.
                if (!_numPreferredArrivedDict.TryGetValue(typeId, out var value))
                {
                    Logger.Warn("Could not find id " + typeId + " in dictionary of prefered data objects.");
                    return false;
                }
                if (value < preferredType.Count)
                    return false; // At least one type is still missing
            }

            return true;
        }

        /// <summary>
        /// Matches the candidate's exact runtime type, so derived types do not count, against each
        /// preferred id resolved through GetFullType and a throwing, case-insensitive Type.GetType.
        /// An id that fails to resolve ends the search with false, so ids after it are not tried
        /// for this object.
        /// </summary>
        private bool CheckAndIncrementPreferred(object candidate)
        {
            var candidateType = candidate.GetType();
            Logger.Debug("Candidate type fullname: " + candidateType.FullName);
            foreach (var preferredEntry in _numPreferredArrivedDict)
            {

                Type preferredType = null;
                try
                {
                    preferredType = Type.GetType(preferredEntry.Key.GetFullType(), true, true);
                }
                catch (Exception ex)
                {
                    Logger.Warn("Could not get type from preferred type: Unknown Class {0}; {1}", preferredEntry.Key, ex.Message);
                    return false;
                }

                // On a match the counter is changed while the dictionary is being enumerated, and
                // the immediate return means the enumerator is never advanced after that change.
                if (candidateType == preferredType)
                {
                    // The candidate is one we wait for
                    _numPreferredArrivedDict[preferredEntry.Key] = preferredEntry.Value + 1;
                    return true;
                }
            }
            return false;
        }

        private void ForwardDeferredObjects()
        {
            foreach (var deferredObject in _deferredObjects)
            {
                ForwardDataObject(deferredObject);
            }

            // Clearing afterwards means a later flush, such as the one in FinishAction, cannot
            // send the same objects twice.
            _deferredObjects.Clear();
        }

       

        /// <summary>
        /// Setting the flag leaves the component open, the same state it reaches after a normal
        /// release.
        /// </summary>
        protected override void FinishAction()
        {
            // Forward lost objects in case of error, Stop, Abort or Early DataComplete
            ForwardDeferredObjects();
            _isOpen = true;
        }
    }
}
