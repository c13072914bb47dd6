/*
 * Applies a residual offset correction to float projection frames and emits ushort frames. As in
 * the dark correction, incoming images and stacks are grouped by an ImageSectioning and handled
 * per segment in ProcessSegment. InitAction loads the sensor's factory calibration from metadata
 * and initializes a ResidualOffsetCorrectionWrapper. When the data is missing or initialization
 * fails, the component runs in fallback mode, where each frame's Offset is added to its pixels
 * before a plain conversion to ushort. A segment whose wrapper correction throws also goes through
 * the fallback conversion, without switching the whole component to fallback mode.
 */
using System;
using System.Collections.Generic;
using Evvovik.DataProcessing.Base.ComponentTypes;
using Evvovik.DataProcessing.Base.DataTypes;
using Evvovik.DataProcessing.Base.Definitions;
using Evvovik.DataProcessing.Base.Interfaces;
using Evvovik.DataProcessing.Plugins.SPCSFrameCorrections.Wrappers;
using Evvovik.DataProcessing.Tools.CommonUtils;
using Evvovik.DataProcessing.Tools.DPMetaDataStorage;

namespace Evvovik.DataProcessing.Plugins.SPCSFrameCorrections
{
    [DPComponent(ComponentType = typeof(ResidualOffsetCorrector), ReqVersion = 1, OverwritesInput = true, AcceptImageStack = true)]
    public class ResidualOffsetCorrector : BasicDPComponentTQ, ICorrector
    {
        #region Fields

        private ResidualOffsetCorrectorParameter _parameter;
        private ResidualOffsetCorrectionWrapper _wrapper;
        private ImageSectioning<float> _imageSectioning;
        /// <summary>
        /// Decided once in InitAction; while it is true the wrapper is never used.
        /// </summary>
        private bool _fallbackMode;

        #endregion

        #region Public Methods

        /// <inheritdoc />
        public override void Initialize(string name, System.Xml.Linq.XElement xmlConfig, DPMetaDataStorage globalMetaData)
        {
            base.Initialize(name, xmlConfig, globalMetaData);

            _parameter = DeserializeParams<ResidualOffsetCorrectorParameter>(xmlConfig);

            _imageSectioning = new ImageSectioning<float>(_parameter.ImageStackSize);
            _imageSectioning.NextSegment += ProcessSegment;

            OnInitialized();
        }
        #endregion

        #region Protected Methods

        private void ProcessSegment(object sender, ImageSectioning<float>.NextSegmentEventArgs eventArgs)
        {
            if (eventArgs.PartialImageChanged)
            {
                SwitchPartialImage();
            }

            ProcessImages(eventArgs.Images);
        }

        /// <inheritdoc />
        protected override FilterDataObjectResultType FilterDataObject(object dataObject)
        {
            if (MiscStaticTools.IsImageOrStack<float, IProjectionImage<float>>(dataObject))
            {
                return FilterDataObjectResultType.PROCESSOBJECT;
            }
            return FilterDataObjectResultType.FORWARD;
        }

        /// <inheritdoc />
        protected override bool InitAction(object dataObject)
        {
            _fallbackMode = false;

            // Only a missing blob forces fallback mode; a missing serial is replaced by a
            // placeholder.
            var (serial, blob) = ReadFactoryCalibData();

            if (blob != null)
            {
                using (var blobReader = new BlobAccessor(blob))
                {
                    _wrapper = new ResidualOffsetCorrectionWrapper(_parameter.FramesBeforeCount);

                    // Because of short-circuiting, base.InitAction runs only after the wrapper has
                    // initialized successfully; either failure leads to fallback mode.
                    if (!(_wrapper.Initialize(serial ?? "<unknown>", blobReader) && base.InitAction(dataObject)))
                    {
                        _fallbackMode = true;
                        Logger.Warn("Initialization failed. Switching to Fallback Mode");
                    }
                }
            }
            else
            {
                Logger.Warn("No Factory Calib Data found. Switching to Fallback Mode");
                _fallbackMode = true;
            }

            // Returns true even in fallback mode, so fallback is never reported to the caller as
            // an initialization failure.
            return true;
        }

        /// <summary>
        /// Read Factory Calibration Data from MetaData.
        /// </summary>
        /// <returns>tuple containing Vendor Serial Number and BinaryCalibrationFile</returns>
        private Tuple<string, byte[]> ReadFactoryCalibData()
        {
            var metaKey = DeviceCalibrationFile.GetMetadataKey(Acquisition.Common.Defines.CALIB_MAIN_TYPE.DEV_INFO_CALIB,
                Acquisition.Common.Defines.CALIB_SUB_TYPE.SENSOR_CHARACTERISTIC_DATA);

            var calibFile = GetMetaData<DeviceCalibrationFile>(metaKey);

            // The null-conditional chain yields null for either element when the calibration file
            // or any part of its device info is absent.
            return new Tuple<string, byte[]>(calibFile?.Info?.DevInfo?.Sensor?.VendorSerialNumber, calibFile?.CalibData);
        }

        private void SwitchPartialImage()
        {
            if (!_fallbackMode)
            {
                // Skipped in fallback mode, where the wrapper may never have been created;
                // otherwise the wrapper's offset buffer from the previous partial image is
                // cleared.
                _wrapper.ClearOffsetBuffer();
            }
        }

        /// <inheritdoc />
        protected override void ProcessDataObjectAction(object dataObject)
        {
            try
            {
                if (dataObject is IImageStack<float, IProjectionImage<float>> stack)
                {
                    _imageSectioning.Add(stack);
                    // The component releases its own reference on the input after handing it to
                    // the sectioning.
                    stack.Release("ProcessDataObjectAction");
                }
                else if (dataObject is IProjectionImage<float> image)
                {
                    _imageSectioning.Add(image);
                    image.Release("ProcessDataObjectAction");
                }
            }
            catch (Exception ex)
            {
                OnError(ex, LogLevel.ERROR, GetTranslator().FFPAN_FAILED);
            }
        }

        private static IImage<ushort> ConvertImage(IImage<float> image)
        {
            // Mutates the input in place, matching OverwritesInput = true on the component; e.g.
            // Offset 100 turns a pixel of 23.5 into 123.5 before conversion.
            for (var i = 0; i < image.Data.Length; i++)
            {
                image.Data[i] += image.Offset;
            }

            return ImageGenericConverter.ConvertImage<float, ushort>(image);
        }

        private void ConvertAndForwardFallbackMode(IEnumerable<IProjectionImage<float>> images)
        {
            var result = new List<IProjectionImage<ushort>>();

            foreach (var image in images)
            {
                var temp = ConvertImage(image) as IProjectionImage<ushort>;
                result.Add(temp);
            }

            var finalResult = new BasicImageStack<ushort, ProjectionImage<ushort>, IProjectionImage<ushort>>(result, true);

            foreach (var processedImage in result)
            {
                processedImage.Release(nameof(ConvertAndForwardFallbackMode));
            }

            ForwardDataObject(finalResult);
        }

        private void ProcessImages(IReadOnlyCollection<IProjectionImage<float>> images)
        {
            if (!_fallbackMode)
            {
                var imageStack = new BasicImageStack<float, ProjectionImage<float>, IProjectionImage<float>>(images, true);
                // Any exception from the wrapper path lands in the catch below and only this
                // segment falls back; _fallbackMode is left unchanged.
                try
                {
                    ProcessAndForwardStack(imageStack);
                }
                catch (Exception ex)
                {
                    Logger.Warn($"Stack Processing failed. Processing Stack in Fallback mode. Reason: {ex}");
                    ConvertAndForwardFallbackMode(images);
                }

                // Released after either path, since the fallback conversion reads the images
                // directly rather than through this stack.
                imageStack.Release("ProcessImages");
            }
            else
            {
                ConvertAndForwardFallbackMode(images);
            }
        }

        private void ProcessAndForwardStack(BasicImageStack<float, ProjectionImage<float>, IProjectionImage<float>> imageStack)
        {
            var imageList = new List<ProjectionImage<ushort>>();

            for (var i = 0; i < imageStack.SliceCount; i++)
            {
                // The output ushort frames get their own buffers through Allocate, for the wrapper
                // to write into.
                var temp = ImageGenericConverter.ConvertImageShallow<float, ushort>(imageStack.GetSlice(i));
                temp.Allocate();

                imageList.Add(temp as ProjectionImage<ushort>);
            }

            var outStack = new BasicImageStack<ushort, PanProjectionImage<ushort>, IProjectionImage<ushort>>(imageList, true);

            foreach (var processedImage in imageList)
            {
                processedImage.Release(nameof(ProcessAndForwardStack));
            }
            // The Offset of the first slice is passed for the whole stack, so all slices of a
            // segment are treated as sharing one offset.
            var valueOffset = imageStack.GetSlice(0).Offset;

            using (var input = imageStack.Lock())
            using (var output = outStack.Lock())
            {
                if (!_wrapper.CorrectStack(input, output, valueOffset))
                {
                    // Thrown before forwarding, so ProcessImages can send the same segment through
                    // fallback conversion without duplicate output.
                    throw new System.InvalidOperationException("NY Residual Offset Correction failed");
                }
            }

            ForwardDataObject(outStack);
        }

        /// <inheritdoc />
        protected override void FinishAction()
        {
            try
            {
                // Finish may still raise segments that use the wrapper, so the wrapper is disposed
                // only after it.
                _imageSectioning.Finish();
                MiscStaticTools.SafeDispose(ref _wrapper);
            }
            catch (Exception ex)
            {
                OnError(ex, LogLevel.ERROR, GetTranslator().FFPAN_FAILED);
            }

            base.FinishAction();
        }
        #endregion
    }
}
