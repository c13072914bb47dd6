/*
 * Zeroes every pixel outside a rectangular radiated area and scales the pixels along its inner
 * border by a fade profile, in place, for single images and for image stacks. Initialize reads the
 * parameters and usually builds the fade profile. InitActionAsync works on the first data object:
 * it computes the rectangle from track and recording data, corrects it for frame padding, and
 * moves its edges inward where stack data shows they have not yet reached the plateau.
 * CalcRowSums, CalcColSums and FindPlateau do this edge search through EstimateEdgeProfile.
 * ProcessDataObjectAction then sends each image, or each slice of a stack, through ProcessImage to
 * the float or ushort masking loop, and forwards the object. The bounds and the profile are shared
 * fields written during initialization and read by every masking call.
 */
using System;
using System.Xml.Linq;
using Evvovik.Acquisition.Common.Defines;
using Evvovik.DataProcessing.Base.ComponentTypes;
using Evvovik.DataProcessing.Base.DataTypes;
using Evvovik.DataProcessing.Base.Exceptions;
using Evvovik.DataProcessing.Base.Interfaces;
using Evvovik.DataProcessing.Tools.CommonUtils;
using Evvovik.DataProcessing.Tools.DPMetaDataStorage;
using Evvovik.DataProcessing.Tools.RCUCommon;
using Evvovik.DataProcessing.Tools.TrackDataStorage;
using System.Threading.Tasks;
using Evvovik.DataProcessing.Base.Definitions;
using Evvovik.DataProcessing.Tools.Translation;

namespace Evvovik.DataProcessing.Plugins.DiaphragmCorrector
{
    /// <summary>
    /// Masks everything outside the radiated sensor area and fades out the borders of the radiated area.
    /// </summary>
    [DPComponent(ComponentType = typeof (DiaphragmCorrector), ReqVersion = 1, OverwritesInput = true, AcceptImageStack = true)]
    public class DiaphragmCorrector : BasicDPComponentTQ, ICorrector
    {
        #region members

        /// <summary>
        /// Inclusive pixel bounds of the kept area: X bounds columns, Y bounds rows. They stay -1
        /// until InitActionAsync sets them.
        /// </summary>
        private int _radXStart = -1;
        private int _radXEnd = -1;
        /// <summary>
        /// Metadata index returned by SetMetaData in InitActionAsync. It is attached to each image
        /// when StoreMetadataInImage is set, and stays 0 if InitActionAsync never stores the value.
        /// </summary>
        private int _orgRadWidthIdx;
        private int _radYEnd = -1;
        private int _radYStart = -1;
        private DiaphragmCorrectorParameter _parameter;
        /// <summary>
        /// Fade factors indexed by distance from a border. Index 0 is the outermost kept pixel, and
        /// the length equals DecayLength.
        /// </summary>
        private float[] _profile;


        /// <summary>
        /// Both are fetched in InitActionAsync. _trackData is read again for every image to check
        /// the track type.
        /// </summary>
        private RecordingBeginV2 _recordingBeginV2;
        private CTrackData _trackData;

        #endregion members

        #region construction, deconstruction

        /// <summary>
        /// Creates a new instance of DiaphragmCorrector.
        /// </summary>
        public DiaphragmCorrector()
            : base()
        {
            
        }  

        #endregion construction, deconstruction

        #region public API
        
        /// <summary>
        /// Base initialization must run first, because DeserializeParams and OnInitialized depend
        /// on the component being set up.
        /// </summary>
        public override void Initialize(string name, XElement xmlConfig, DPMetaDataStorage globalMetaData)
        {
            base.Initialize(name, xmlConfig, globalMetaData);

            _parameter = DeserializeParams<DiaphragmCorrectorParameter>(xmlConfig, true);
            // In the without-safety-borders mode DecayLength is derived from track data, so
            // InitActionAsync builds the profile instead.
            if (!_parameter.CalculateRadiatedSensorAreaWithoutSafteyBorders)
            {
                // Sigma 10 only affects the Gauss mode. The profile length is DecayLength.
                _profile = this.CalcFadeProfile(_parameter.PaddingMode, _parameter.DecayLength,10f);
            }

            OnInitialized(); 
        }

        /// <summary>
        /// Only single images and image stacks are processed. Every other object is omitted by the
        /// base pipeline.
        /// </summary>
        protected override FilterDataObjectResultType FilterDataObject(object dataObject)
        {
            if (dataObject is IImageInfo || MiscStaticTools.IsImageStack(dataObject) ) 
                return FilterDataObjectResultType.PROCESSOBJECT;
            else 
                return FilterDataObjectResultType.OMIT_OBJECT;
        }

        /// <summary>
        /// Images are changed in place and the same object is forwarded. The dynamic cast lets the
        /// runtime infer the generic arguments of ProcessImageStack from the concrete stack type.
        /// </summary>
        protected override void ProcessDataObjectAction(object dataObject)
        {
            if (dataObject is IImageInfo)
            {
                var image = dataObject as IImageInfo;
                ProcessImage(image);
            }

            else 
                this.ProcessImageStack((dynamic)(dataObject));
            

            // The object is forwarded even when ProcessImage reported an error, because
            // ProcessImage catches its own exceptions.
            base.ForwardDataObject(dataObject);
        }
        #endregion public API

        #region helper

        /// <summary>
        /// Each slice is masked on its own with the same bounds and profile.
        /// </summary>
        private void ProcessImageStack<T, TSliceType>(IImageStack<T, TSliceType> imagestack)
        {
            foreach (var slice in imagestack.GetSlices())
            {
                this.ProcessImage(slice as IImageInfo);
            }
        }

        /// <summary>
        /// Masks one image only for the four listed track types. Any other type, and any exception,
        /// is reported through OnError instead of being thrown.
        /// </summary>
        private void ProcessImage(IImageInfo image)
        {
            try
            {
                // The track type comes from the track data loaded in InitActionAsync.
                var trackType = _trackData.GetProgPars().GetTrackType();

                if (trackType == CProgPars.TRACKTYPE.TRACK_CASSETTE_FLUROSCOPIC ||
                    trackType == CProgPars.TRACKTYPE.TRACK_CASSETTE_ROENTGEN ||
                    trackType == CProgPars.TRACKTYPE.TRACK_DIGROENTGEN_FLUROSCOPIC ||
                    trackType == CProgPars.TRACKTYPE.TRACK_MOBILE_LONGTIME_DIGROENTGEN)
                {
                    // The dynamic dispatch resolves the element type T of IImage<T> at runtime.
                    this.CutDiaphragmProfile((dynamic)image);
                }
                else
                {
                    // An unknown track type leaves the image unchanged.
                    this.OnError(new DataProcessingException("Unexpected trackType"), LogLevel.ERROR, GetTranslator().TRACKDATA_UNKNOWNTRACK);
                }
            }
            catch (Exception ex)
            {
                this.OnError(ex, LogLevel.ERROR, GetTranslator().GENERAL_INTERNALERROR);
            }
        }

        /// <summary>
        /// Returns size weights for a border band. profile[x] belongs to the pixel x steps inside
        /// the outer edge, and is filled from the inner end toward the edge. A mode not listed
        /// leaves zeros. A size of 0 gives an empty array.
        /// </summary>
        private float[] CalcFadeProfile(ProjectionPaddingMode fader, int size,float sigma=2f)
        {
            float[] profile = new float[size];
            // N is twice the band, so the Hamming and Hann cosines cover half a period across the
            // band.
            int N = size * 2;
            for (int x = size - 1; x >= 0; x--)
            {
                switch (fader)
                {
                    case ProjectionPaddingMode.OpenSlit:
                        profile[x] = 1;
                        break;

                    case ProjectionPaddingMode.CloseSlit:
                        profile[x] = 0f;
                        break;

                    case ProjectionPaddingMode.PaddingModeGauss:
                        // A sigma of 0 is replaced by 1 to avoid dividing by zero.
                        if (sigma == 0) sigma = 1;
                        // The distance from the inner end is size - x. Example: size 3, sigma 10
                        // gives exp(-9/200) ≈ 0.956 at x = 0 and exp(-1/200) ≈ 0.995 at x = 2.
                        profile[x] = (float)Math.Exp(-(((size - x) * (size - x)) / (2f * sigma * sigma)));
                        break;

                    case ProjectionPaddingMode.PaddingModeHam:
                        // The weight grows with x from 0.538536 - 0.46161 = 0.076926 at the edge
                        // toward about 1 at x = size.
                        profile[x] = (float)(0.538536f - 0.46161f * Math.Cos((2 * Math.PI * ((float)x / (float)N))));
                        break;

                    case ProjectionPaddingMode.PaddingModeHann:
                        // This equals 0.5(1 + cos(π(size - x)/size)). Example: size 4 gives 0 at x
                        // = 0, 0.5 at x = 2 and about 0.854 at x = 3.
                        profile[x] = (float)(0.5 * (1 + Math.Cos((2 * Math.PI * ((float)(size - x) / (float)N)))));
                        break;
                }
            }
            return profile;
        }

        /// <summary>
        /// Masks by element type, then optionally copies the bounds into the image ROI. The ROI is
        /// set even when the element type was not handled.
        /// </summary>
        private void CutDiaphragmProfile<T>(IImage<T> image)
        {
            if (typeof(T) == typeof(float))
            {
                CutDiaphragmProfileFloat(image as IImage<float>);
            }
            else if (typeof(T) == typeof(ushort))
            {
                CutDiaphragmProfileUShort(image as IImage<ushort>);
            }
            else
            {
                // Element types other than float and ushort are left unmasked.
                this.Logger.Warn("Unknown datatype, returning input in CutDiaphragmProfile");
            }

            if (_parameter.StoreMetadataInImage)
            {
                image.Roi.X = _radXStart;
                image.Roi.Y = _radYStart;
                // Bounds are inclusive, so the width is end - start + 1. Example: start 10 and end
                // 109 give 100.
                image.Roi.Width = _radXEnd - _radXStart + 1;
                image.Roi.Height = _radYEnd - _radYStart + 1;
                ((IDPDataObject) image).SetMetaDataIndex("OriginalRadiatedWidth", _orgRadWidthIdx);
            }
        }

        /// <summary>
        /// Pixels outside the bounds become 0. Pixels within DecayLength of a kept border are
        /// multiplied by the profile, and corner pixels take both the row factor and the column
        /// factor. With YAxisOnly set, rows are neither masked nor faded.
        /// </summary>
        private void CutDiaphragmProfileFloat(IImage<float> image)
        {

            var imagedata = image.DataView;
            int width = image.Width;
            int height = image.Height;

            // The row stride is image.Width, so rows are taken to be contiguous from the view
            // offset.
            for (int y = 0; y < height; y++)
            {
                for (int x = 0; x < width; x++)
                {
                    // The view offset is added to the index here, as in the row and column sums
                    // of the edge search.
                    int pos = y * width + x + imagedata.Offset;

                    // Mask everything outside the radiated area
                    if (x < _radXStart || x > _radXEnd || ((y < _radYStart || y > _radYEnd) && !_parameter.YAxisOnly))
                    {
                        // The continue skips the fade checks for masked pixels.
                        imagedata.Array[pos] = 0;
                        continue;
                    }
                    // Mask out _decayLength Pixels at the top and the bottom
                    if ((y < (_radYStart + _parameter.DecayLength) && !_parameter.YAxisOnly))
                    {
                        // y runs from _radYStart to _radYStart + DecayLength - 1 here, so the
                        // index runs from 0 to DecayLength - 1 and stays inside _profile.
                        int factorIndex = y - _radYStart;
                        imagedata.Array[pos] *= _profile[factorIndex];
                    }
                    // If the kept height is below 2·DecayLength, a row can match both this check
                    // and the top check and be scaled twice.
                    if ((y > (_radYEnd - _parameter.DecayLength) && !_parameter.YAxisOnly))
                    {
                        int factorIndex = _radYEnd - y;
                        imagedata.Array[pos] *= _profile[factorIndex];
                    }

                    // A DecayLength of 0 makes this and the following checks false, so the empty
                    // profile is never indexed.
                    if (x < (_radXStart + _parameter.DecayLength))
                    {
                        int factorIndex = x - _radXStart;
                        imagedata.Array[pos] *= _profile[factorIndex];
                    }
                    if (x > (_radXEnd - _parameter.DecayLength))
                    {
                        // The index is the distance from the right bound, so the pixel on _radXEnd
                        // uses profile[0].
                        int factorIndex = _radXEnd - x;
                        imagedata.Array[pos] *= _profile[factorIndex];
                    }
                }
            }

        }

        /// <summary>
        /// Same masking and fade as the float version.
        /// </summary>
        private void CutDiaphragmProfileUShort(IImage<ushort> image)
        {

            var imagedata = image.DataView;
            int width = image.Width;
            int height = image.Height;

            for (int y = 0; y < height; y++)
            {
                for (int x = 0; x < width; x++)
                {
                    int pos = y * width + x + imagedata.Offset;

                    // Mask everything outside the radiated area
                    if (x < _radXStart || x > _radXEnd || ((y < _radYStart || y > _radYEnd) && !_parameter.YAxisOnly))
                    {
                        imagedata.Array[pos] = 0;
                        continue;
                    }
                    // Mask out _decayLength Pixels at the top and the bottom
                    if ((y < (_radYStart + _parameter.DecayLength) && !_parameter.YAxisOnly))
                    {
                        int factorIndex = y - _radYStart;
                        // The product is computed in float and truncated by the ushort cast.
                        // Example: 1000 × 0.956 gives 956.
                        imagedata.Array[pos] = (ushort) (imagedata.Array[pos] * _profile[factorIndex]);
                    }
                    if ((y > (_radYEnd - _parameter.DecayLength) && !_parameter.YAxisOnly))
                    {
                        int factorIndex = _radYEnd - y;
                        imagedata.Array[pos] = (ushort)(imagedata.Array[pos] * _profile[factorIndex]);
                    }

                    if (x < (_radXStart + _parameter.DecayLength))
                    {
                        int factorIndex = x - _radXStart;
                        imagedata.Array[pos] = (ushort)(imagedata.Array[pos] * _profile[factorIndex]);
                    }
                    if (x > (_radXEnd - _parameter.DecayLength))
                    {
                        int factorIndex = _radXEnd - x;
                        imagedata.Array[pos] = (ushort)(imagedata.Array[pos] * _profile[factorIndex]);
                    }
                }
            }
        }


        /// <summary>
        /// For each of three row positions, this averages the five rows from position-2 to
        /// position+2 over all slices, giving three per-column profiles across the width.
        /// </summary>
        private Tuple<float[], float[], float[]> CalcRowSums<T>(IImageStack<T, IProjectionImage<T>> images, Tuple<int, int, int> heightPos)
        {
            // This weight averages over 5 rows × SliceCount slices. Example: 4 slices give 1/20.
            float weightFactor = 1.0F / (5 * images.SliceCount);
            float[] leftSums = new float[images.Width];
            float[] middleSums = new float[images.Width];
            float[] rightSums = new float[images.Width];

            // Only ushort and float stacks are summed. Any other type returns arrays of zeros.
            if (images is IImageStack<ushort, IProjectionImage<ushort>> imagesShort)
            {
                foreach (var image in imagesShort.GetSlices())
                {
                    var imageData = image.DataView;
                    for (int j = -2; j <= 2; j++)
                    {
                        // This offset assumes rows are stored contiguously from the
                        // DataView.Offset of the array. It is only valid for j from -2 to 2
                        // around positions that are at least 2 rows inside the image.
                        int heightBaseOffsetLeft = (heightPos.Item1 + j) * images.Width + imageData.Offset;
                        int heightBaseOffsetMiddle = (heightPos.Item2 + j) * images.Width + imageData.Offset;
                        int heightBaseOffsetRight = (heightPos.Item3 + j) * images.Width + imageData.Offset;
                        for (int i = 0; i < images.Width; i++)
                        {
                            // Each column index i collects the same column from the five rows of
                            // every slice.
                            leftSums[i] += imageData.Array[heightBaseOffsetLeft + i];
                            middleSums[i] += imageData.Array[heightBaseOffsetMiddle + i];
                            rightSums[i] += imageData.Array[heightBaseOffsetRight + i];
                        }
                    }
                }
            }
            else if (images is IImageStack<float, IProjectionImage<float>> imagesFloat)
            {
                foreach (var image in imagesFloat.GetSlices())
                {
                    var imageData = image.DataView;
                    for (int j = -2; j <= 2; j++)
                    {
                        int heightBaseOffsetLeft = (heightPos.Item1 + j) * images.Width + imageData.Offset;
                        int heightBaseOffsetMiddle = (heightPos.Item2 + j) * images.Width + imageData.Offset;
                        int heightBaseOffsetRight = (heightPos.Item3 + j) * images.Width + imageData.Offset;
                        for (int i = 0; i < images.Width; i++)
                        {
                            leftSums[i] += imageData.Array[heightBaseOffsetLeft + i];
                            middleSums[i] += imageData.Array[heightBaseOffsetMiddle + i];
                            rightSums[i] += imageData.Array[heightBaseOffsetRight + i];
                        }
                    }
                }
            }
            // Scaling after summing turns the sums into means.
            for (int i = 0; i < images.Width; i++)
            {
                leftSums[i] *= weightFactor;
                middleSums[i] *= weightFactor;
                rightSums[i] *= weightFactor;
            }

            return new Tuple<float[], float[], float[]>(leftSums, middleSums, rightSums);
        }

        /// <summary>
        /// For each of three column positions, this averages the five columns from position-2 to
        /// position+2 over all slices, giving three per-row profiles down the height. The three
        /// arrays hold the first, middle and last column positions.
        /// </summary>
        private Tuple<float[], float[], float[]> CalcColSums<T>(IImageStack<T, IProjectionImage<T>> images, Tuple<int, int, int> widthPos)
        {
            // Same 1/(5·slices) averaging weight as CalcRowSums.
            float weightFactor =  1.0F / (5 * images.SliceCount);
            float[] topSums = new float[images.Height];
            float[] middleSums = new float[images.Height];
            float[] bottomSums = new float[images.Height];

            if (images is IImageStack<ushort, IProjectionImage<ushort>> imagesShort)
            {
                foreach (var image in imagesShort.GetSlices())
                {
                    var imageData = image.DataView;
                    for (int j = 0; j < images.Height; j++)
                    {
                        // The column offsets are added to the start of row j. The window i from -2
                        // to 2 then reads neighbouring columns in the same row.
                        int heightBaseOffset = j * images.Width + imageData.Offset;
                        int leftOffset = heightBaseOffset + widthPos.Item1;
                        int middleOffset = heightBaseOffset + widthPos.Item2;
                        int rightOffset = heightBaseOffset + widthPos.Item3;
                        for (int i = -2; i <= 2; i++)
                        {
                            topSums[j] += imageData.Array[leftOffset + i];
                            middleSums[j] += imageData.Array[middleOffset + i];
                            bottomSums[j] += imageData.Array[rightOffset + i];
                        }
                    }
                }
            }
            else if (images is IImageStack<float, IProjectionImage<float>> imagesFloat)
            {
                foreach (var image in imagesFloat.GetSlices())
                {
                    var imageData = image.DataView;
                    for (int j = 0; j < images.Height; j++)
                    {
                        int heightBaseOffset = j * images.Width + imageData.Offset;
                        int leftOffset = heightBaseOffset + widthPos.Item1;
                        int middleOffset = heightBaseOffset + widthPos.Item2;
                        int rightOffset = heightBaseOffset + widthPos.Item3;
                        for (int i = -2; i <= 2; i++)
                        {
                            topSums[j] += imageData.Array[leftOffset + i];
                            middleSums[j] += imageData.Array[middleOffset + i];
                            bottomSums[j] += imageData.Array[rightOffset + i];
                        }
                    }
                }
            }

            for (int i = 0; i < images.Height; i++)
            {
                topSums[i] *= weightFactor;
                middleSums[i] *= weightFactor;
                bottomSums[i] *= weightFactor;
            }

            return new Tuple<float[], float[], float[]>(topSums, middleSums, bottomSums);
        }


        /// <summary>
        /// See Mantis 0020754. The idea:
        /// calculate a row profile at 1/10, mid, 9/10 height, so we use 3 times 5 lines to reduce the noise.
        /// we start with the curve at the start position and searchin if the translated second derivatve
        /// scaled with 0.25 is lower than the first derivative at the start point, so we assume the plateau begins
        /// where the derivatve it used as an reference point is small. Max. shift without warning is 10 Pixel
        /// In the end we
        ///  New refXStart = refXStart+max(toplateauLeft, middleplateauLeft, bottomplateauLeft)
        ///  New refXStart = refXEnd-max(toplateauRight, middleplateauRight, bottomplateauRight)
        /// Do the same for the y - direction
        /// </summary>
        /// <param name="images"></param>
        /// <param name="actualLeft"></param>
        /// <param name="actualRight"></param>
        /// <param name="actualTop"></param>
        /// <param name="actualBottom"></param>
        /// <returns></returns>
        private Tuple<int, int, int, int> EstimateEdgeProfile<T>(IImageStack<T, IProjectionImage<T>> images, int actualLeft, int actualRight, int actualTop, int actualBottom)
        {
            // height positions at 1/10, 1/2, 9/10 
            int height = (actualBottom - actualTop);
            // The sample positions sit at one tenth, one half and nine tenths of the span.
            // Example: top 100 and bottom 1100 give rows 200, 600 and 1000.
            int width = (actualRight - actualLeft);

            int leftHeightPos = actualTop + height / 10;
            int middleHeightPos = actualTop + height / 2;
            int rightHeightPos = actualBottom - height / 10;

            this.Logger.Debug($"Checking for LR deviation at Positions {leftHeightPos}, {middleHeightPos}, {rightHeightPos}");

            // The averaged row profiles run across X and are searched between actualLeft and
            // actualRight for the left and right shifts.
            var resLR = CalcRowSums(images, new Tuple<int, int, int>(leftHeightPos, middleHeightPos, rightHeightPos));

            // Each call returns the inward shift for the start border and for the end border, each
            // capped at 10 pixels.
            var candidatesLeft = FindPlateau(resLR.Item1, actualLeft, actualRight);
            var candidatesMiddle = FindPlateau(resLR.Item2, actualLeft, actualRight);
            var candidatesRight = FindPlateau(resLR.Item3, actualLeft, actualRight);

            this.Logger.Debug($"Candidate Adjusted top by {candidatesLeft.Item1} for Left-Border and {candidatesLeft.Item2} for Right-Border inward");
            this.Logger.Debug($"Candidate Adjusted middle by {candidatesMiddle.Item1} for Left-Border and {candidatesMiddle.Item2} for Right-Border inward");
            this.Logger.Debug($"Candidate Adjusted bottom by {candidatesRight.Item1} for Left-Border and {candidatesRight.Item2} for Right-Border inward");

            //To avoid adjusting the area for edges that are explicitly not wanted
            int adjustLeft = 0;
            int adjustRight = 0;
            // The left and right shifts are gated by the top and bottom safety border parameters.
            // A zero border leaves that edge unshifted. The largest of the three candidates is
            // used.
            if (_parameter.SafetyBorderTopInMM != 0)
                adjustLeft = Math.Max(candidatesLeft.Item1, Math.Max(candidatesMiddle.Item1, candidatesRight.Item1));
            if( _parameter.SafetyBorderBottomInMM != 0)
                adjustRight = Math.Max(candidatesLeft.Item2, Math.Max(candidatesMiddle.Item2, candidatesRight.Item2));
            this.Logger.Info($"Adjusted DiaPosition by {adjustLeft} for Left-Border and {adjustRight} for Right-Border inward");

            // The same one-tenth, one-half and nine-tenths placement is used along X for the
            // column profiles.
            int topWidthPos = actualLeft + width / 10;
            int middleWidthPos = actualLeft + width / 2;
            int bottomWidthPos = actualRight - width / 10;
            this.Logger.Debug($"Checking for TB deviation at Positions {topWidthPos}, {middleWidthPos}, {bottomWidthPos}");

            // The averaged column profiles run along Y and are searched between actualTop and
            // actualBottom.
            var resTB = CalcColSums(images, new Tuple<int, int, int>(topWidthPos, middleWidthPos, bottomWidthPos));

            var candidatesTop = FindPlateau(resTB.Item1, actualTop, actualBottom);
            var candidatesMid = FindPlateau(resTB.Item2, actualTop, actualBottom);
            var candidatesBot = FindPlateau(resTB.Item3, actualTop, actualBottom);

            this.Logger.Debug($"Candidate Adjusted left by {candidatesTop.Item1} for Top-Border and {candidatesTop.Item2} for Bottom-Border inward");
            this.Logger.Debug($"Candidate Adjusted middle by {candidatesMid.Item1} for Top-Border and {candidatesMid.Item2} for Bottom-Border inward");
            this.Logger.Debug($"Candidate Adjusted right by {candidatesBot.Item1} for Top-Border and {candidatesBot.Item2} for Bottom-Border inward");

            //To avoid adjusting the area for edges that are explicitly not wanted
            int adjustTop = 0;
            int adjustBottom = 0;
            // The top and bottom shifts are gated by the left and right safety border parameters.
            if (_parameter.SafetyBorderLeftInMM != 0)
                adjustTop = Math.Max(candidatesTop.Item1, Math.Max(candidatesMid.Item1, candidatesBot.Item1));
            if (_parameter.SafetyBorderRightInMM != 0)
                adjustBottom = Math.Max(candidatesTop.Item2, Math.Max(candidatesMid.Item2, candidatesBot.Item2));
            this.Logger.Info($"Adjusted DiaPosition by {adjustTop} for Top-Border and {adjustBottom} for Bottom-Border inward");

            // The order is left, right, top, bottom. All values are inward shifts of zero or more.
            return new Tuple<int, int, int, int>(adjustLeft, adjustRight, adjustTop, adjustBottom);
        }

        /// <summary>
        /// Walks inward from each border while the local slope stays at least factor times the
        /// slope at the border. It returns the steps taken from start and from end, each capped at
        /// maxDist with a warning.
        /// </summary>
        private Tuple<int, int> FindPlateau(float[] curve, int start, int end, int maxDist = 10, float factor = 0.25f)
        {
            // An empty or inverted span gives no shift.
            if (start >= end) return new Tuple<int, int>(0, 0);
            int moveToRight = 0;
            int moveToLeft;
            // A start at index 0 has no left neighbour for the central difference, so it is not
            // moved.
            if (start <= 0)
                moveToRight = 0;
            else
            {
                // This is the central difference at start. When it is 0 or negative, the first
                // iteration already breaks, because the slope is not below 0.25 of itself only if
                // it is positive.
                float refDerivative = (curve[start + 1] - curve[start - 1]) / 2;
                for (; start + moveToRight < end; moveToRight++)
                {
                    float derivative = (curve[start + moveToRight + 1] - curve[start + moveToRight - 1]) / 2;
                    // Example: values 10, 50, 100, 110, 112 from start-1 give a reference of 45,
                    // then slopes 45, 30 and 6. The walk stops at 6 < 11.25, so moveToRight is 2.
                    if (derivative < refDerivative * factor)
                        break;
                }
                // If the slope never drops, the loop ends at end - start and this cap limits the
                // shift.
                if (moveToRight > maxDist)
                {
                    this.Logger.Warn($"Moving inward more than {maxDist} Pixel ({moveToRight}) from start {start}, adjusting {maxDist}");
                    moveToRight = maxDist;
                }
            }

            moveToLeft = 0;
            // An end at the last index has no right neighbour, so it is not moved.
            if (end >= curve.Length - 1)
                moveToLeft = 0;
            else
            {
                // The slope is measured leftward (inner minus outer), so a rise toward the plateau
                // gives a positive reference, matching the start side.
                float refDerivative = (curve[end - 1] - curve[end + 1]) / 2;
                for (; end - moveToLeft > start; moveToLeft++)
                {
                    // Central difference at end - moveToLeft, oriented inward.
                    float derivative = (curve[end - (moveToLeft + 1)] - curve[end - (moveToLeft - 1)]) / 2;
                    if (derivative < refDerivative * factor)
                        break;
                }

                if (moveToLeft > maxDist)
                {
                    this.Logger.Warn($"Moving inward more than {maxDist} Pixel ({moveToLeft}) from start {end}, adjusting {maxDist}");
                    moveToLeft = maxDist;
                }
            }

            // Tuple order is (shift of start, shift of end).
            return new Tuple<int, int>(moveToRight, moveToLeft);
        }

        #endregion helper

        /// <summary>
        /// Prepares all per-run state from the first data object and returns false on failure. It
        /// fills the bounds, possibly DecayLength and the profile, the OriginalRadiatedWidth
        /// metadata and FirstImageROI.
        /// </summary>
        protected override async Task<bool> InitActionAsync(object dataObject)
        {
            try
            {
                // For stacks, the first slice supplies the size and the metadata.
                IImageInfo _imageInfo = (dataObject as IImageInfo) ?? MiscStaticTools.ExtractFirstSliceFromStack((dynamic)dataObject);
                // Track data is fetched for the partial exposure number of a projection, or 0
                // otherwise.
                _trackData = await this.GetTrackDataAsync(GetCancellationToken(), (_imageInfo as IProjectionInfo)?.PartialExposureNumber ?? 0);
                _recordingBeginV2 = await this.GetRecordingBeginV2Async(GetCancellationToken(), 500);

                IRoi rect;
                // This mode computes the rectangle with zero borders. The top border is used later
                // only to size the fade band.
                if (_parameter.CalculateRadiatedSensorAreaWithoutSafteyBorders)
                {
                    rect = CheckPreRequisites.CalculateRadiatedSensorArea(_recordingBeginV2, _trackData,
                        0f, 0f, 0f, 0f, _trackData.GetConstants().GetSensorWidth(),
                        _trackData.GetConstants().GetSensorHeight());
                }
                else
                {
                    rect = CheckPreRequisites.CalculateRadiatedSensorArea(_recordingBeginV2, _trackData, _parameter.SafetyBorderLeftInMM, _parameter.SafetyBorderRightInMM,
                        _parameter.SafetyBorderTopInMM, _parameter.SafetyBorderBottomInMM, _trackData.GetConstants().GetSensorWidth(),
                        _trackData.GetConstants().GetSensorHeight());
                }

                // The rectangle's X extent becomes the row bounds and its Y extent the column
                // bounds.
                _radYStart = rect.X;
                _radYEnd = rect.EndX();
                _radXStart = rect.Y;
                _radXEnd = rect.EndY();
                
                // Decomp only ientified by FramePaddingCorrector component. 
                // Added since we already know it (could not identify in GetValueofTracks) but simpler to put in ProgPars than transferring TrackData, sorry.
                if (_trackData.GetProgPars().GetTrackType() == CProgPars.TRACKTYPE.TRACK_MOBILE_LONGTIME_DIGROENTGEN ||
                    _trackData.GetProgPars().GetTrackType() == CProgPars.TRACKTYPE.TRACK_DIGROENTGEN_FLUROSCOPIC ||
                    _trackData.GetProgPars().GetTrackType() == CProgPars.TRACKTYPE.TRACK_CASSETTE_ROENTGEN) 
                {
                    // Frame padding counts are read from the metadata indices carried by the first
                    // image.
                    var paddingX = GetMetaData<int>("FramePaddingX", ((IDPDataObject)_imageInfo).GetMetaDataIndex("FramePaddingX"));
                    var paddingY = GetMetaData<int>("FramePaddingY", ((IDPDataObject)_imageInfo).GetMetaDataIndex("FramePaddingY"));

                    // paddingY is taken from the column bounds and paddingX from the row bounds.
                    // Each bound is then clamped into the image. Example: start 5 with padding 8
                    // gives 0.
                    _radXStart = Math.Max(0, _radXStart - paddingY);
                    _radXEnd = Math.Min(_imageInfo.Width - 1, _radXEnd - paddingY);
                    _radYStart = Math.Max(0, _radYStart - paddingX);
                    _radYEnd = Math.Min(_imageInfo.Height - 1, _radYEnd - paddingX);

                    int adjustLeft = 0;
                    int adjustRight = 0;
                    int adjustTop = 0;
                    int adjustBottom = 0;
                    // Try to improve the search and correct mice collimators lead goups by stop searching height 10% upwards in and at the end of the first plateau
                    if (dataObject is IImageStack<ushort, IProjectionImage<ushort>>)
                    {
                        // Edge refinement needs a ushort or float projection stack. A single image
                        // only logs a warning and keeps zero shifts.
                        var adjustments =
                            EstimateEdgeProfile(dataObject as IImageStack<ushort, IProjectionImage<ushort>>, _radXStart, _radXEnd, _radYStart, _radYEnd);
                        adjustLeft = adjustments.Item1;
                        adjustRight = adjustments.Item2;
                        adjustTop = adjustments.Item3;
                        adjustBottom = adjustments.Item4;
                    }
                    else if (dataObject is IImageStack<float, IProjectionImage<float>>)
                    {
                        var adjustments =
                            EstimateEdgeProfile(dataObject as IImageStack<float, IProjectionImage<float>>, _radXStart, _radXEnd, _radYStart, _radYEnd);
                        adjustLeft = adjustments.Item1;
                        adjustRight = adjustments.Item2;
                        adjustTop = adjustments.Item3;
                        adjustBottom = adjustments.Item4;
                    }
                    else this.Logger.Warn($"Not an IImageStack<ushort, IProjectionImage<ushort>> but {dataObject.GetType()}, not using automatic Dia Estimation");

                    // The shifts move each border inward, so the kept area can only shrink here.
                    _radXStart += adjustLeft;
                    _radXEnd -= adjustRight;
                    
                    _radYStart += adjustTop;
                    _radYEnd -= adjustBottom;
                    // The inclusive row count after refinement and before the decay widening is
                    // stored under the OriginalRadiatedWidth key.
                    int height = _radYEnd - _radYStart + 1;
 
                    _orgRadWidthIdx = SetMetaData("OriginalRadiatedWidth", height);
                    this.Logger.Info("Radiated Width: {0}", height);
                }


                // Here DecayLength is the top safety border converted to pixels. Example: 2
                // divided by a pixel size of 0.1 rounds to 20. The profile is rebuilt to that
                // length.
                if (_parameter.CalculateRadiatedSensorAreaWithoutSafteyBorders)
                {
                    _parameter.DecayLength =
                        (int) Math.Round(_parameter.SafetyBorderTopInMM / _trackData.GetConstants().GetPixelSize());
                    this._profile = this.CalcFadeProfile(_parameter.PaddingMode, _parameter.DecayLength, 10f);
                }
                // Add DecayZone, maybe this is not the perfect estimation due to potential overlapping zones
                _radXStart = Math.Max(_radXStart - _parameter.DecayLength, 0);
                // Each bound is widened outward by DecayLength and clamped to the image. The fade
                // band therefore lies just outside the rectangle computed above, unless clamping
                // cuts the widening short.
                _radYStart = Math.Max(_radYStart - _parameter.DecayLength, 0);
                _radXEnd = Math.Min(_radXEnd + _parameter.DecayLength, _imageInfo.Width - 1);
                _radYEnd = Math.Min(_radYEnd + _parameter.DecayLength, _imageInfo.Height - 1);

                this.Logger.Info("_RadXStart: {0};_radXEnd: {1}; _radYStart:{2}; _radYEnd:{3}", _radXStart, _radXEnd, _radYStart, _radYEnd);

            }
            catch (Exception e)
            {

                // Cancellation is filtered out. A run that was only cancelled returns false
                // without reporting an error.
                e = MiscStaticTools.GetExceptionsWithoutCancellation(e);
                if (e != null)
                {
                    this.OnError(e, LogLevel.ERROR, GetTranslator().GENERAL_INITIALIZATION);
                }
                return false;
            }

            // -------------- link the meta data the component will send downwards the pipeline
            this.SetMetaData("FirstImageROI", new BasicRoi(_radXStart, _radYStart, _radXEnd - _radXStart + 1, _radYEnd - _radYStart + 1));

            // FirstImageROI is published only on success, using the widened inclusive bounds.
            return true;
        }
    }
}
