/*
 * Corrects detector images and image stacks with a flat-field (shading) matrix that is read from
 * calibration metadata for the configured operation and binning mode. If no matrix exists for that
 * binning mode, the lookup is retried with the binning mode of a parameter built only from the
 * operation mode. Initialize only checks that a matrix can be found. InitActionAsync, run with the
 * first data object, crops the matrix to the image, gathers blemish offsets and a dose-scaling
 * factor, and builds the native wrapper. ProcessDataObjectAction then converts ushort data to
 * float and corrects each image or stack in place through that wrapper. FinishAction or Dispose
 * releases the wrapper.
 */
using System;
using System.Xml.Linq;
using System.IO;
using System.Reflection;
using System.Threading;


using Microsoft.CSharp;
using System.Linq.Expressions;

using Evvovik.Acquisition.Common.Defines;
using Evvovik.DataProcessing.Base.ComponentTypes;
using Evvovik.DataProcessing.Base.DataTypes;
using Evvovik.DataProcessing.Base.Definitions;
using Evvovik.DataProcessing.Base.Exceptions;
using Evvovik.DataProcessing.Base.Interfaces;
using Evvovik.DataProcessing.Tools.CalibrationFileHandler;
using Evvovik.DataProcessing.Tools.CommonUtils;
using Evvovik.DataProcessing.Tools.DPMetaDataStorage;
using Evvovik.DataProcessing.Tools.RCUCommon;

namespace Evvovik.DataProcessing.Plugins.ShadingCorrector
{
    /// <summary>
    /// Images and whole stacks are accepted. Corrected float data is the same object that came in,
    /// because the wrapper writes its results in place.
    /// </summary>
    [DPComponent(ComponentType = typeof(ShadingCorrector), ReqVersion = 1, OverwritesInput = true, AcceptImageStack = true)]
    public class ShadingCorrector : BasicDPComponentTQ, ICorrector
    {
        /// <summary>
        /// Name under which the normalization value returned by the wrapper is stored in metadata
        /// and attached to every processed image.
        /// </summary>
        const string I0_NORM_VALUE_STRING = "I0NormValue";
        float _i0NormValue;
        /// <summary>
        /// Stays -1 until InitActionAsync stores the value with SetMetaData. ProcessImage copies
        /// this index onto each corrected image.
        /// </summary>
        int _i0NormValueIdx = -1;
        ShadingCorrectorParameter _parameter;
        ShadingCorrectorWrapper _shadingCorrectorWrapper;

        public override void Initialize(string name, XElement xmlConfig, DPMetaDataStorage globalMetaData)
        {
            base.Initialize(name, xmlConfig, globalMetaData, -1, 1000);

            // Every matrix lookup in this component is keyed by the OpMode and BinningMode read
            // here.
            _parameter = DeserializeParams<ShadingCorrectorParameter>(xmlConfig, true);

            string metaDataKey = DeviceCalibrationFile.GetMetadataKey(_parameter.OpMode, _parameter.BinningMode);

            IImage<float> shadingImage = null;

            Logger.Info("Querying for {0}", metaDataKey);
            QueryShadingMatrix(metaDataKey, out shadingImage, out var acqParams);

            // The first lookup uses the configured binning mode. If it finds nothing, the key is
            // rebuilt with the binning mode of a parameter created from the operation mode alone.
            if (shadingImage == null)
            {
                Logger.Warn("Query for {0} unsuccessful", metaDataKey);
                ShadingCorrectorParameter shadingCorrectorParameter = new ShadingCorrectorParameter(_parameter.OpMode);

                metaDataKey = DeviceCalibrationFile.GetMetadataKey(_parameter.OpMode,
                    shadingCorrectorParameter.BinningMode);

                Logger.Info("Querying for {0}", metaDataKey);
                QueryShadingMatrix(metaDataKey, out shadingImage, out acqParams);
                if (shadingImage == null)
                {
                    // With no matrix under either key, an error is raised and the method returns
                    // before OnInitialized, so the component does not report itself initialized.
                    OnError(new FileNotFoundException(string.Format("Shading Matrix {0} not present", metaDataKey), metaDataKey),
                        LogLevel.ERROR,
                        GetTranslator().GENERAL_MISSINGPREREQ);

                    return;
                }
            }

            OnInitialized();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // FinishAction disposes the same wrapper through the same call, so both paths can
                // run.
                MiscStaticTools.SafeDispose(ref _shadingCorrectorWrapper);
            }

            base.Dispose(disposing);
        }

        protected override BasicDPComponent.FilterDataObjectResultType FilterDataObject(object dataObject)
        {
            // type acceptable?
            if (dataObject is IImage<float> || dataObject is IImage<ushort> || MiscStaticTools.IsImageStack<float>(dataObject) || MiscStaticTools.IsImageStack<ushort>(dataObject))
            {
                // Only float or ushort images, or stacks of either type, reach processing. Every
                // other object is dropped.
                return FilterDataObjectResultType.PROCESSOBJECT;
            }
            else
            {
                // drop the information and do not forward it
                return FilterDataObjectResultType.OMIT_OBJECT;
            }
        }

        protected override async System.Threading.Tasks.Task<bool> InitActionAsync(object dataObject)
        {
            RecordingBeginV2 recordingBegin =
                await this.GetRecordingBeginV2Async(GetCancellationToken());

            string metaDataKey = DeviceCalibrationFile.GetMetadataKey(_parameter.OpMode, _parameter.BinningMode);

            Logger.Info("Querying for {0}", metaDataKey);
            // Same two-key lookup as in Initialize. The result is read again here because the
            // matrix and its acquisition parameters are needed now, not just checked.
            QueryShadingMatrix(metaDataKey, out IImage<float> shadingImage, out var acqParams);

            if (shadingImage == null)
            {
                ShadingCorrectorParameter shadingCorrectorParameter = new ShadingCorrectorParameter(_parameter.OpMode);

                metaDataKey = DeviceCalibrationFile.GetMetadataKey(_parameter.OpMode,
                    shadingCorrectorParameter.BinningMode);

                Logger.Info("Querying for {0}", metaDataKey);
                QueryShadingMatrix(metaDataKey, out shadingImage, out acqParams);
            }

            try
            {
                // If both lookups failed, shadingImage is still null and this access throws. The
                // catch below turns that into a failed initialization.
                float[] shadingMatrix = shadingImage.Data;
                int shadingWidth = shadingImage.Width;
                int shadingHeight = shadingImage.Height;

                // A stack stands in for its first slice. That slice's size, padding metadata, bit
                // depth and ROI set up the correction for every slice.
                dynamic image = dataObject as IImageInfo ?? MiscStaticTools.ExtractFirstSliceFromStack((dynamic)dataObject);

                // Padding missing from the image metadata counts as 0, so the crop then starts at
                // the matrix origin.
                int framePaddingX = GetMetaData("FramePaddingX", image.GetMetaDataIndex("FramePaddingX"), 0);
                int framePaddingY = GetMetaData("FramePaddingY", image.GetMetaDataIndex("FramePaddingY"), 0);

                // CutShadingMatrix necessary?
                if (shadingImage.Width != image.Width || shadingImage.Height != image.Height)
                {
                    CutShadingMatrix(ref shadingMatrix, ref shadingWidth, ref shadingHeight, image.Width,
                        image.Height, framePaddingX, framePaddingY);
                }

                BasicImage<float> cutShadingImage = new BasicImage<float>(shadingWidth, shadingHeight, shadingMatrix);

                BlemishMap blemishMap = GetMetaData<BlemishMap>("BlemishMap");
                int blemishCount = 0;
                int[] blemishOffsets = null;
                if (blemishMap != null)
                {
                    BlemishMap.BuildBlemishOffsets(out blemishOffsets, blemishMap, image.Width, image.Height, framePaddingY, framePaddingX);
                    // blemishCount stays 0 without a map, and the wrapper then gets null instead
                    // of an empty offset array.
                    blemishCount = blemishOffsets.Length;
                }

                float scalingFactor = 1f;

                if (_parameter.DoseNormalization)
                {
                    scalingFactor = CalculateDoseNormalization(recordingBegin, acqParams);
                }

                Logger.Info($"Using scaling factor of {scalingFactor} for flat field correction");

                // The wrapper is built with the calibration file's version from acqParams, and
                // ProcessImage and ProcessImageStack use it in place for every data object.
                _shadingCorrectorWrapper = new ShadingCorrectorWrapper(_parameter.ApplySaltPepper, _parameter.SaltPepperThreshold, acqParams.Version);

                // The first argument is the largest pixel value for the image's bit depth: 14 bits
                // gives (1 << 14) - 1 = 16383.
                _i0NormValue = _shadingCorrectorWrapper.Initialize((1 << image.BitDepth) - 1,
                    cutShadingImage,
                    blemishCount == 0 ? null : blemishOffsets,
                    scalingFactor,
                    image.Roi);

                _i0NormValueIdx = SetMetaData(I0_NORM_VALUE_STRING, _i0NormValue);
            }
            catch (Exception e)
            {
                // When nothing but cancellation is left, the exception becomes null and no error
                // is reported. Initialization still fails by returning false.
                e = MiscStaticTools.GetExceptionsWithoutCancellation(e);
                if(e != null)
                    OnError(e, LogLevel.ERROR, GetTranslator().GENERAL_INITIALIZATION);
                
                return false;
            }

            return true;
        }

        protected override void ProcessDataObjectAction(object dataObject)
        {
            if (dataObject is IImageInfo)
            {
                IImageInfo processedImageInfo = ProcessImage(dataObject as IImageInfo);

                ForwardDataObject(processedImageInfo);
            }
            else
            {
                // Stacks go through dynamic dispatch, so the runtime fills in the stack's generic
                // arguments for ProcessImageStack.
                ProcessImageStack((dynamic)dataObject);
            }
        }

        /// <summary>
        /// Calculates the factor used for dose-normalization
        /// </summary>
        float CalculateDoseNormalization(RecordingBeginV2 recordingBegin,
                                         CalibrationFileHandler.ShadingAcqParameter shadingAcqParameter)
        {
            // Recording modes other than continuous and pulsed, and other resolution modes, leave
            // the factor at 1 before the filter term.
            float scalingFactor = 1f;

            float pulseWidth = GetCorrectedPulseWidth(recordingBegin.Image,
                recordingBegin.Diaphragm.FilterType);

            // MA is divided by 100 and both pulse widths by 10000. Calibration FPS and Current are
            // also divided by 100 below.
            float mA = recordingBegin.Image.MA / 100f;

            float correctedPulseWidth = CorrectPulseWidth(shadingAcqParameter.PulseWidth / 10000f,
                shadingAcqParameter.FilterType);

            // The scaling-factor is calculated in this way, because the
            // exposure per frame should be calculated dependent on the generator
            // settings of the actual measurement, so
            // exposure = MA * PulseWidth
            // Additionally a different filter-setup is adjusted for
            if (recordingBegin.Image.RecordingKind == CALIB_RECORDING_TYPE.CONTINUOUS)
            {
                // For continuous recording the calibration frame time replaces the corrected pulse
                // width. Calibration FPS 3000 gives 30 fps and 1/30 s. With a live rate of 30 fps,
                // MA 500 (5.0) and Current 500, the factor is (1/30 * 5) / (1/30 * 5) = 1.
                correctedPulseWidth = 1f / (shadingAcqParameter.FPS / 100f);

                float cadmosCurrentScalingFactor = 1f;

                scalingFactor = (pulseWidth * mA) /
                                (correctedPulseWidth * shadingAcqParameter.Current / 100f) *
                                cadmosCurrentScalingFactor;
            }
            else if (recordingBegin.Image.RecordingKind == CALIB_RECORDING_TYPE.PULSED)
            {
                switch (recordingBegin.Image.ResolutionMode)
                {
                    case P2K_EO_FCTID_TYPE.P2K_EO_FCTID_HIGH:
                        {
                            // In high-resolution pulsed mode, pulseWidth is the live frame time
                            // 1/fps. Half of 0.0033 s is taken off the calibration pulse width
                            // before it is multiplied by the calibration current.
                            float addExposure = mA * pulseWidth;

                            float additionalPulseWidthOut = 0.0033f;

                            float shadingFrameExposure = (shadingAcqParameter.Current / 100f) * (correctedPulseWidth - additionalPulseWidthOut*0.5f);
                            scalingFactor = addExposure / shadingFrameExposure;
                        }
                        break;

                    case P2K_EO_FCTID_TYPE.P2K_EO_FCTID_SUBPIX:
                    case P2K_EO_FCTID_TYPE.P2K_EO_FCTID_LOW:
                        {
                            float addExposure = mA * pulseWidth;

                            float shadingFrameExposure = correctedPulseWidth * shadingAcqParameter.Current / 100f;
                            scalingFactor = (addExposure / shadingFrameExposure);
                        }
                        break;
                }
            }

            // Copper thickness difference = configured extra Cu + live filter thickness −
            // calibration filter thickness. At 0 the transmission is exp(0) = 1, and a positive
            // difference scales the factor down.
            float additionalCu = _parameter.AdditionalCu + recordingBegin.Diaphragm.FilterType.GetFilterThickness() -
                                 shadingAcqParameter.FilterType.GetFilterThickness();
            float filterTransmission = (float)Math.Exp(-1.77f * additionalCu);
            scalingFactor *= filterTransmission;
            return scalingFactor;
        }

        void ProcessImageStack<T, TSliceType>(IImageStack<T, TSliceType> imageStack)
        {
            // Only the first slice is checked, so every slice is expected to have the same pixel
            // type.
            TSliceType tempSlice = MiscStaticTools.ExtractFirstSliceFromStack(imageStack);

            if (tempSlice is IImage<float>)
            {
                // Float ImageStack, no conversion needed - simply process
                using (IPixelAccessor<float> accessor = (IPixelAccessor<float>)imageStack.Lock())
                {
                    float[] valueOffsets = new float[imageStack.SliceCount];
                    // Each slice's Offset is saved and then zeroed before the native call, which
                    // receives the saved values. This leaves the forwarded stack with offsets of
                    // 0.
                    for (int j = 0; j < imageStack.SliceCount; j++)
                    {
                        valueOffsets[j] = (imageStack.GetSlice(j) as IImage<float>).Offset;
                        (imageStack.GetSlice(j) as IImage<float>).Offset = 0;
                    }

                    _shadingCorrectorWrapper.ProcessImageStack(accessor, valueOffsets);
                }

                // The float stack is forwarded while still inside the same call. For converted
                // stacks, this is the point where the new float stack goes on.
                ForwardDataObject(imageStack);
            }
            else if (tempSlice is IImage<ushort>)
            {
                // The float slice and stack types are built by swapping float into the generic
                // definitions of the existing slice and stack types. The slice interface is found
                // by the name "I" + the class name.
                Type imageType = tempSlice.GetType().GetGenericTypeDefinition();
                Type warpedInterface = imageType.GetInterface("I" + imageType.Name).GetGenericTypeDefinition();

                // build image and stack type needed for conversion
                Type outputImageType = imageType.MakeGenericType(typeof(float));
                Type outputInterfaceType = warpedInterface.MakeGenericType(typeof(float));

                Type outputImageStack = imageStack.GetType().GetGenericTypeDefinition();
                Type outputImageStackTypeWithAllParameters = outputImageStack.MakeGenericType(typeof(float), outputImageType, outputInterfaceType);

                // find factory method for data conversion
                var convertedStack = outputImageStackTypeWithAllParameters
                    .GetMethod("CreateFromOtherType", BindingFlags.Static | BindingFlags.Public)
                    .GetGenericMethodDefinition()
                    .MakeGenericMethod(typeof(T), typeof(TSliceType))
                    .Invoke(null, new object[] { imageStack });

                // The converted float stack goes back through this method, where it is corrected
                // and forwarded. The ushort original is then released.
                ProcessImageStack((dynamic)convertedStack);

                // release original image stack
                (imageStack as IDPDataObject).Release(nameof(ProcessImageStack));
            }
        }

        IImageInfo ProcessImage(IImageInfo image)
        {
            IImageInfo processedImage;

            // Float images are corrected as they are. Ushort images are first converted to a new
            // float image, and the original is released.
            if (image is IImage<float>)
            {
                processedImage = image;
            }
            else if (image is IImage<ushort>)
            {
                processedImage = ImageGenericConverter.ConvertImage<ushort, float>(image as IImage<ushort>);

                // release original image
                (image as IDPDataObject).Release(nameof(ProcessImage));
            }
            else
            {
                Logger.Warn("Unknown image format, passing uncorrected image on");
                // An image of any other pixel type leaves uncorrected and without the
                // normalization metadata index.
                return image;
            }

            // Relies on InitActionAsync having built _shadingCorrectorWrapper first.
            _shadingCorrectorWrapper.ProcessDataObject((processedImage as IImage<float>)); // Inplace Correction

            (processedImage as IDPDataObject).SetMetaDataIndex(I0_NORM_VALUE_STRING, _i0NormValueIdx);

            (processedImage as IImage<float>).Offset = 0;

            return processedImage;
        }

        void CutShadingMatrix(ref float[] shadingMatrix, ref int shadingWidth, ref int shadingHeight, int width, int height, int offsetX, int offsetY)
        {
            // Takes height rows of width values from the larger matrix. Row i is read from index i
            // * shadingWidth + offsetY, with i running from offsetX. A source region too small for
            // these bounds makes Array.Copy throw.
            float[] smOut = new float[width * height];

            for (int i = offsetX; i < offsetX + height; ++i)
            {
                int index = (i - offsetX) * width;
                int sm_index = i * shadingWidth + offsetY;
                System.Array.Copy(shadingMatrix, sm_index, smOut, index, width);
            }

            // The ref parameters are replaced, so the caller's matrix and size now describe the
            // cut result.
            shadingMatrix = smOut;
            shadingHeight = height;
            shadingWidth = width;
        }

        /// <summary>
        /// Reduces the matrix by whole-number factors, averaging each xMultiplicator ×
        /// yMultiplicator block into one value.
        /// </summary>
        void DownSampleShadingMatrix(ref float[] shadingMatrix, ref int shadingWidth, ref int shadingHeight, int iWidth, int iHeight)
        {
            if (iWidth == shadingWidth && iHeight == shadingHeight)
            {
                return;
            }
            else if (iWidth > shadingWidth || iHeight > shadingHeight)
            {
                throw new DataProcessingException("Size of shading matrix too small");
            }

            Logger.Info("DownSampling Shading Matrix");

            // generic
            int xMultiplicator = shadingWidth / iWidth;
            int yMultiplicator = shadingHeight / iHeight;
            int multiplicator = xMultiplicator * yMultiplicator;

            // Sizes must divide exactly. Cutting 4096 to 1024 gives a factor of 4, but 1000 is not
            // a whole fraction of 4096, so it is rejected.
            if (xMultiplicator * iWidth != shadingWidth || yMultiplicator * iHeight != shadingHeight)
            {
                throw new DataProcessingException("No fractional resampling of shading matrix allowed");
            }

            float[] downSampledShadingMatrix = new float[iWidth * iHeight];

            int smRow = 0;
            int smBase = 0;
            // summation
            for (int row = 0; row < iHeight; ++row)
            {
                smRow = row * iWidth;
                for (int i = 0; i < yMultiplicator; ++i)
                {
                    int smBase2 = smRow;
                    for (int col = 0; col < iWidth; ++col)
                    {
                        for (int index = 0; index < xMultiplicator; index++)
                        {
                            downSampledShadingMatrix[smBase2] += shadingMatrix[smBase];
                            ++smBase;
                        }
                        ++smBase2;
                    }
                }
            }

            // The second pass walks the source in the same order. A zero source value forces the
            // output to 0, and a value below BlemishThreshold sets it to multiplicator, which the
            // division below turns into 1.
            smBase = 0;
            // set unphysical values zero and filter blemishes
            for (int row = 0; row < iHeight; ++row)
            {
                smRow = row * iWidth;
                for (int i = 0; i < yMultiplicator; ++i)
                {
                    int smBase3 = smRow;
                    for (int col = 0; col < iWidth; ++col)
                    {
                        for (int index = 0; index < xMultiplicator; index++)
                        {
                            if (shadingMatrix[smBase] == 0)
                            {
                                downSampledShadingMatrix[smBase3] = 0;
                            }
                            else if (shadingMatrix[smBase] < _parameter.BlemishThreshold)
                            {
                                // Blemish
                                downSampledShadingMatrix[smBase3] = (float)multiplicator;
                            }

                            ++smBase;
                        }
                        ++smBase3;
                    }
                }
            }

            shadingMatrix = downSampledShadingMatrix;

            for (int i = 0; i < shadingMatrix.Length; i++)
            {
                // Dividing by the block size turns block sums into means. A 2×2 block of 0.8, 0.9,
                // 1.0 and 1.1 gives 3.8 / 4 = 0.95.
                shadingMatrix[i] /= multiplicator;
            }

            shadingWidth = iWidth;
            shadingHeight = iHeight;
        }

        void QueryShadingMatrix(string metaDataKey, out IImage<float> shadingImage, out CalibrationFileHandler.ShadingAcqParameter acqParams)
        {
            var shadingData = GetMetaData<DeviceCalibrationFile>(metaDataKey, -1, null);
            // These defaults reach the caller when no calibration file exists or when reading it
            // fails.
            acqParams = new CalibrationFileHandler.ShadingAcqParameter(1);
            shadingImage = null;
            IImage<float> pixelBlemish = null;
            if (shadingData != null)
            {
                BlemishMap defPixelMap = null;
                try
                {
                    // Reads the shading image, the file's own defect-pixel map and the acquisition
                    // parameters together. Exceptions other than InvalidDataException propagate to
                    // the caller.
                    Evvovik.DataProcessing.Tools.CalibrationFileHandler.CalibrationFileHandler.ReadShading(shadingData, out shadingImage,
                        out defPixelMap, out pixelBlemish, out acqParams);
                    Logger.Debug("Successfully read Shading Matrix");

                    //check if blemish map given in metadata
                    var blemishMap = GetMetaData<BlemishMap>("BlemishMap");
                    // If no blemish map is in metadata yet, one is looked up from the related
                    // calibration file. The key uses sub type BST for NUC calibrations and
                    // DEFECTIVE_PIXEL_MAP otherwise.
                    if (blemishMap == null)
                    {
                        CALIB_MAIN_TYPE mainType = shadingData.Info.CalibType.MainType;
                        CALIB_SUB_TYPE subType = mainType == CALIB_MAIN_TYPE.NUC ? CALIB_SUB_TYPE.BST : CALIB_SUB_TYPE.DEFECTIVE_PIXEL_MAP;

                        var blemishKey = DeviceCalibrationFile.GetMetadataKey(mainType, subType);
                        var bd = GetMetaData<DeviceCalibrationFile>(blemishKey);
                        if (bd != null)
                        {
                            blemishMap = BlemishMap.ReadBlemishMap(bd);
                        }
                    }
                    //we have a defect pixel map for calibfile2d and one includes all blemishes
                    if (defPixelMap != null)
                    {
                        // A width of -1 means the file gave no size. For keys containing
                        // "CALIB_2D_FP" the map is dropped; otherwise it takes the shading image's
                        // size.
                        if (defPixelMap.Width == -1)
                        {
                            //if not in the file set it to the size of the shading image
                            if (metaDataKey.Contains("CALIB_2D_FP"))
                            {
                                defPixelMap = null;
                            }
                            else
                            {
                                defPixelMap.Width = shadingImage.Width;
                                defPixelMap.Height = shadingImage.Height;
                            }
                        }

                        //precedence over the all blemishes map
                        if (blemishMap != null)
                        {
                            // The file's defect map is listed first when the two maps are merged,
                            // and the result replaces the BlemishMap metadata.
                            defPixelMap = BlemishMap.MergeMaps(new BlemishMap[] { defPixelMap, blemishMap });
                        }
                        if (defPixelMap != null)
                        {
                            SetMetaData("BlemishMap", defPixelMap);
                        }
                    }
                    else
                    {
                        // A map found only through the calibration-file lookup is stored in
                        // metadata; one already there is not stored again.
                        defPixelMap = blemishMap;
                        if (defPixelMap != null && GetMetaData<BlemishMap>("BlemishMap") == null)
                        {
                            SetMetaData("BlemishMap", defPixelMap);
                        }
                    }
                }
                catch (InvalidDataException)
                {
                    // Invalid calibration data disables correction by returning a null image,
                    // which makes the callers take their fallback or error path.
                    Logger.Warn("Shading correction turned off");

                    shadingImage = null;
                }
            }
            else
            {
                Logger.Warn("No valid shading data found");
            }
        }

        float CorrectPulseWidth(float pulseWidth, P2K_EO_FCTID_TYPE filterType)
        {
            // Subtracts a fixed time from the pulse width based on the filter type. For example,
            // CU300 turns 0.03 s into 0.0265 s. CU100 and every type not listed subtract 0.0016 s.
            switch (filterType)
            {
                case P2K_EO_FCTID_TYPE.P2K_EO_FCTID_CU300:
                    return pulseWidth - 0.0035f;

                case P2K_EO_FCTID_TYPE.P2K_EO_FCTID_ALU200:
                    return pulseWidth - 0.0042f;

                case P2K_EO_FCTID_TYPE.P2K_EO_FCTID_ALU600:
                    return pulseWidth - 0.0055f;

                case P2K_EO_FCTID_TYPE.P2K_EO_FCTID_CU100:
                default:
                    return pulseWidth - 0.0016f;
            }
        }

        float GetCorrectedPulseWidth(RecordingBeginV2.ImageType acqData, P2K_EO_FCTID_TYPE filterType)
        {
            // Waits synchronously for the FramesPerSecond metadata, with the component's
            // cancellation token.
            float fpsBase = GetMetaDataAsync<float>("FramesPerSecond", GetCancellationToken()).Result;

            // Continuous and high-resolution recordings use the frame time 1/fps. With 30 fps that
            // is about 0.0333 s. Other modes use the recorded pulse width, corrected for the live
            // filter.
            if (acqData.RecordingKind == CALIB_RECORDING_TYPE.CONTINUOUS)
            {
                return 1f / fpsBase;
            }
            else if (acqData.ResolutionMode == P2K_EO_FCTID_TYPE.P2K_EO_FCTID_HIGH)
            {
                return 1f / fpsBase;
            }
            else
            {
                return CorrectPulseWidth(acqData.Pulsewidth / 10000f, filterType);
            }
        }

        protected override void FinishAction()
        {
            // Disposing the wrapper here ends correction. Processing needs a new InitActionAsync
            // to build it again.
            MiscStaticTools.SafeDispose(ref _shadingCorrectorWrapper);
        }
    }
}
