/*
 * Converts float or ushort images into new ushort images by passing every sample through a lookup
 * table that LUTBase builds from the XML parameters. Initialize builds the table and reads the
 * border (mask) value, FilterDataObject accepts only the two supported image types, and
 * ProcessDataObjectAction makes an output image, chooses the overload for the sample type and
 * forwards the result. For the normalize modes, each image's own min and max, optionally widened
 * by stored metadata, are written into the shared _lutBase.Parameter before the lookup runs. These
 * settings stay on the parameter object, so a value not reassigned for one image carries over from
 * the previous image.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Evvovik.DataProcessing.Base.ComponentTypes;
using Evvovik.DataProcessing.Base.DataTypes;
using Evvovik.DataProcessing.Base.Interfaces;
using Evvovik.DataProcessing.Tools.DPMetaDataStorage;
using Evvovik.DataProcessing.Tools.CommonUtils;

namespace Evvovik.DataProcessing.Plugins.LUTFilter
{
    /// <summary>
    /// Declared to need component version 1 and not to overwrite its input, so each converted image
    /// goes out as a new object.
    /// </summary>
    [DPComponent(ComponentType = typeof(LUTCorrector),
        ReqVersion = 1,
        OverwritesInput = false)]
    public class LUTCorrector : BasicDPComponentTQ, ICorrector
    {
        /// <summary>
        /// Sample value treated as masked: it is left out of the minimum search and passed to every
        /// lookup.
        /// </summary>
        private float _borderValue;
        /// <summary>
        /// Owns the table and the parameter object that the per-image code changes before each
        /// lookup.
        /// </summary>
        private LUTBase _lutBase;

        public override void Initialize(string name, XElement xmlConfig,
            DPMetaDataStorage globalMetaDataDelegate)
        {
            base.Initialize(name, xmlConfig, globalMetaDataDelegate);

            // The parameters come from the same XML element that the base class was initialized
            // with.
            var parameter = DeserializeParams<LUTFilterParameter>(xmlConfig);

            _lutBase = new LUTBase();
            _lutBase.InitializeLut(parameter);

            // Read once here, so a later change to FLOAT_MASK_VALUE does not reach an already
            // initialized component.
            _borderValue = (float) GetMetaData("FLOAT_MASK_VALUE", -1, -1.0);

            // Runs only after the table and border value exist, so no image is handled with a
            // half-built state.
            OnInitialized();
        }

        protected override void FinishAction()
        {
            // Frees the table's resources when processing ends; no lookup may follow this call.
            _lutBase.Release();
        }

        protected override FilterDataObjectResultType FilterDataObject(object dataObject)
        {
            // Any object other than a float or ushort image is refused with a warning instead of
            // an exception.
            if (!(dataObject is IImage<float>) && !(dataObject is IImage<ushort>))
            {
                Logger.Warn("data object is not of the type IImage, ignoring object");
                return FilterDataObjectResultType.UNEXPECTED_WARN;
            }
            return FilterDataObjectResultType.PROCESSOBJECT;
        }

        protected override void ProcessDataObjectAction(object dataObject)
        {
            var imageIn = (IImageInfo) dataObject;
            IImage<ushort> imageOut;

            // OPG ushort images are forwarded unchanged, with no conversion and no lookup.
            if (imageIn is IOPGImage<ushort>)
            {
                var opgImage = imageIn as IOPGImage<ushort>;
                Logger.Debug(string.Format("ProcessImage IOPGImage<ushort>: GAP in={0} ushort IOPGImage's are skipped at the moment",
                    opgImage.IsGapImage));
                ForwardDataObject(opgImage);
                return;
            }
            if (imageIn is IImage<float>)
            {
                // The shallow conversion copies the image description into a ushort image, and
                // Allocate then gives it its own sample buffer for the lookup to fill.
                imageOut =  ImageGenericConverter.ConvertImageShallow<float, ushort>((IImage<float>)imageIn); 
                imageOut.Allocate();
            }
            else
            {
                imageOut = ImageGenericConverter.ConvertImageShallow<ushort, ushort>((IImage<ushort>)imageIn); 
                imageOut.Allocate();
            }

            // The output bit depth comes from the configuration, not from the input image.
            imageOut.BitDepth = _lutBase.Parameter.BitDepth;

            if (imageIn is IOPGImage<float>)
            {
                var topgImageIn = imageIn as IOPGImage<float>;
                var topgImageOut = (IOPGImage<ushort>)imageOut;
                Logger.Debug(string.Format("ProcessImage IOPGImage: GAP in={0} out={1}",
                     topgImageIn.IsGapImage, topgImageOut.IsGapImage));
            }

            Logger.Debug("ProcessIImage: in={0} GUID in={1} out={2}",
                imageIn, imageIn.GUID, imageOut.GUID);

            if (imageIn is IImage<float>)
            {
                ProcessIImage(imageIn as IImage<float>, imageOut);
            }
            else if (imageIn is IImage<ushort>)
            {
                ProcessIImage(imageIn as IImage<ushort>, imageOut);
            }
            else
            {
                // Only reached by a type the filter step would have refused; nothing is forwarded
                // then.
                return;
            }
            ForwardDataObject(imageOut);
        }

        /// <summary>
        /// SetMetaData returns an index for the stored value, and that index is attached to the
        /// object under the same key.
        /// </summary>
        private void AddMetaData(IDPDataObject dataObject, string key, object value, bool persistent = false)
        {
            var index = SetMetaData(key, value, persistent);
            dataObject.SetMetaDataIndex(key, index);
        }

        /// <summary>
        /// Both stored bounds must be present and not NaN, otherwise the image's own min and max
        /// are left as they are and a warning is logged.
        /// </summary>
        private void ApplyLimitedNormalize<T>(ref T imageInMinValue, ref T imageInMaxValue) where T : IComparable
        {
            bool success1, success2;
            var lutNormalizeMinimum = GetMetaDataFromBlob<double>("LUTNormalizeMinimum", out success1);
            var lutNormalizeMaximum = GetMetaDataFromBlob<double>("LUTNormalizeMaximum", out success2);
            if (success1 && success2 && !double.IsNaN(lutNormalizeMinimum) && !double.IsNaN(lutNormalizeMaximum))
            {
                Logger.Info(string.Format("ProcessIImage: Found stored LUT data Min={0} Max={1}",
                    lutNormalizeMinimum, lutNormalizeMaximum));

                // convert it to the sample type of the image
                var lutMin = (T)Convert.ChangeType(lutNormalizeMinimum, typeof(T));
                // Convert.ChangeType rounds a double when the target is integral and throws
                // OverflowException if the value is out of range, for example a negative stored
                // minimum on a ushort image.
                var lutMax = (T)Convert.ChangeType(lutNormalizeMaximum, typeof(T));

                if (imageInMinValue.CompareTo(lutMin) > 0)
                {
                    imageInMinValue = lutMin;
                }
                if (imageInMaxValue.CompareTo(lutMax) < 0)
                {
                    imageInMaxValue = lutMax;
                }
            }
            else
            {
                Logger.Warn("ProcessIImage: Missing stored LUT data in image meta data");
            }
            Logger.Info(string.Format("ProcessIImage: Merged NormalizeMinimum={0}, NormalizeMaximum={1}",
                imageInMinValue, imageInMaxValue));
        }

        /// <summary>
        /// Looks for the key directly first; for example "LUTNormalizeMinimum" falls back to a byte
        /// array named "LUTNormalizeMinimumBlob" that is deserialized from XML. A direct value of
        /// the wrong type counts as not found and does not fall back to the blob.
        /// </summary>
        private T GetMetaDataFromBlob<T>(string key, out bool found)
        {
            var metada = GetMetaData(key);
            if (metada != null)
            {
                if (!(metada is T))
                {
                    found = false;
                    return default(T);
                }
                found = true;
                return (T) metada;
            }

            var blobName = key + "Blob";
            var serializedMetadata = GetMetaData<byte[]>(blobName);
            if (serializedMetadata == null)
            {
                found = false;
                return default(T);
            }

            found = true;
            return XmlHelper<T>.DeserializeFromBlob(serializedMetadata);
        }

        private void ProcessIImage(IImage<ushort> imageIn, IImage<ushort> imageOut)
        {
            // The maximum includes border samples, unlike the minimum below.
            var imageInMaxValue = imageIn.Data.Max();
            switch (_lutBase.Parameter.LUTMode)
            {
                case LUTFilterParameter.LUTModeEnum.LimitedNormalize:
                case LUTFilterParameter.LUTModeEnum.NormalizeOnly:
                case LUTFilterParameter.LUTModeEnum.NormalizeMaxValue:
                    {
                        // Starting the minimum at the maximum means an image whose samples all
                        // equal the border value ends up with min equal to max.
                        var imageInMinValue = imageInMaxValue;
                        foreach (var sample in imageIn.Data)
                        {
                            if (sample != _borderValue)
                            {
                                imageInMinValue = Math.Min(sample, imageInMinValue);
                            }
                        }

                        // For an all-zero image NormalizeMaximum is not reassigned, so it keeps
                        // the value from the previous image or from the configuration.
                        if (imageInMaxValue == 0)
                        {
                            Logger.Warn(string.Format(
                                "ProcessIImage: bad input image: constant 0. imageInMaxValue = {0}",
                                imageInMaxValue));
                        }
                        else
                        {
                            _lutBase.Parameter.NormalizeMaximum = imageInMaxValue;
                        }

                        if (_lutBase.Parameter.LUTMode == LUTFilterParameter.LUTModeEnum.LimitedNormalize)
                        {
                            // This only ever widens the range: the minimum can only go down and
                            // the maximum only up. Image 100..900 with stored 50..1000 becomes
                            // 50..1000; with stored 200..800 it stays 100..900. The merged
                            // maximum then replaces NormalizeMaximum.
                            ApplyLimitedNormalize(ref imageInMinValue, ref imageInMaxValue);
                            if (imageInMaxValue != 0)
                            {
                                _lutBase.Parameter.NormalizeMaximum = imageInMaxValue;
                            }
                        }

                        if (_lutBase.Parameter.LUTMode == LUTFilterParameter.LUTModeEnum.NormalizeMaxValue)
                        {
                            // force the NormalizeMiniumum to be <= 0
                            _lutBase.Parameter.NormalizeMinimum = Math.Min(ushort.MinValue, imageInMinValue);
                        }
                        else
                        {
                            _lutBase.Parameter.NormalizeMinimum = imageInMinValue;
                        }

                        // Runs after both bounds are final, so the stored values are the ones the
                        // lookup will use.
                        StoreMinMaxToMetaData(imageOut);

                        break;
                    }
                case LUTFilterParameter.LUTModeEnum.UshortConversionAndScalingOnlyIfRequired:
                {
                    // With ushort input the maximum is at most 65535, so the factor is at least 1
                    // and always ends up as 1; a zero maximum gives positive infinity, which also
                    // ends up as 1.
                    var normalizeFactor = (double) ushort.MaxValue / imageInMaxValue;
                    if (normalizeFactor < 1)
                    {
                        _lutBase.Parameter.NormalizeFactor = normalizeFactor;
                    }
                    else
                    {
                        _lutBase.Parameter.NormalizeFactor = 1;
                    }
                    Logger.Debug("ushortConversionAndScalingOnlyIfRequired - lutBase.Parameter.NormalizeFactor: {0}", _lutBase.Parameter.NormalizeFactor);

                    break;
                }
            }
            // The lookup comes last, after this image's settings have been written into
            // _lutBase.Parameter; modes not listed above use the parameters as configured.
            _lutBase.LutLookup(imageIn.DataView, imageOut.DataView, _borderValue);
        }


        private void ProcessIImage(IImage<float> imageIn, IImage<ushort> imageOut)
        {
            // Clamping at 0 makes an all-negative image report a maximum of 0; a NaN maximum stays
            // NaN.
            var imageInMaxValue = Math.Max(0.0f, imageIn.DataView.Max());
            string info;
            switch (_lutBase.Parameter.LUTMode)
            {
                case LUTFilterParameter.LUTModeEnum.LimitedNormalize:
                case LUTFilterParameter.LUTModeEnum.NormalizeOnly:
                case LUTFilterParameter.LUTModeEnum.NormalizeMaxValue:
                    {
                        var imageInMinValue = imageInMaxValue;
                        foreach (var sample in imageIn.DataView)
                        {
                            if (sample != _borderValue)
                            {
                                // If the maximum is NaN the minimum starts as NaN and stays NaN,
                                // because Math.Min returns NaN when either argument is NaN.
                                imageInMinValue = Math.Min(sample, imageInMinValue);
                            }
                        }

                        info = string.Format("ProcessIImage: imageInMinValue = {0}, imageInMaxValue = {1}", imageInMinValue
                            , imageInMaxValue);

                        // some consistency checks
                        var okay = !(imageInMaxValue <= 0.0f || float.IsNaN(imageInMaxValue));
                        if (okay)
                        {
                            Logger.Debug(info);
                        }
                        else
                        {
                            Logger.Warn(info);
                        }

                        if (_lutBase.Parameter.LUTMode == LUTFilterParameter.LUTModeEnum.LimitedNormalize)
                        {
                            ApplyLimitedNormalize(ref imageInMinValue, ref imageInMaxValue);
                        }

                        // A failed check keeps the previous NormalizeMaximum even if the stored
                        // bounds gave a usable one.
                        if (okay)
                        {
                            _lutBase.Parameter.NormalizeMaximum = imageInMaxValue;
                        }

                        if (_lutBase.Parameter.LUTMode == LUTFilterParameter.LUTModeEnum.NormalizeMaxValue)
                        {
                            // force the NormalizeMiniumum to be <= 0
                            _lutBase.Parameter.NormalizeMinimum = Math.Min(0.0f, float.IsNaN(imageInMinValue) ? 0.0f : imageInMinValue);
                        }
                        else
                        {
                            // A NaN minimum, which comes from a NaN maximum, is replaced by 0.
                            _lutBase.Parameter.NormalizeMinimum = float.IsNaN(imageInMinValue) ? 0.0f : imageInMinValue;
                        }
                        StoreMinMaxToMetaData(imageOut);

                        break;
                    }
                case LUTFilterParameter.LUTModeEnum.UshortConversionAndScalingOnlyIfRequired:
                {
                    // Example: a maximum of 131070 gives 65535 / 131070 = 0.5, so values are
                    // scaled down by half; a maximum of 1000 gives 65.535, which is capped to 1,
                    // so small images are never scaled up.
                    var normalizeFactor = (double) ushort.MaxValue / imageInMaxValue;
                    if (normalizeFactor < 1)
                    {
                        _lutBase.Parameter.NormalizeFactor = normalizeFactor;
                    }
                    else
                    {
                        _lutBase.Parameter.NormalizeFactor = 1;
                    }
                    Logger.Debug("ushortConversionAndScalingOnlyIfRequired - lutBase.Parameter.NormalizeFactor: {0}", _lutBase.Parameter.NormalizeFactor);
                        break;
                }
            }

            // Float samples go through the same table, so they are read against the bounds that
            // were just set.
            _lutBase.LutLookup(imageIn.DataView, imageOut.DataView, _borderValue);
        }

        private void StoreMinMaxToMetaData(IDPDataObject imageOut)
        {
            // Set the meta datta for Minimum and Maximum for the new image
            if (!_lutBase.Parameter.StoreMinMax)
            {
                // With StoreMinMax off, no version or bounds are attached to the output.
                return;
            }

            // Stores the version of the assembly this component is loaded from.
            var lutVersion = Assembly.GetExecutingAssembly().GetName().Version.ToString();
            AddMetaData(imageOut, "LUTVersion", lutVersion, true);
            // These persistent entries use the same key names that ApplyLimitedNormalize reads, so
            // later processing can take these bounds from them.
            AddMetaData(imageOut, "LUTNormalizeMinimum", _lutBase.Parameter.NormalizeMinimum, true);
            AddMetaData(imageOut, "LUTNormalizeMaximum", _lutBase.Parameter.NormalizeMaximum, true);
        }
    }
}
