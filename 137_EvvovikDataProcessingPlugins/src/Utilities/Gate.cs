/*
 * Gate decides which incoming data objects are forwarded, using the permits in its deserialized
 * parameters. Each permit names a type, resolved at runtime, and optionally a property with
 * accepted values. A plain object passes if any permit matches both its type and its property; the
 * result is then optionally inverted and thinned by the toggle counter, and rejected objects are
 * released. For an image stack, the first slice selects a permit by type alone; each slice is then
 * filtered on its own through a generic method invoked by reflection, and a new stack of the
 * surviving slices is forwarded. Both paths share _passCount, which is advanced with Interlocked.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Threading;
using System.Xml.Linq;
using Evvovik.DataProcessing.Base.ComponentTypes;
using Evvovik.DataProcessing.Base.Definitions;
using Evvovik.DataProcessing.Base.Interfaces;
using Evvovik.DataProcessing.Tools.CommonUtils;
using Evvovik.DataProcessing.Tools.DPMetaDataStorage;
using static Evvovik.DataProcessing.Plugins.Utilities.GateParameter;

namespace Evvovik.DataProcessing.Plugins.Utilities
{
    /// <summary>
    /// Gate for Debug and Dataflow Control
    /// </summary>
    [DPComponent(ReqVersion = 1, ComponentType = typeof(Gate), OverwritesInput = false, AcceptImageStack = true)]
    public class Gate : BasicDPComponentTQ, IExtractor
    {
        private GateParameter _params;
        /// <summary>
        /// Counts accepted objects, or accepted slices in the stack path, so that Toggle can let
        /// only every nth one through; Initialize resets it to zero.
        /// </summary>
        private int _passCount;

        #region IPlugin

        /// <summary>
        /// Initializes the Component
        /// </summary>
        /// <param name="name">Component's Configuration name.</param>
        /// <param name="xmlConfig">Xml Configuration Element</param>
        /// <param name="globalMetaData">Global Configuration Store for Plugins</param>
        public override void Initialize(string name, XElement xmlConfig, DPMetaDataStorage globalMetaData)
        {
            base.Initialize(name, xmlConfig, globalMetaData);

            _params = DeserializeParams<GateParameter>(xmlConfig, false);

            // When deserialization yields no parameters, initialization stops before the counter
            // reset and OnInitialized.
            if (_params == null)
            {
                return;
            }

            _passCount = 0;

            OnInitialized();
        }

        #endregion IPlugin

        #region DPComponent

        /// <summary>
        /// Receives, processes and forwards Dataobjects in the component.
        /// Will call Hook methods
        /// </summary>
        /// <param name="dataObject">data objects to be passed to receiver components.</param>
        protected override void ProcessDataObjectAction(object dataObject)
        {
            // Without an access list nothing can match, so every object is released and none is
            // forwarded.
            if (_params.AccessList == null)
            {
                (dataObject as IDPDataObject)?.Release(nameof(ProcessDataObjectAction));
                return;
            }

            if (dataObject.IsImageStack())
            {
                dynamic slice = MiscStaticTools.ExtractFirstSliceFromStack((dynamic)dataObject);

                // Only the type is matched here; the permit's property is checked later, per
                // slice, in CheckImageStackProperty.
                var candidateType = CheckAllAccessTypes(slice);

                if (candidateType != null)
                {
                    Logger.Debug($"Matching type for image stack of type " +
                                    $"{dataObject.GetType()} : {candidateType}");

                    // Arguments 0 and 2 of the stack's generic type become T and TSliceType,
                    // because the closed method can only be built once the runtime type is known.
                    var genericReturnTypes = dataObject.GetType().GetGenericArguments();

                    var checkedDataObject = typeof(Gate).GetMethod(nameof(CheckImageStackProperty),
                        BindingFlags.NonPublic | BindingFlags.Instance)?.MakeGenericMethod(
                        genericReturnTypes[0], genericReturnTypes[2]).Invoke(this, new object[] { dataObject, candidateType } );

                    // dispose the incoming data object, as it may be reused by the slicer
                    (dataObject as IDPDataObject)?.Release(nameof(ProcessDataObjectAction));

                    // A null result, for example when the method lookup fails, means nothing is
                    // forwarded although the input was already released.
                    if (checkedDataObject != null)
                    {
                        ForwardDataObject(checkedDataObject);
                    }

                    // A stack whose first slice matched no permit type falls through and is
                    // checked as a whole object below.
                    return;
                }
            }

            var allowed = PassesAnyPermit(dataObject);

            if (ApplyInversionAndToogle(allowed))
            {
                ForwardDataObject(dataObject);
                return;
            }

            (dataObject as IDPDataObject)?.Release(nameof(ProcessDataObjectAction));
        }

        private bool ApplyInversionAndToogle(bool allowed)
        {
            // The && short-circuits, so the counter only advances for accepted objects; with
            // Toggle 3, accepted objects 1, 4 and 7 pass (counter-1 = 0, 3, 6), and the rest are
            // dropped.
            return ((_params.Inverted) ? !allowed : allowed) && (Interlocked.Increment(ref _passCount) - 1) % _params.Toggle == 0;
        }

        /// <summary>
        /// Permits are tried in list order, and the first whose type and property both match wins;
        /// an empty list yields false.
        /// </summary>
        private bool PassesAnyPermit(object dataObject)
        {
            foreach (var entry in _params.AccessList)
            {
                var candidateType = CheckAccessType(dataObject, entry);

                if (candidateType != null && CheckProperty(dataObject, candidateType, entry))
                {
                    return true;
                }
            }

            return false;
        }

        private Permit CheckAllAccessTypes(object dataObject)
        {
            foreach (var entry in _params.AccessList)
            {
                //Check normal Type
                var dpType = CheckAccessType(dataObject, entry);

                if (dpType != null)
                {
                    return entry;
                }
            }

            return null;
        }

        private Type CheckAccessType(object candidate, Permit entry)
        {
            var candidateType = candidate.GetType();
            Type entryType = null;

            try
            {
                // Type names are resolved case-insensitively, and a name that cannot be resolved
                // throws; that is logged and counted as no match, so later permits are still
                // tried.
                entryType = Type.GetType(MiscStaticTools.GetFullType(entry.MyType), true, true);
            }
            catch (Exception e)
            {
                Logger.Warn("GetType: Unknown Class {0}; {1}", entry.MyType, e.Message);
                return null;
            }

            // Check the type and inheritance
            if (entryType.IsInterface && entryType.ContainsGenericParameters)
            {
                // check if known open generic parameters are implemented by the data object
                if ((from t in candidateType.GetInterfaces()
                     where t.IsGenericType
                     select t.GetGenericTypeDefinition()).Any(t => t == entryType))
                {
                    // An open generic interface name such as IVolume`1 cannot be checked with
                    // IsAssignableFrom, so it is compared with the generic definitions of the
                    // candidate's interfaces; the concrete type is returned so that its properties
                    // can be read.
                    return candidateType;
                }
            }
            else if (entryType.IsAssignableFrom(candidateType))
            {
                return candidateType;
            }

            return null;
        }

        private bool CheckProperty(object candidate, Type candidateType, Permit entry)
        {
            // A permit without a property name accepts every object of its type.
            if (entry.PropertyName == null)
            {
                return true;
            }

            foreach (var candidatePropertyInfo in candidateType.GetProperties())
            {
                // The property name is compared case-insensitively, and every property of the
                // concrete type with that name is tried.
                if (!string.Equals(candidatePropertyInfo.Name, entry.PropertyName, StringComparison.OrdinalIgnoreCase))
                {
                    continue;
                }

                var candidatePropertyType = candidatePropertyInfo.PropertyType;

                // Check all allowed values
                foreach (var entryValue in entry.PropertyValue)
                {
                    object entryPropertyValue = null;

                    try
                    {
                        if (candidatePropertyType.IsEnum)
                        {
                            // Enum.Parse accepts a member name such as FT_XRAY or a numeric string
                            // such as 1, so both forms of a permit value work.
                            entryPropertyValue = Enum.Parse(candidatePropertyType, entryValue);
                        }
                        else
                        {
                            entryPropertyValue = Convert.ChangeType(entryValue, candidatePropertyType);
                        }

                        //if object passes a property, this is sufficient according to 'permit evaluation policy'
                        if (entryPropertyValue.Equals(candidatePropertyInfo.GetValue(candidate)))
                        {
                            return true;
                        }
                    }
                    catch (Exception e)
                    {
                        // A value that cannot be converted to the property type is logged and
                        // skipped, and the next configured value is tried.
                        if (e is InvalidCastException || e is FormatException
                            || e is OverflowException || e is ArgumentNullException || e is ArgumentException)
                        {
                            // allow to continue: types don't match
                            Logger.Debug(e.Message);
                        }
                        else
                        {
                            // Any other failure, such as an exception thrown by the property
                            // getter, propagates to the caller.
                            throw;
                        }
                    }
                }
            }

            return false;
        }

        private IImageStack<T, TSliceType> CheckImageStackProperty<T, TSliceType>(IImageStack<T, TSliceType> candidateStack, Permit entry) where TSliceType : IImage<T>
        {
            var candidateSlices = new List<TSliceType>();

            foreach (var candidateSlice in candidateStack.GetSlices())
            {
                // Each slice is judged against the permit chosen from the first slice, and
                // inversion and toggling apply per slice, so the counter advances once per
                // accepted slice.
                if (ApplyInversionAndToogle(CheckProperty(candidateSlice, candidateSlice.GetType(), entry)))
                {
                    candidateSlices.Add(candidateSlice);
                }
            }

            // The new stack is built from the surviving slices in their original order, even when
            // the list is empty.
            return candidateStack.Create(candidateSlices, true);
        }

        #endregion DPComponent
    }
}
