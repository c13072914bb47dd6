/*
 * Applies a logarithmic lookup table from LogMinMaxCorrectorWrapper to float images or image
 * stacks, then attaches a per-row mask to each image. Initialize reads LogCorrectorParameter from
 * the XML and creates the wrapper. InitAction builds the table once, from metadata of the first
 * input. Each later object is copied to a writeable instance, corrected in place and forwarded.
 * FinishAction disposes the wrapper, which is shared by all processing calls between
 * initialization and finish.
 */
using System;
using System.Xml.Linq;
using Evvovik.DataProcessing.Base.ComponentTypes;
using Evvovik.DataProcessing.Base.Definitions;
using Evvovik.DataProcessing.Base.Interfaces;
using Evvovik.DataProcessing.Plugins.LogMinMaxCorrector;
using Evvovik.DataProcessing.Tools.CommonUtils;
using Evvovik.DataProcessing.Tools.DPMetaDataStorage;

namespace Evvovik.DataProcessing.Plugins.LogMinMaxRowCorrector
{
    ///<summary>
    /// Implements a component that corrects blindness that stems from logarithmisation prior to dark current correction
    ///</summary>
    [DPComponent(
        ComponentType = typeof(LogMinMaxRowCorrector)
        // Required algorithm version to be able to work
        , ReqVersion = 1,
        OverwritesInput = false,
        AcceptImageStack = true)]
    public class LogMinMaxRowCorrector : BasicDPComponentTQ, ICorrector
    {
        /// <summary>
        /// Created in Initialize, filled with the table in InitAction and disposed in FinishAction.
        /// </summary>
        private LogMinMaxCorrectorWrapper _wrapper;
        private LogCorrectorParameter _params;
        private int _xRayImages;

        public override void Initialize(string name, XElement xmlConfig, DPMetaDataStorage globalMetaData,
            int workerCount = -1, int timeOut = 1000)
        {
            base.Initialize(name, xmlConfig, globalMetaData, workerCount, timeOut);
            //Get parameters from XML
            _params = DeserializeParams<LogCorrectorParameter>(xmlConfig);

            _wrapper = new LogMinMaxCorrectorWrapper();
            OnInitialized();
        }

        protected override void FinishAction()
        {
            MiscStaticTools.SafeDispose(ref _wrapper);
        }

        protected override FilterDataObjectResultType FilterDataObject(object dataObject)
        {
            if (!MiscStaticTools.IsImageOrStack<float, IProjectionImage<float>>(dataObject))
            {
                Logger.Warn($"Not an IImage<float> or an IImageStack, dropping input");
                return FilterDataObjectResultType.UNEXPECTED_WARN;
            }

            return FilterDataObjectResultType.PROCESSOBJECT;
        }

        protected override bool InitAction(object dataObject)
        {
            // For a stack, the metadata index is read from its first slice, so only that slice's
            // I0NormValue entry is used.
            dynamic image = dataObject is IImageInfo ? dataObject : MiscStaticTools.ExtractFirstSliceFromStack((dynamic) dataObject);

            try
            {
                // With the default BitDepth of 16, the last argument is 1 << 16 = 65536.
                float flt_i0normal = GetMetaData("I0NormValue", image.GetMetaDataIndex("I0NormValue"),
                    (float) (1 << _params.BitDepth));

                // Blocks on the task's Result with a timeout argument of 500, so a failed lookup
                // surfaces here as an exception and reaches the catch below.
                _xRayImages = GetMetaDataAsync<int>("xrayimagecount", GetCancellationToken(), 500).Result;
                Logger.Info("ProcessImage: Initializing XRayImagesTask complete (XRayImages={0})", _xRayImages);

                var logTabSize = 1 << _params.BitDepth;

                Logger.Info("Using I0Normal Value {0} with LogTabSize {1}",
                    flt_i0normal, logTabSize);

                var floatmask = (float) GetMetaData("FLOAT_MASK_VALUE", -1, -1d);

                _wrapper.InitLinearLogLut(flt_i0normal, floatmask, logTabSize);
            }
            catch (Exception ex)
            {
                // Any failure while building the table is reported, and InitAction returns false
                // instead of throwing.
                OnError(ex, LogLevel.ERROR, GetTranslator().GENERAL_INITIALIZATION);
                return false;
            }

            return true;
        }

        protected override void ProcessDataObjectAction(object dataObject)
        {
            if (dataObject is IImage<float> image)
            {
                //get new writeable instance for further processing
                var imageOut = (IImage<float>) image.GetWriteableInstance();
                // The writeable copy is taken before the input is released, and only the copy is
                // corrected and forwarded.
                image.Release();

                //Apply correction
                _wrapper.ApplyLinearLogLut(imageOut);
                LogFindRow(imageOut);

                ForwardDataObject(imageOut);
            }
            else
            {
                // Anything that is not a single float image is treated as a stack, which relies on
                // FilterDataObject letting through only images or stacks.
                ProcessImageStack(dataObject as IImageStack<float, IProjectionImage<float>>);
            }
        }

        private void ProcessImageStack(IImageStack<float, IProjectionImage<float>> imageStack)
        {
            IImageStack<float, IProjectionImage<float>> imageStackOut =
                imageStack.GetWriteableInstance() as IImageStack<float, IProjectionImage<float>>;

            imageStack.Release();

            // The whole stack is corrected through one locked accessor, and the lock is disposed
            // before the slices are read for their row masks.
            using (var pixelAccessor = imageStackOut.Lock())
            {
                _wrapper.ApplyLinearLogLut(pixelAccessor);
            }

            int images = imageStackOut.SliceCount;

            //Log of single images of stack
            for (int i = 0; i < images; i++)
            {
                IImage<float> image = imageStackOut.GetSlice(i);
                LogFindRow(image);
            }

            ForwardDataObject(imageStackOut);
        }

        /// <summary>
        /// Stores a Height x 2 array in metadata that holds, for each row, the ROI's start column X
        /// and X + Width as its end. Rows outside the ROI get start = Width and end = 0, which is
        /// an empty range. For example, with Height 4 and Roi X=10, Y=1, Width=20, Height=2, rows 1
        /// and 2 get (10, 30) and rows 0 and 3 get (Width, 0).
        /// </summary>
        private void LogFindRow(IImage<float> imageInOut)
        {
            int[,] rowArray = new int[imageInOut.Height, 2];

            for (var i = 0; i < imageInOut.Height; i++)
            {
                if (i >= imageInOut.Roi.Y && i < imageInOut.Roi.Y + imageInOut.Roi.Height)
                {
                    rowArray[i, 0] = imageInOut.Roi.X;
                    rowArray[i, 1] = imageInOut.Roi.X + imageInOut.Roi.Width;
                }
                else
                {
                    rowArray[i, 0] = imageInOut.Width;
                    rowArray[i, 1] = 0;
                }
            }

            // The index returned by SetMetaData links this array to the image, so each image or
            // stack slice gets its own entry.
            var idx = SetMetaData("RowMask", rowArray);

            imageInOut.SetMetaDataIndex("RowMask", idx);
        }
    }
}
