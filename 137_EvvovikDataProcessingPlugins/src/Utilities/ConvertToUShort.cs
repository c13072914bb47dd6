/*
 * Converts float images to ushort images and forwards them, whether they arrive alone or as slices
 * of a stack. Ushort images are forwarded as they are. FilterDataObject decides which objects
 * reach ProcessDataObjectAction, and that method uses dynamic binding to pick the stack path or
 * the single-image path. The pixel conversion itself is done by the wrapper, working on locked
 * source and destination buffers.
 */
using System.Xml.Linq;
using Evvovik.DataProcessing.Base.ComponentTypes;
using Evvovik.DataProcessing.Base.DataTypes;
using Evvovik.DataProcessing.Base.Interfaces;
using Evvovik.DataProcessing.Tools.CommonUtils;
using Evvovik.DataProcessing.Plugins.Utilities.Wrapper;

namespace Evvovik.DataProcessing.Plugins.Utilities
{
    [DPComponent(OverwritesInput = false, ComponentType = typeof(ConvertToUshort), ReqVersion = 1, AcceptImageStack = true)]
    public class ConvertToUshort : BasicDPComponentTQ, ICorrector
    {
        private readonly ConvertToUshortWrapper _wrapper = new ConvertToUshortWrapper();

        public override void Initialize(string name, XElement xmlConfig, Tools.DPMetaDataStorage.DPMetaDataStorage globalMetaDataDelegate)
        {
            base.Initialize(name, xmlConfig, globalMetaDataDelegate);
            OnInitialized();
        }

        protected override FilterDataObjectResultType FilterDataObject(object dataObject)
        {
            // Holds null when the object is not an IImageInfo; the stack fallback below then
            // replaces it with the first slice.
            dynamic castAttempt = dataObject as IImageInfo;

            // If directly cast didn't work out, try extracting the first slice from the stack, and cast that.
            if (!(dataObject is IImageInfo))
                castAttempt = MiscStaticTools.ExtractFirstSliceFromStack((dynamic)dataObject);

            // Only ushort or float images, or stacks whose first slice is one of these, are
            // processed; anything else is forwarded untouched.
            return castAttempt is IImage<ushort> || castAttempt is IImage<float> ? FilterDataObjectResultType.PROCESSOBJECT : FilterDataObjectResultType.FORWARD;
        }

        protected override void ProcessDataObjectAction(object dataObject)
        {
            if (MiscStaticTools.IsImageStack(dataObject))
            {
                // The dynamic cast lets the runtime bind the generic method with the object's
                // actual type arguments.
                ProcessImageStack((dynamic)dataObject);
            }
            else
            {
                ProcessSingleImage((dynamic)dataObject);
            }
        }

        private void ProcessSingleImage<T>(IImage<T> image)
        {
            if (image is IImage<float> floatImage)
            {
                // The ushort result is created from the source and then given its own buffer by
                // Allocate, before both images are locked for the copy.
                var resultImage = ImageGenericConverter.ConvertImageShallow<T, ushort>(image);
                resultImage.Allocate();

                using (var sourceLock = floatImage.Lock())
                {
                    using (var destLock = resultImage.Lock())
                    {
                        var success = _wrapper.ConvertImage(sourceLock, destLock);
                        
                        // A failed conversion reports an error, but the result image is still
                        // forwarded below and the source is still released.
                        if (!success)
                        {
                            OnError(new System.Exception("Could not convert image"), Base.Definitions.LogLevel.ERROR, GetTranslator().GENERAL_INTERNALERROR);
                        }
                    }
                }

                ForwardDataObject(resultImage);

                // Only the float source is released here; ushort images are forwarded as they are
                // and are not released in this method.
                image.Release("ProcessSingleImage");
            }
            else if (image is IImage<ushort> ushortImage)
            {
                ForwardDataObject(image);
            }
            else
            {
                OnError(new System.Exception("unsupported image type, just forwarding it"), Base.Definitions.LogLevel.WARN, GetTranslator().GENERAL_INTERNALERROR);
                ForwardDataObject(image);
            }
        }

        /// <summary>
        /// Each slice is handled and forwarded as its own image, so a stack of three float slices
        /// yields three ushort images; the stack object itself is never forwarded.
        /// </summary>
        private void ProcessImageStack<T, TSliceType>(IImageStack<T, TSliceType> imageStack)
        {
            for (var i = 0; i < imageStack.SliceCount; i++)
            {
                ProcessSingleImage(imageStack.GetSlice(i) as IImage<T>);
            }
        }
    }
}
