/*
 * Drops gap images from a stream of IOPGImage objects, forwards the rest, and checks at the end
 * that exactly one non-gap image was forwarded. ProcessDataObject finds the object's IOPGImage<T>
 * interface by reflection and invokes the private generic GateImage for that T. GateImage counts
 * and forwards each non-gap image. Once all inputs have completed, DataComplete raises an error
 * instead of forwarding completion if that count is not one.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Xml.Linq;
using Evvovik.DataProcessing.Base.ComponentTypes;
using Evvovik.DataProcessing.Base.Exceptions;
using Evvovik.DataProcessing.Base.Interfaces;

namespace Evvovik.DataProcessing.Plugins.Utilities
{
    [DPComponent(ReqVersion = 1, ComponentType = typeof(DummyGapCorrector), OverwritesInput = false)]
    public class DummyGapCorrector : BasicDPComponent, ICorrector
    {
        /// <summary>
        /// Non-gap images forwarded since Initialize; it is raised with Interlocked, so concurrent
        /// calls each count.
        /// </summary>
        private int _panImagesReceived;
        
        public override void DataComplete(IDPComponent caller)
        {
            if (IncrementDataCompleteAndCheckAllCompleted())
            {
                // Forwarding zero or two images, for example, produces this error, and completion
                // is then not forwarded downstream.
                if (_panImagesReceived != 1)
                {
                    string s = $"DataComplete: Wrong number of pan images received: 1 expected but {_panImagesReceived} found.";
                    OnError(new DataProcessingException(s), Base.Definitions.LogLevel.ERROR, GetTranslator().GENERAL_INTERNALERROR);
                    return;
                }
                ForwardDataComplete();
            }
            // Reached on each caller's completion, even before all inputs are in, but skipped
            // after the count error because of the return above.
            OnDataCompleted();
        }

        public override void Initialize(string name, XElement xmlConfig, Tools.DPMetaDataStorage.DPMetaDataStorage globalMetaData)
        {
            base.Initialize(name, xmlConfig, globalMetaData);

            _panImagesReceived = 0;

            OnInitialized();
        }

        public override void ProcessDataObject(IDPComponent caller, object dataObject)
        {
            // Handle generic OPGImage
            MethodInfo miGate = null;
            // Only generic interfaces are inspected, and the first IOPGImage<> among them decides
            // T.
            var interfaces = dataObject.GetType().GetInterfaces().Where(it => it.IsGenericType);
            foreach (var i in interfaces)
            {
                var def = i.GetGenericTypeDefinition();
                var typeParam = i.GenericTypeArguments[0];

                try
                {
                    if (def == typeof(IOPGImage<>))
                    {
                        // Looks the method up by name among non-public instance members, then
                        // closes it over the image's element type.
                        miGate = this.GetType().GetMethod("GateImage", BindingFlags.NonPublic | BindingFlags.Instance).MakeGenericMethod(typeParam);
                        break;
                    }
                }
                catch (Exception e)
                {
                    var ex = new DataProcessingException($"Error trying to find GateImage method in \"{dataObject.GetType()}\"", e);
                    OnError(ex, Base.Definitions.LogLevel.ERROR, GetTranslator().GENERAL_INTERNALERROR);
                    return;
                }
            }

            if (miGate != null)
            {
                // Exceptions thrown inside GateImage come out of Invoke wrapped in a
                // TargetInvocationException.
                miGate.Invoke(this, new[] { dataObject });
            }
            else
            {
                // Objects with no IOPGImage interface are reported as errors and are not
                // forwarded.
                OnError(new MissingMethodException($"Don't know how to handle {dataObject.GetType()}"), Base.Definitions.LogLevel.ERROR, GetTranslator().GENERAL_INTERNALERROR);
            }
        }

        public override void Release()
        {
            OnReleased();    
        }

        public override void Stop()
        {
            OnStopped();
        }

        /// <summary>
        /// Gap images are neither counted, forwarded nor reported as progress.
        /// </summary>
        private void GateImage<T>(IOPGImage<T> omgImage)
        {
            if (omgImage.IsGapImage)
            {
                Logger.Debug("OPGImage is gap image, skipping");
                return;
            }

            Interlocked.Increment(ref _panImagesReceived);
            ForwardDataObject(omgImage);
            OnProgress(1);

        }
    }
}
