/*
 * Runs gap correction on 16-bit OPG images. Each image is widened into a 32-bit reconstructed
 * copy. A gap image is stored as the mask, and any other image becomes the working image.
 * Correction starts only once the data the configured image type needs has arrived: type 0 needs
 * only the working image, and other types also need the mask. For type 0 the gap lines are laid
 * out from the sensor geometry; for other types they are detected in the mask. The corrected
 * values are clamped back into the incoming ushort buffer, and that same object is forwarded.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;
using Evvovik.DataProcessing.Base.ComponentTypes;
using Evvovik.DataProcessing.Base.DataTypes;
using Evvovik.DataProcessing.Base.Definitions;
using Evvovik.DataProcessing.Base.Exceptions;
using Evvovik.DataProcessing.Base.Interfaces;
using Evvovik.DataProcessing.Plugins.AjatCorrections.Interop;
using Evvovik.DataProcessing.Plugins.AjatCorrections.Interop.Parameter;
using Evvovik.DataProcessing.Plugins.AjatCorrections.Managed.Wrappers;
using Evvovik.DataProcessing.Tools.CalibrationFileHandler;
using Evvovik.DataProcessing.Tools.DPMetaDataStorage;

using FFPAjatWrapperDefinitions = Evvovik.DataProcessing.Base.Definitions.FFPAjatWrapperDefinitions;

namespace Evvovik.DataProcessing.Plugins.AjatGapCorrector
{
    /// <summary>
    /// The corrected pixels are written into the incoming image's own data array rather than a new
    /// image, which matches OverwritesInput.
    /// </summary>
    [DPComponent(ComponentType = typeof(AjatGapCorrector), ReqVersion = 1, OverwritesInput = true)]
    public class AjatGapCorrector : BasicDPComponentTQ, IPostFilter
    {
        private AjatGapCorrectorParameter _params;

        /// <summary>
        /// The last non-gap input. Its Data array receives the corrected result, and it is the
        /// object forwarded on success or failure.
        /// </summary>
        private IOPGImage<ushort> _imageOPG;
        private ReconstructedImage<uint> _image;
        /// <summary>
        /// A 32-bit copy of the latest gap image. It is read only for non-zero image types, where
        /// gap positions are detected in it.
        /// </summary>
        private ReconstructedImage<uint> _mask;

        /// <summary>
        /// In non-zero image types the mask and image values must agree within 1e-9 before gap
        /// lines are built.
        /// </summary>
        private float _opgPreCalcValue;
        private float _maskPreCalcValue;

        public override void Initialize(string name, System.Xml.Linq.XElement xmlConfig, DPMetaDataStorage globalMetaData)
        {
            base.Initialize(name, xmlConfig, globalMetaData);
            this._params = base.DeserializeParams<AjatGapCorrectorParameter>(xmlConfig, true);
            this._params.NumberOfThreads = CalcNumberOfThreads(this._params.NumberOfThreads);
            base.Logger.Info($"NumberOfThreads is set to =\"{this._params.NumberOfThreads}\"");

            // init correction vars
            this._imageOPG = null;
            this._image = null;
            this._mask = null;

            OnInitialized();
        }


        /// <summary>
        /// The value is capped by the process's current thread count. Out-of-range requests fall
        /// back to that count minus one, but never below 1. With 12 process threads, a request of 0
        /// or 20 gives 11, a request of 4 stays 4, and a count of 1 gives 1.
        /// </summary>
        private static int CalcNumberOfThreads(int wantedThreads)
        {
            var maxAvailableThreads = Process.GetCurrentProcess().Threads.Count;
            if (wantedThreads <= 0 || wantedThreads > maxAvailableThreads)
            {
                return Math.Max(maxAvailableThreads - 1, 1);
            }
            return wantedThreads;
        }

        #region BasicDPComponentTQ
        protected override FilterDataObjectResultType FilterDataObject(object dataObject)
        {
            // Only ushort OPG images reach ProcessDataObjectAction, so the cast there yields a
            // non-null image.
            return dataObject is IOPGImage<ushort>
                ? FilterDataObjectResultType.PROCESSOBJECT
                : FilterDataObjectResultType.OMIT_OBJECT;
        }


        protected override void ProcessDataObjectAction(object dataObject)
        {
            base.Logger.Debug("ProcessDataObjectAction start dataObject=\"{0}\"", dataObject);
            this.ConvertTo32BitImageAndStoreData(dataObject as IOPGImage<ushort>);

            // The method returns without forwarding anything, and the stored data waits for its
            // partner. In a non-zero type, a gap image arriving first fills only _mask; the next
            // OPG image then triggers correction.
            if (!IsNeededDataAvailable())
                return;

            try
            {
                // The using block disposes the wrapper on both the success and the exception path.
                using (var gapCorrectionWrapper = new GapCorrectionWrapper(101))
                {
                    // ImageType 0 selects the geometric lines. Any other value detects them from
                    // the mask.
                    var gapLines = this._params.NormalizationSettings.ImageType == 0
                        ? InitLinearGapLines() 
                        : InitNonLinearGapLines(gapCorrectionWrapper);

                    var processedDataObject = ProcessGaps(gapCorrectionWrapper, gapLines);
                    ForwardDataObject(processedDataObject);
                    // Runs only after a successful forward. If an exception is thrown, the catch
                    // below forwards the uncorrected image and clears them instead.
                    ClearStoredImages();
                }
            }
            catch (Exception ex)
            {
                // This catches failures from line building, such as missing sensor params or a
                // precalc mismatch, and from the wrapper. The stored OPG image is forwarded as it
                // stands.
                base.Logger.Error($"Error during GapCorrection: {ex}");
                OnError(new DataProcessingException("Gap correction initialization failed. Uncorrected image is used"), LogLevel.ERROR, GetTranslator().GENERAL_INTERNALERROR);
                ForwardDataObject(this._imageOPG);
                ClearStoredImages();
            }
        }

        private void ClearStoredImages()
        {
            _image = null;
            _mask = null;
        }

        private bool IsNeededDataAvailable()
        {
            // Type 0 needs no mask.
            if (this._params.NormalizationSettings.ImageType == 0)
                return this._image != null;

            return this._image != null && this._mask != null;
        }

        private void ConvertTo32BitImageAndStoreData(IOPGImage<ushort> dataObject)
        {
            // Angle images yield LayerAngle, layer images yield LayerShift, and any other image
            // yields 0. Two plain images therefore always compare equal.
            float ExtractPreCalcValue(IOPGImage<ushort> image)
            {

                switch (image)
                {
                    case OPGPreCalcAngleImage<ushort> angleImage:
                        return angleImage.LayerAngle;
                    case OPGPreCalcLayerImage<ushort> layerImage:
                        return layerImage.LayerShift;
                    default:
                        return 0;
                }
            }

            var reconstructedImage = new ReconstructedImage<uint>(dataObject.Width, dataObject.Height);

            var ushortData = dataObject.Data;
            var uintData = reconstructedImage.Data;

            // The copy widens by index over the length of the new buffer.
            Parallel.For(0, uintData.Length, index =>
            {
                uintData[index] = ushortData[index];
            });

            float preCalcValue = ExtractPreCalcValue(dataObject);
            // A new image of the same kind replaces the earlier stored one. A gap image leaves the
            // OPG reference and its value untouched.
            if (dataObject.IsGapImage)
            {
                this._mask = reconstructedImage;
                this._maskPreCalcValue = preCalcValue;
            }
            else
            {
                this._imageOPG = dataObject;
                this._image = reconstructedImage;
                this._opgPreCalcValue = preCalcValue;
            }
        }

        private AjatMaskedLine[] InitLinearGapLines()
        {
            var sensorParams = this.GetFFPAjatWrapperSensorParams(false);
            // This throws into the catch in ProcessDataObjectAction, which forwards the
            // uncorrected image.
            if (sensorParams == null)
                throw new InvalidOperationException("no sensor params");

            int numGaps = sensorParams.GetNumGaps();
            var gapLines = new AjatMaskedLine[numGaps];
            // Each band spans the GapHeight rows plus one row on either side. With HybridHeight
            // 256 and GapHeight 2, the first band is rows 255..258, the step is 258, and the
            // second band is rows 513..516.
            int lineHeight = sensorParams.GapHeight + 2;
            int firstLineStart = sensorParams.HybridHeight - 1;
            int lineDistance = sensorParams.HybridHeight + sensorParams.GapHeight;
            int lineStart = firstLineStart;
            int lineEnd = lineStart + lineHeight - 1;
            for (int index = 0; index < numGaps; ++index)
            {
                gapLines[index] = new AjatMaskedLine()
                {
                    MaskedLineType = FFPAjatWrapperDefinitions.AjatMaskedLineTypeWrapper.AJAT_MLT_PHYSICAL_GAP,
                    EdgePerc = this._params.NormalizationSettings.EdgePerc,
                    LimiterMin = this._params.NormalizationSettings.LimiterMin,
                    LimiterMax = this._params.NormalizationSettings.LimiterMax,
                    LimitFunction = null,
                    MaskedLinePixelCoordinates =
                    {
                        IX0 = 0,
                        IX1 = this._image.Width - 1,
                        IY0 = lineStart,
                        IY1 = lineEnd
                    }
                };
                lineStart += lineDistance;
                lineEnd = lineStart + lineHeight - 1;
            }
            return gapLines;
        }

        private AjatMaskedLine[] InitNonLinearGapLines(GapCorrectionWrapper ajatGapCorrector)
        {
            // When sensor params are unavailable, 5 gaps are requested.
            int numGaps = this.GetFFPAjatWrapperSensorParams(false)?.GetNumGaps() ?? 5;
            // A mask taken at a different angle or shift than the image would place gaps wrongly.
            // The throw sends control to the fallback in the caller.
            if (Math.Abs(this._maskPreCalcValue - this._opgPreCalcValue) > 1e-09)
            {
                base.Logger.Warn("Mismatch !!! - maskPreCalcValue != opgPreCalcValue ({0}/{1})", this._maskPreCalcValue, this._opgPreCalcValue);
                throw new InvalidOperationException("Could not initialize GapLines");
            }

            AjatMaskedLine[] gapLines = ajatGapCorrector.FindGapPositions(this._mask, (uint)numGaps);
            // The detected lines keep their positions, but the normalization settings in them are
            // replaced with the configured ones.
            foreach (AjatMaskedLine gapLine in gapLines)
            {
                gapLine.EdgePerc = this._params.NormalizationSettings.EdgePerc;
                gapLine.LimiterMin = this._params.NormalizationSettings.LimiterMin;
                gapLine.LimiterMax = this._params.NormalizationSettings.LimiterMax;
                gapLine.LimitFunction = null;
            }
            return gapLines;
        }

        private IOPGImage<ushort> ProcessGaps(GapCorrectionWrapper ajatGapCorrector, AjatMaskedLine[] gapLines)
        {
            Stopwatch stopwatch = new Stopwatch();
            stopwatch.Start();

            bool success;
            if (this._params.NormalizationSettings.ImageType == 0)
            {
                // Both wrapper calls correct _image in place; only their success flag is returned.
                success = ajatGapCorrector.MaskImageLines(gapLines, this._params, this._image);
                base.Logger.Debug($"Gap correction function (linear)  - duration: {stopwatch.ElapsedMilliseconds} ms ");
            }
            else
            {
                success = ajatGapCorrector.CorrectGaps(gapLines, this._params, this._image, this._mask);
                base.Logger.Debug($"Gap correction function (nonlinear) - duration: {stopwatch.ElapsedMilliseconds} ms ");
            }

            // A failure only reports an error. The OPG buffer is left untouched and is still
            // returned and forwarded as the uncorrected image.
            if (!success)
            {
                OnError(new DataProcessingException("Gap correction and/or boundary normalization failed. Uncorrected image is used"), LogLevel.ERROR, GetTranslator().GENERAL_INTERNALERROR);
            }
            else
            {
                var gapCorrectedImage = this._image;
                if (gapCorrectedImage == null)
                {
                    OnError(new DataProcessingException("Gap corrected image is null. Uncorrected image is used"), LogLevel.ERROR, GetTranslator().GENERAL_INTERNALERROR);
                }
                else
                {
                    ushort[] imageOPGData = ((IImage<ushort>)this._imageOPG).Data;
                    uint[] imgData = gapCorrectedImage.Data;

                    // Values above the 16-bit range saturate. For example, 70000 becomes 65535,
                    // while 1200 is kept as is.
                    uint ushortMax = ushort.MaxValue;
                    Parallel.For(0, imgData.Length, index =>
                    {
                        imageOPGData[index] = (ushort)Math.Min(imgData[index], ushortMax);
                    });
                }
            }

            stopwatch.Stop();
            base.Logger.Info($"ProcessDataObjectTaskProcessGaps duration {stopwatch.ElapsedMilliseconds} ms");

            // The same OPG object is returned in every branch, whether or not it was corrected.
            return this._imageOPG;
        }
        #endregion
    }
}
