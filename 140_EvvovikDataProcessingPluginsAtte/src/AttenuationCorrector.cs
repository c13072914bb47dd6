/*
 * Applies a linear correction to pixel data: every value is multiplied by a factor, shifted by an
 * offset and optionally clamped to lower and upper bounds. Initialize reads these settings from
 * the XML config. FilterDataObject accepts single images of any pixel type, float volumes and
 * image stacks, and lets anything else pass with a warning. ProcessDataObjectAction routes each
 * object by type. A single image is converted to float and the converted image is forwarded. A
 * float volume is corrected in place and forwarded. A stack is turned into float if needed, each
 * slice is corrected, a new stack is forwarded and the input stack is released.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Evvovik.DataProcessing.Base.ComponentTypes;
using Evvovik.DataProcessing.Base.DataTypes;
using Evvovik.DataProcessing.Base.Interfaces;
using Evvovik.DataProcessing.Tools.DPMetaDataStorage;
using Evvovik.DataProcessing.Tools.CommonUtils;

namespace Evvovik.DataProcessing.Plugins.AttenuationCorrector
{
    [DPComponent(ComponentType = typeof(AttenuationCorrector),
        ReqVersion = 1,
        OverwritesInput = true,
        AcceptImageStack = true)]
    public class AttenuationCorrector : BasicDPComponentTQ, ICorrector
    {
        /// <summary>
        /// Set from the XML config in Initialize and read for every pixel by
        /// ApplyScalingOffsetAndClipping, so it must be filled before any object is processed.
        /// </summary>
        private AttenuationCorrectorParameter _params;
        public override void Initialize(string name, XElement xmlConfig, DPMetaDataStorage globalMetaData)
        {
            base.Initialize(name, xmlConfig, globalMetaData);
            _params = DeserializeParams<AttenuationCorrectorParameter>(xmlConfig, true);

            OnInitialized();
        }

        protected override BasicDPComponent.FilterDataObjectResultType FilterDataObject(object dataObject)
        {
            // Matching the interface by its generic name "IImage`1" accepts IImage<T> for any
            // pixel type T without having to know T here.
            if (dataObject.GetType().GetInterface("IImage`1") != null)
            {
                return FilterDataObjectResultType.PROCESSOBJECT;
            }

            if (dataObject is IVolume<float>)
            {
                return FilterDataObjectResultType.PROCESSOBJECT;
            }

            if (MiscStaticTools.IsImageStack(dataObject))
            {
                return FilterDataObjectResultType.PROCESSOBJECT;
            }

            Logger.Warn("Not an IImage or an IVolume<float>");
            // Other types are released unprocessed with a warning.
            return FilterDataObjectResultType.UNEXPECTED_WARN;
        }

        protected override void ProcessDataObjectAction(object dataObject)
        {
            if (dataObject.GetType().GetInterface("IImage`1") != null)
            {
                dynamic outputImage;
                // The dynamic cast lets runtime binding infer T and call ProcessImage<T> with the
                // image's real pixel type.
                outputImage = ProcessImage((dynamic) dataObject);

                ForwardDataObject(outputImage);
                return;
            }

            // Volumes are corrected in place, so only float volumes reach this branch.
            if (dataObject is IVolume<float> volume)
            {
                ProcessVolume(volume);
                ForwardDataObject(volume);
                return;
            }

            if (MiscStaticTools.IsImageStack(dataObject))
            {
                // Runtime binding infers T and TSliceType; ProcessImageStack forwards its own
                // result, so nothing is forwarded here.
                ProcessImageStack((dynamic) dataObject);
                return;
            }

            Logger.Error("Unexpected Datatype encountered");
        }

        private void ProcessImageStack<T, TSliceType>(IImageStack<T, TSliceType> imageStack)
        {
            // Corrected slices are float, so a stack of another pixel type is first copied into the
            // same stack type with float slices, which takes this path; only the copy travels on.
            if (typeof(T) != typeof(float))
            {
                var stackType = imageStack.GetType();
                // Each type argument is rebuilt with float, e.g. a stack typed <ushort,
                // Slice<ushort>> becomes <float, Slice<float>>: a generic argument keeps its
                // definition, a plain one becomes float.
                var floatArguments = stackType.GetGenericArguments()
                    .Select(a => a.IsGenericType ? a.GetGenericTypeDefinition().MakeGenericType(typeof(float)) : typeof(float)).ToArray();
                var floatStack = stackType.GetGenericTypeDefinition().MakeGenericType(floatArguments)
                    .GetMethod("CreateFromOtherType", BindingFlags.Public | BindingFlags.Static)
                    .MakeGenericMethod(typeof(T), typeof(TSliceType)).Invoke(null, new object[] { imageStack });
                ProcessImageStack((dynamic)floatStack);
                // The original is released only after its float copy has been processed and
                // forwarded.
                imageStack.Release("ProcessImageStack");
                return;
            }

            var slices = new List<TSliceType>();
            foreach (var slice in imageStack.GetSlices())
            {
                dynamic outputImage;
                try
                {
                    outputImage = ProcessImage((dynamic)slice);

                }
                catch (Exception ex)
                {
                    // A slice that fails is logged and skipped, so the output stack can hold fewer
                    // slices than the input.
                    Logger.WarnExc("Could not process Image", ex);
                    continue;
                }
                slices.Add(outputImage);
            }

            var outputStack = imageStack.Create(slices, false);

            ForwardDataObject(outputStack);
            imageStack.Release("ProcessImageStack");
        }

        private IImage<float> ProcessImage<T>(IImage<T> inputImage)
        {            
            // The correction is applied to the float image returned here, and that image is what
            // the caller forwards.
            var outputImage = ImageGenericConverter.ConvertImage<T, float>(inputImage);
            ApplyScalingOffsetAndClipping(outputImage.DataView);
          
            return outputImage;
        }

        private void ProcessVolume(IVolume<float> inputVolume)
        {
            foreach (var slice in inputVolume.GetSlices())
            {
                ApplyScalingOffsetAndClipping(slice.DataView);
            }
        }

        private void ApplyScalingOffsetAndClipping(ArraySegment<float> view)
        {
            // Only the segment's window from Offset to Offset+Count is changed; other parts of the
            // shared array stay untouched.
            for (int i = view.Offset; i < view.Offset + view.Count; i++)
            {
                // Scaling comes before offset and clamping. Example: Factor 2, Offset -1, upper
                // clip at 1: 0.8 becomes 1.6 then 0.6 and stays, while 1.5 becomes 3 then 2 and is
                // clipped to 1.
                view.Array[i] *= _params.Factor;
                view.Array[i] += _params.Offset;
                if (_params.ClipLowerBound)
                {
                    view.Array[i] = Math.Max(_params.LowerBound, view.Array[i]);
                }

                if (_params.ClipUpperBound)
                {
                    // The upper clamp runs last, so if LowerBound exceeds UpperBound with both
                    // enabled, every value ends at UpperBound.
                    view.Array[i] = Math.Min(_params.UpperBound, view.Array[i]);
                }
            }
        }
    }
}
