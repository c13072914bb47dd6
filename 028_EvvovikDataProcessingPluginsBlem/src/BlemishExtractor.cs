using System;
using System.Diagnostics;
using System.Linq;
using Microsoft.CSharp.RuntimeBinder;
using Evvovik.DataProcessing.Base.ComponentTypes;
using Evvovik.DataProcessing.Base.DataTypes;
using Evvovik.DataProcessing.Base.Definitions;
using Evvovik.DataProcessing.Base.Exceptions;
using Evvovik.DataProcessing.Base.Interfaces;
using Evvovik.DataProcessing.Tools.CommonUtils;
using Evvovik.DataProcessing.Tools.DPMetaDataStorage;
using Evvovik.DataProcessing.Tools.RCUCommon;
using System.Xml.Linq;
using Evvovik.Acquisition.Common.Defines;


namespace Evvovik.DataProcessing.Plugins.BlemishExtractor
{
    /// <summary>
    /// 
    /// This plugin will create a 'BlemishMap' from sample (dark) projections
    /// 
    /// Sends out a BlemishMap object to the next plugin if the stop event is coming (see FinishProcessing).
    /// </summary>
    [DPComponent(ComponentType = typeof(BlemishExtractor), ReqVersion = 1, OverwritesInput = false, AcceptImageStack = true)]
    public class BlemishExtractor: BasicDPComponentTQ, IExtractor
    {
        private int _currentExposure;
        private int _currentPart;
        private int _height;
        private int _width;

        private BlemishExtractorParameter _parameter;
        private BlemishExtractorWrapper _wrapper;

        /// <summary>
        /// 
        /// 'Main' function is used for initialization tasks
        /// 
        /// </summary>
        /// <param name="name">file name of Parameter XML definition for this plugin</param>
        /// <param name="xmlConfig">XML node with actual parameters</param>
        /// <param name="globalMetaData">global meta data container</param>
        public override void Initialize(string name, XElement xmlConfig, DPMetaDataStorage globalMetaData)
        {
            //component allows only one call to inputfunction up to 1000 records in queue
            base.Initialize(name, xmlConfig, globalMetaData, 1, 1000);
            _parameter = DeserializeParams<BlemishExtractorParameter>(xmlConfig);
            _currentPart = -1;
            _currentExposure = -1;

            OnInitialized();
        }


        /// <summary>
        /// 
        /// Dispose of used resources ... optional depending on available resources
        /// 
        /// </summary>
        /// <param name="disposing">true if called explicitly, false if destructor was called implicitly</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                DisposeMembers();
            }

            base.Dispose(disposing);
        }

        protected override FilterDataObjectResultType FilterDataObject(object dataObject)
        {
            if ((MiscStaticTools.IsImageOrStack<ushort, IProjectionImage<ushort>>(dataObject)) ||
                (MiscStaticTools.IsImageOrStack<float, IProjectionImage<float>>(dataObject)))
            {
                return FilterDataObjectResultType.PROCESSOBJECT;
            }

            return FilterDataObjectResultType.OMIT_OBJECT;
        }

        protected override void FinishAction()
        {
            Logger.Debug("FinishProcessing started");

            BlemishMapItem[] blemishValues = null;

            try
            {
                _wrapper.GetBlemishMap(ref blemishValues);
            }
            catch (InvalidOperationException ex)
            {
                OnError(ex, LogLevel.FATAL, GetTranslator().GENERAL_NO_XRAY_FRAMES);
                return;
            }
            catch (Exception ex)
            {
                OnError(ex, LogLevel.FATAL, GetTranslator().GENERAL_INTERNALERROR);
                return;
            }

            var paddingX = GetMetaData<int>("FramePaddingX", defValue: 0);
            var paddingY = GetMetaData<int>("FramePaddingY", defValue: 0);

            BlemishMap blemishMap = null;

            try
            {
                blemishMap = new BlemishMap(_width, _height, paddingY, paddingX, blemishValues);
            }
            catch (Exception e)
            {
                OnError(e, LogLevel.FATAL, GetTranslator().GENERAL_INTERNALERROR);
                return;
            }


            var numberOfBlemishes = blemishMap.CountBlemishes(out int columns, out int rows, out int single, out int blinker);
            

            Logger.Info(string.Format("Detected {0} blemishes - {1} Columns, {2} Rows, {3} Single, {4} Blinker", numberOfBlemishes, columns, rows, single, blinker));

            SetMetaData("BlemishMapStatistics", _parameter.LogStatistics);
            if (_parameter.LogStatistics)
            {
                var darkMean = double.MinValue;
                var darkDev = double.MinValue;
                var xRayMean = double.MinValue;
                var xRayDev = double.MinValue;

                _wrapper.GetStatistics(ref darkMean, ref darkDev, ref xRayMean, ref xRayDev);

                Logger.Info(string.Format("Statistics: DarkMean {0}; DarkDev {1}; XRayMean {2}; XRayDev {3}", darkMean, darkDev, xRayMean, xRayDev));

                SetMetaData("DarkMean", darkMean);
                SetMetaData("DarkDev", darkDev);
                SetMetaData("XRayMean", xRayMean);
                SetMetaData("XRayDev", xRayDev);
            }

            SetMetaData("BlemishMap", blemishMap);

            if (blemishMap.CountBlemishes() > _parameter.MaxBlemishCount)
            {
                var message = $"Found {blemishMap.CountBlemishes()} Blemishes, allowed are only {_parameter.MaxBlemishCount}";
                OnError(new DataProcessingException(message), LogLevel.FATAL, GetTranslator().BLEMISHDETECT_MAXNUMBEREXCEEDED);
                return;
            }

            ForwardDataObject(blemishMap);

            DisposeMembers();
        }

        protected override bool InitAction(object dataObject)
        {
            var recordingBegin = this.GetRecordingBeginV2();
            if (recordingBegin?.Device.SensorType == P2K_SENSOR_TYPE.P2K_SENSOR_EO_FF_SIRONAPCS && _parameter.BlockSize == 48)
            {
                _parameter.BlockSize = 1344;
            }

            _wrapper = new BlemishExtractorWrapper();
            _wrapper.Initialize(_parameter);

            return true;
        }

        protected override void ProcessDataObjectAction(object dataObject)
        {
            if (dataObject is IImageInfo)
            {
                ProcessImage(dataObject as IImageInfo);
            }
            else
            {
                //pass it to the internal function which can handle the different image types itself
                ProcessImageStack((dynamic)dataObject);
            }
            
            (dataObject as IDPDataObject).Release();
        }

        private void ProcessImageStack<T, TSliceType>(IImageStack<T, TSliceType> imageStack)
        {
            foreach (var projectionImage in imageStack.GetSlices())
            {
                ProcessImage(projectionImage as IImageInfo);
            }
        }

        private void ProcessImage(IImageInfo image)
        {
            var floatImage = image as IImage<float>;
            if (floatImage == null)
            {
                floatImage = ImageGenericConverter.ConvertImage<ushort, float>(image as IImage<ushort>);
            }

            _width = floatImage.Width;
            _height = floatImage.Height;


            var projectionImage = (IProjectionInfo)floatImage;
            if ((_currentPart == -1) && (_currentExposure == -1))
            {
                _currentPart = projectionImage.PartialImageNumber;
                _currentExposure = projectionImage.PartialExposureNumber;
            }

            if ((_currentPart != projectionImage.PartialImageNumber) ||
                (_currentExposure != projectionImage.PartialExposureNumber))
            {
                return;
            }

            try
            {
                _wrapper.ProcessDataObject(floatImage, projectionImage.FrameTypeSi == FRAME_TYPE.FRAME_TYPE_FLUORO);
            }
            catch (Exception e)
            {
                //while migrating from logging to status update, this temporarily doesn't lead to an error message in the UI
                Logger.Warn($"Error {e.Message} while processing image with index: {projectionImage.Index}");

#if DEBUG
                throw;
#endif
            }
        }

        private void DisposeMembers()
        {
            MiscStaticTools.SafeDispose(ref _wrapper);
        }
    }
}
