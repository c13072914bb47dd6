/*
 * Runs a cupping-correction step over projection images in a data-processing pipeline. Initialize
 * reads the parameters and builds one wrapper from the configured weights. Each incoming float or
 * ushort image, or stack of them, is turned into a float image stack. That stack is locked and
 * passed to the wrapper's CalcPolynomial, then forwarded. Any other object is forwarded unchanged.
 */
using System.Linq;
using System.Xml.Linq;
using Evvovik.DataProcessing.Base.ComponentTypes;
using Evvovik.DataProcessing.Base.DataTypes;
using Evvovik.DataProcessing.Base.Interfaces;
using Evvovik.DataProcessing.Tools.CommonUtils;
using Evvovik.DataProcessing.Tools.DPMetaDataStorage;


namespace Evvovik.DataProcessing.Plugins.ECC_CuppingCorrection
{
    /// <summary>
    /// The attribute declares that stacks are accepted and that input is not overwritten, so every
    /// branch below builds a new or writeable stack.
    /// </summary>
    [DPComponent(ComponentType = typeof(ECC_CuppingCorrection), ReqVersion = 1, OverwritesInput = false, AcceptImageStack = true)]
    public class ECC_CuppingCorrection : BasicDPComponentTQ, ICorrector
    {
        private ECC_CuppingCorrectionParameter _parameter;
        /// <summary>
        /// Built once in Initialize and shared by every ProcessDataObjectAction call; released in
        /// DisposeMembers.
        /// </summary>
        private ECC_CuppingCorrectionWrapper _wrapper;

        public override void Initialize(string name, XElement xmlConfig, DPMetaDataStorage globalMetaData)
        {
            base.Initialize(name, xmlConfig, globalMetaData);
            _parameter = base.DeserializeParams<ECC_CuppingCorrectionParameter>(xmlConfig, true);
            // The wrapper has to exist before OnInitialized signals readiness, because processing
            // calls it without a null check.
            _wrapper = new ECC_CuppingCorrectionWrapper(_parameter.CuppingCorrectionWeights.ToArray());
            this.OnInitialized();
        }

        protected override BasicDPComponent.FilterDataObjectResultType FilterDataObject(object dataObject)
        {
            // A float or ushort image or stack is processed; every other object, including other
            // pixel types, passes through untouched.
            if (MiscStaticTools.IsImageOrStack<float, IProjectionImage<float>>(dataObject) ||
                MiscStaticTools.IsImageOrStack<ushort, IProjectionImage<ushort>>(dataObject))
            {
                return BasicDPComponent.FilterDataObjectResultType.PROCESSOBJECT;
            }
            return BasicDPComponent.FilterDataObjectResultType.FORWARD;
        }

        protected override void ProcessDataObjectAction(object dataObject)
        {

            IImageStack<float, IProjectionImage<float>> stack;
            // A single ushort image is converted to float and wrapped as a one-image stack; the
            // source is released only after conversion.
            if (dataObject is IProjectionImage<ushort> img)
            {
                var convert = (IProjectionImage<float>)ImageGenericConverter.ConvertImage<ushort, float>(img);
                stack = new BasicImageStack<float, ProjectionImage<float>, IProjectionImage<float>>(new IProjectionImage<float>[]{convert}, true);
                img.Release();
            }

            else if (dataObject is IProjectionImage<float> image)
            {
                stack = new BasicImageStack<float, ProjectionImage<float>, IProjectionImage<float>>(new IProjectionImage<float>[]{(IProjectionImage<float>)image.GetWriteableInstance()}, false);
            }
            else if (dataObject is IImageStack<ushort, IProjectionImage<ushort>> stackInput)
            {

                // A ushort stack is converted to float as a whole, then the input stack is
                // released.
                stack = BasicImageStack<float, ProjectionImage<float>, IProjectionImage<float>>.CreateFromOtherType(stackInput);
                stackInput.Release();
            }
            else if (dataObject is IImageStack<float, IProjectionImage<float>> floatStack)
            {
                stack = (IImageStack<float, IProjectionImage<float>>)floatStack.GetWriteableInstance();
            }
            else
            {
                stack = null;
            }

            if (stack != null)
            {

                // The lock is held only while CalcPolynomial runs; `using` ends it before the
                // stack is forwarded.
                using (var access = stack.Lock())
                {
                    _wrapper.CalcPolynomial(access);
                }
                this.ForwardDataObject(stack);
            }
            else
            {
                // This fallback is reached only if an object passed the filter but matches none of
                // the four branches above.
                this.Logger.Warn("Unexpected dataObject type encountered. Forwarding original object");
                this.ForwardDataObject(dataObject);
            }
        }

        protected override void Dispose(bool disposing)
        {
            // The wrapper is released only on an explicit Dispose, not from a finalizer.
            if (disposing)
            {
                DisposeMembers();
            }
            base.Dispose(disposing);
        }

        private void DisposeMembers()
        {
            MiscStaticTools.SafeDispose(ref _wrapper);
        }
    }
}
