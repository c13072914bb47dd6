/*
 * Widens each projection image to a configured width (NewWidth) in one of two ways. In most modes
 * a single image or a stack goes to a DetruncationWrapper padding mode. In
 * OppositeProjectionConsolidation mode each projection is paired with the stored one nearest 180
 * degrees away, and the wrapper fills each output from both. InitActionAsync must run first: it
 * reads the rotation centre and symmetry axis from the projection matrix storage, fixes NewWidth
 * and LinearLength, and builds the wrapper. In opposite mode each image is claimed into angle
 * buckets and a pending set, then emitted once it is paired; FinishAction retries the pending
 * images, forwards the still-unpaired ones unchanged, disposes the wrapper and releases every
 * stored image.
 */
using MathNet.Numerics.LinearAlgebra;
using MathNet.Numerics.LinearAlgebra.Double;
using Evvovik.DataProcessing.Base.ComponentTypes;
using Evvovik.DataProcessing.Base.DataTypes;
using Evvovik.DataProcessing.Base.Definitions;
using Evvovik.DataProcessing.Base.Exceptions;
using Evvovik.DataProcessing.Base.Interfaces;
using Evvovik.DataProcessing.Tools.CommonUtils;
using Evvovik.DataProcessing.Tools.DPMetaDataStorage;
using Evvovik.DataProcessing.Tools.ProjectionMatrixStorage;
using Evvovik.DataProcessing.Tools.RCUCommon;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Xml.Linq;

namespace Evvovik.DataProcessing.Plugins.Detruncation
{
    /// <summary>
    /// Detruncation component- Wraps into a C++ implementation.
    /// 
    /// </summary>
    [DPComponent(ComponentType = typeof(Detruncation), ReqVersion = 1, OverwritesInput = false, AcceptImageStack = true)]
    public class Detruncation : BasicDPComponentTQ, ICorrector
    {
        /// <summary>
        /// Inner helper Class to store image and calculated angle consitently
        /// </summary>
        private class ImageStorageEntry
        {
            /// <summary>
            /// Holds radians from GetProjectionAngle; FindOpposite compares these exact values,
            /// while the dictionary bucket key is only a truncated whole degree.
            /// </summary>
            public double ProjAngle; // Projection angle of center ray
            public IProjectionImage<float> Image; // the stored image
            /// <summary>
            /// Filled by GetCentralU with one truncated column per image row where the projected
            /// rotation axis lies; pairing reads only the entry at V0.
            /// </summary>
            public int[] CentralU; // central row positions for all rows
            /// <summary>
            /// Row index into CentralU, taken from the projected rotation centre and clamped to
            /// height - 1 when it exceeds the height.
            /// </summary>
            public int V0; // central row
            public ImageStorageEntry(IProjectionImage<float> image, double projAngle)
            {
                Image = image;
                ProjAngle = projAngle;
            }
        }
        /// <summary>
        /// store angle with (complete) image.
        /// </summary>
        private Dictionary<int, List<ImageStorageEntry>> _angleStorage = new Dictionary<int, List<ImageStorageEntry>>();

        //dictionary containing images with no opposite - keys are the Indices
        private Dictionary<int, ImageStorageEntry> _remainingImages = new Dictionary<int, ImageStorageEntry>();

        /// <summary>
        /// Actual Detruncation wrapper.
        /// </summary>
        private DetruncationWrapper _detruncationWrapper;

        /// <summary>
        /// Read from the XML config in Initialize; InitActionAsync later overwrites NewWidth and
        /// LinearLength, so all processing uses the adjusted values.
        /// </summary>
        private DetruncationParameter _params;
        /// <summary>
        /// Scan geometry: the centre of rotation at the mid plane
        /// </summary>
        private double[] _rotCenterAtMidPlane;
        /// <summary>
        /// Vector which is orthogonal to detector rows and aligned to central ray.
        /// </summary>
        private float[] _symmAxis;

        #region DPComponent methods
        public override void Initialize(string name, XElement xmlConfig, DPMetaDataStorage globalMetaData)
        {
            base.Initialize(name, xmlConfig, globalMetaData);
            _params = DeserializeParams<DetruncationParameter>(xmlConfig, true);
            OnInitialized();
        }

        protected override FilterDataObjectResultType FilterDataObject(object dataObject)
        {
            // Accepts single float projections and float image stacks; every other object is
            // omitted rather than processed.
            if (dataObject is IProjectionImage<float> || MiscStaticTools.IsImageStack<float>(dataObject))
            {
                return FilterDataObjectResultType.PROCESSOBJECT;
            }
            else
            {
                return FilterDataObjectResultType.OMIT_OBJECT;
            }
        }

        protected override void ProcessDataObjectAction(object dataObject)
        {
            if (dataObject is IProjectionImage<float> input)
            {
                // Opposite mode cannot emit an image on arrival: it stores the image first and
                // emits only when a stored opposite exists, otherwise the image waits in
                // _remainingImages.
                if (_params.PadMode == ProjectionPaddingMode.OppositeProjectionConsolidation)
                {
                    // NEW BEHAVIOR MODE
                    ImageStorageEntry imageEntry = StoreImageAccordingToProjAngle(input);
                    // StoreImageAccordingToProjAngle already claimed the image for its storage, so
                    // this Release only drops the reference handed in; the stored reference lives
                    // until FinishAction releases it.
                    input.Release();
                    
                    //find opposite if exists
                    (var output, var outputOpposite) = ProcessImageAndOppositeNative(imageEntry);
                    // Either tuple item may be null: nothing is forwarded without an opposite, and
                    // an image already emitted in an earlier pair is not emitted again.
                    ForwardPair((output, outputOpposite));
                }
                else
                {
                    // ProcessImage returns either a new widened image or the input with an extra
                    // claim, so releasing the input here is balanced in both cases.
                    IImageInfo output = ProcessImage(input);
                    input.Release();
                    ForwardDataObject(output);
                }
            }
            else // ImageStack
            {
                if (_params.PadMode == ProjectionPaddingMode.OppositeProjectionConsolidation)
                {
                    ProcessImageStackOpposite(dataObject as IImageStack<float, IProjectionImage<float>>);
                }
                else
                {
                    // The dynamic cast lets the runtime bind the generic ProcessImageStack to the
                    // stack's actual slice type.
                    ProcessImageStack((dynamic)dataObject);
                }
            }
        }

        protected override async Task<bool> InitActionAsync(object dataObject)
        {
            try
            {
                //extract image/projection to extract geometry information
                dynamic imageIn = dataObject as IImage<float> ?? MiscStaticTools.ExtractFirstSliceFromStack((dynamic)dataObject);
                var imageWidth = imageIn.Width;

                // Without a ROI the geometry cannot be derived, and returning false rejects
                // initialisation.
                if (imageIn.Roi == null) return false; // image ignored, rejected
                ProjectionMatrixStorage matrixStorage = await this.GetProjectionMatrixStorageAsync(GetCancellationToken()); //Caching Or loading
                if (matrixStorage == null)
                {
                    GetCancellationToken().ThrowIfCancellationRequested();
                    OnError(new DataProcessingException("ProcessImage: Initialize failed (matrixStorage is null)"),
                        LogLevel.ERROR, GetTranslator().GENERAL_METADATA_MISSING);
                    return false;
                }

                // Falls back to the ROI width when the image carries no OriginalRadiatedWidth
                // metadata.
                int originalRadiatedWidth = GetMetaData("OriginalRadiatedWidth", imageIn.GetMetaDataIndex("OriginalRadiatedWidth"), imageIn.Roi.Width);

                // Determine rotation center (at the mid plane) to translate projections
                var rotCenterUV = this.GetRotationCenter(matrixStorage, originalRadiatedWidth);
                var midPlane = matrixStorage.GetMidPlaneZPosition();
                // The first two rotation-centre coordinates plus the mid-plane z form the 3D point
                // that StoreImageAccordingToProjAngle and GetCentralU project, so both depend on
                // this being set here.
                _rotCenterAtMidPlane = new double[3] { rotCenterUV[0], rotCenterUV[1], midPlane };
                _symmAxis = matrixStorage.GetSymmetryAxis();

                if (_params.NewWidth == 0)
                {
                    // NewWidth 0 means auto, rounded up to a power of two. Width 1000:
                    // log2(1000.5) ≈ 9.97 truncates to 9, and 512 is too small, so the result is
                    // 1024; width 1024 stays 1024.
                    int newWidth = 1 << (int)(Math.Log(imageWidth + 0.5) / Math.Log(2));
                    if (newWidth < imageWidth) newWidth *= 2;
                    _params.NewWidth = newWidth;
                }
                // Opposite mode forces NewWidth to at least twice the image width. For example, a
                // width of 1000 auto-rounded to 1024 becomes 2000.
                if (_params.PadMode == ProjectionPaddingMode.OppositeProjectionConsolidation && _params.NewWidth < 2 * imageIn.Width)
                    _params.NewWidth = 2 * imageIn.Width;

                Logger.Info("Detruncation NewWidth = {0}", _params.NewWidth);
                // Integer count of pixels added on one side: NewWidth 1024 with ROI width 800
                // gives 112.
                int totalPadLength = (_params.NewWidth - imageIn.Roi.Width) / 2; //how many Pixels are there for Slope and linear?
                switch (_params.PadMode)
                {
                    // A LinearLength of 0, or one above three quarters of the pad, is replaced by
                    // floor(0.75 × pad); with pad 112 that is 84.
                    case ProjectionPaddingMode.LinearAndConstant:
                    case ProjectionPaddingMode.LinearAndRampUp:
                        float? expectedLinearLength = totalPadLength * 0.75f;
                        if (_params.LinearLength == 0 || _params.LinearLength > expectedLinearLength) //auto-detect
                        {
                            _params.LinearLength = (int)Math.Floor(totalPadLength * 0.75f);
                            Logger.Info("Updated Parameter: LinearLength = {0}, TotalPadLength = {1}", _params.LinearLength, totalPadLength);
                        }
                        break;
                    // RampUp only caps LinearLength at the pad length and otherwise keeps the
                    // configured value, including 0.
                    case ProjectionPaddingMode.RampUp:
                        if (_params.LinearLength > totalPadLength)
                            _params.LinearLength = totalPadLength;
                        break;
                    // All other modes, including opposite mode, run with LinearLength 0.
                    default:
                        _params.LinearLength = 0;
                        break;
                }

                // In opposite mode the wrapper is built with PaddingModeLinear instead of the
                // configured mode, and images reach it only through ProcessOppositeImages.
                if (_params.PadMode == ProjectionPaddingMode.OppositeProjectionConsolidation)
                {
                    //make sure here the wrapper does not do detruncation (on collated image)
                    _detruncationWrapper = new DetruncationWrapper(ProjectionPaddingMode.PaddingModeLinear, _params.NewWidth,
                        _params.LinearLength, _params.SlopeLength, totalPadLength, _params.SlopeEdgeFactor);
                }
                else
                {
                    _detruncationWrapper = new DetruncationWrapper(_params.PadMode, _params.NewWidth,
                        _params.LinearLength, _params.SlopeLength, totalPadLength, _params.SlopeEdgeFactor);
                }

                return true;
            }
            catch (Exception ex)
            {
                // Errors are reported only when GetExceptionsWithoutCancellation returns
                // something; either way initialisation fails.
                var reportExceptions = MiscStaticTools.GetExceptionsWithoutCancellation(ex);
                if (reportExceptions != null)
                {
                    OnError(reportExceptions, LogLevel.ERROR, GetTranslator().GENERAL_INITIALIZATION);
                }

                return false;
            }
        }

        protected override void FinishAction()
        {
            if (_params.PadMode == ProjectionPaddingMode.OppositeProjectionConsolidation)
            {
                List<IProjectionImage<float>> outSlices = new List<IProjectionImage<float>>();
                // Iterates a copy because ProcessImageAndOppositeNative removes entries from
                // _remainingImages while the loop runs.
                var remaining = new Dictionary<int, ImageStorageEntry>(_remainingImages);
                foreach (var remainingEntry in remaining)
                {
                    Logger.Info($"Trying Remain {remainingEntry.Value.Image.Index}");
                    // Each pending image gets one more pairing attempt against all stored angles,
                    // including images that arrived after it.
                    var (processedImage, processedOpp) = ProcessImageAndOppositeNative(remainingEntry.Value);
                    if (processedImage != null)
                    {
                        Logger.Info($"Processed {processedImage.Index}");
                        outSlices.Add(processedImage);
                    }
                    if (processedOpp != null)
                    {
                        Logger.Info($"Processed {processedOpp.Index}");
                        outSlices.Add(processedOpp);
                    }
                }

                //fast path if there are no images
                if (outSlices.Any())
                {
                    // Outputs paired in this pass are forwarded together as one stack.
                    var newStack = new BasicImageStack<float, ProjectionImage<float>, IProjectionImage<float>>(outSlices, false);
                    ForwardDataObject(newStack);
                }

                // Images still without an opposite are forwarded as their original images. The
                // stack takes its width and height from the first pending image.
                if (_remainingImages.Count > 0)
                {
                    Logger.Warn($"Found {_remainingImages.Count} projections without opposite:");
                    var incompleteImages = new BasicImageStack<float, ProjectionImage<float>, IProjectionImage<float>>(_remainingImages.Values.First().Image.Width, _remainingImages.Values.First().Image.Height, _remainingImages.Count);
                    int index = 0;
                    foreach (var remainingPair in _remainingImages)
                    {
                        Logger.Info($"Key: {remainingPair.Key} Index: {remainingPair.Value.Image.Index} Angle: {remainingPair.Value.ProjAngle}");
                        incompleteImages.SetSlice(index, remainingPair.Value.Image, true);
                        index++;
                    }
                    Logger.Warn("Forwarding incomplete Projections");
                    ForwardDataObject(incompleteImages);
                }
            }

            // Cleanup runs in every mode; the release loop balances the Claim taken when each
            // image entered _angleStorage, which is never pruned during the run.
            MiscStaticTools.SafeDispose(ref _detruncationWrapper);
            foreach (var entries in _angleStorage.Values)
            {
                foreach (var entry in entries)
                {
                    entry.Image.Release();
                }
            }
        }

        private void ProcessImageStack<TSliceType>(IImageStack<float, TSliceType> imagestack)
            where TSliceType : class
        {
            // Input stack contains the slices that are corrected (which shall be output)
            // There may be other slices as well, e.g. for spearhead correction. Those slices have no RowMask, and should not be output
            List<TSliceType> outSlices = new List<TSliceType>();

            // Row masks are gathered from the input slices' metadata before any new slices are
            // created.
            int[][,] rowMask = imagestack.ConsolidateRowMask(GetMetaData<int[,]>);
            int shift = 0;
            foreach (TSliceType slice in imagestack.GetSlices())
            {
                IProjectionImage<float> image = slice as IProjectionImage<float>;
                double padLength = (_params.NewWidth - image.Roi.Width) / 2d;
                // The shift moves the ROI start to floor(pad): NewWidth 1024 and ROI width 800 at
                // X 10 give pad 112 and shift 102. Each slice's matrix gets its own shift, while
                // ProcessStack receives the value from the last slice.
                shift = (int)Math.Floor(padLength) - image.Roi.X;

                TSliceType newSlice = CreateOutputImage(image, _params.NewWidth, shift) as TSliceType;
                outSlices.Add(newSlice);
            }

            IImageStack<float, TSliceType> newStack = imagestack.Create(outSlices, false);

            // Source and destination stay locked for the whole native call; the input stack is
            // released only after the new one is forwarded.
            using (var src = imagestack.Lock())
            {
                using (var dest = newStack.Lock())
                {
                    _detruncationWrapper.ProcessStack(src, dest, rowMask, shift);
                }
            }

            Logger.Info(string.Format("Detruncation Shift {0}", shift));
            ForwardDataObject(newStack);
            imagestack.Release();
        }

        /// <summary>
        /// Processes a stack by pairing each projection with its opposite projection.
        /// </summary>
        /// <param name="imagestack"></param>
        private void ProcessImageStackOpposite(IImageStack<float, IProjectionImage<float>> imagestack)
        {
            // Slices are stored and paired in order, so a slice can pair with an earlier one in
            // the same stack or from earlier inputs; unpaired slices wait for later inputs or
            // FinishAction.
            List<IProjectionImage<float>> outSlices = new List<IProjectionImage<float>>();
            foreach (IProjectionImage<float> image in imagestack.GetSlices())
            {
                var imageEntry = StoreImageAccordingToProjAngle(image);
                var (outputImage, outputOppositeImage) = ProcessImageAndOppositeNative(imageEntry);
                if (outputImage != null)
                    outSlices.Add(outputImage);
                if (outputOppositeImage != null)
                    outSlices.Add(outputOppositeImage);
            }
            Logger.Debug($"Processed Stack, outSlices.Count {outSlices.Count}");
            // Each slice kept in storage was claimed by StoreImageAccordingToProjAngle before this
            // release.
            imagestack.Release();

            //fast path if there are no images
            if (outSlices.Any())
            {
                // Create new object
                var newStack = imagestack.Create(outSlices, false);
                ForwardDataObject(newStack);
            }
        }


        private IImageInfo ProcessImage(IImageInfo input)
        {
            IProjectionImage<float> imageIn = input as IProjectionImage<float>;
            if (_detruncationWrapper != null)
            {
                // Uses the same rule as the stack path: the ROI start moves to floor((NewWidth −
                // ROI width) / 2).
                double padLength = (_params.NewWidth - imageIn.Roi.Width) / 2d;
                var shift = (int)Math.Floor(padLength) - imageIn.Roi.X;

                int rowMaskKey = imageIn.GetMetaDataIndex("RowMask");
                // A missing RowMask entry yields null, which is passed to the wrapper as is.
                var rowMask = GetMetaData("RowMask", rowMaskKey, (int[,])null);

                IImage<float> output = CreateOutputImage(imageIn, _params.NewWidth, shift);
                Logger.Info($"Detruncation Shift {shift}");

                // The output goes by ref, so the wrapper may replace the image that is returned.
                _detruncationWrapper.ProcessImage(imageIn, rowMask, ref output, shift);

                return output;
            }
            else
            {
                Logger.Error("Something bad has happend, the detruncation wrapper == null! Returning input image");
                // The extra claim offsets the caller's Release of the input, which is returned in
                // place of a widened image.
                imageIn?.Claim();
                return imageIn;
            }
        }

        /// <summary>
        /// Store the Image into our structures and calculate the angle
        /// </summary>
        /// <param name="imageIn">Input image.</param>
        /// <returns>Angle Storage Object</returns>
        private ImageStorageEntry StoreImageAccordingToProjAngle(IProjectionImage<float> imageIn)
        {
            //claim - here already to ensure the image is always in memory once it is in our structures
            imageIn?.Claim();

            //determine the projection angle of the image center
            double projAngle = imageIn.ProjectionMatrix.GetProjectionAngle(_rotCenterAtMidPlane);

            // AngleLookup:
            // 0 - 359, floor take angle because we expect angle difference of 180 +-
            int projAngleDeg = (int)(projAngle * (180 / Math.PI) % 360);

            //calculate theoretical on-line values
            (var onlineValuesEntry, int roundedSourcePos) = GetCentralU(imageIn.ProjectionMatrix, imageIn.Height);

            //create entry and fill with values and add to list
            ImageStorageEntry entry = new ImageStorageEntry(imageIn, projAngle)
            {
                CentralU = onlineValuesEntry,
                V0 = roundedSourcePos
            };
            
            //store in global
            _remainingImages.Add(imageIn.Index, entry);

            // Entries go into a bucket keyed by the whole degree of the angle, truncated toward
            // zero (3.5 rad ≈ 200.5° gives key 200), and FindOpposite searches these buckets. The
            // entry was already added to _remainingImages under the image Index, where a repeated
            // Index makes Dictionary.Add throw.
            if (_angleStorage.TryGetValue(projAngleDeg, out var list))
            {
                //Angle exists
                list.Add(entry);
            }
            else
            {
                var newList = new List<ImageStorageEntry>();
                newList.Add(entry);
                _angleStorage.Add(projAngleDeg, newList);
            }

            // The returned entry is the same object held in both dictionaries, so removing it from
            // _remainingImages marks it emitted while it stays findable as an opposite.
            return entry;
        }
        
        private (IProjectionImage<float>, IProjectionImage<float>) ProcessImageAndOppositeNative(ImageStorageEntry imageEntry)
        {
            // Looks up the stored entry nearest to ProjAngle + π; without one nothing is produced
            // and the image stays pending.
            var oppEntry = FindOpposite(imageEntry.ProjAngle); //ProjAngle

            IProjectionImage<float> outputImage = null;
            IProjectionImage<float> outputOppositeImage = null;
            if (oppEntry != null)
            {
                // Each image is placed so its own central column lands at center; d = CentralU[V0]
                // − Roi.X is that column's distance from the ROI start. Example with NewWidth 2048
                // (center 1024): an image at Roi.X 0, width 1000, CentralU 400 gives imageRight
                // 624 and image2Right 1424. An opposite at Roi.X 50, width 900, CentralU 650 (d
                // 600) gives imageLeft 424 and image2Left 1624.
                int center = _params.NewWidth / 2;

                //We expect the assignment to be ok (Right/Left)
                int imageRight = center - (imageEntry.CentralU[imageEntry.V0] - imageEntry.Image.Roi.X);
                int image2Right = center + (imageEntry.CentralU[imageEntry.V0] - imageEntry.Image.Roi.X);

                int imageLeft = center - (oppEntry.CentralU[oppEntry.V0] - oppEntry.Image.Roi.X);
                int image2Left = center + (oppEntry.CentralU[oppEntry.V0] - oppEntry.Image.Roi.X);

                // Continuing the example, the output ROI runs from 1624 − 900 = 724 to 624 + 1000
                // = 1624 (width 900), and the opposite's ROI runs from 1424 − 1000 = 424 to 424 +
                // 900 = 1324 (width 900).
                int outputImagePos = image2Left - oppEntry.Image.Roi.Width;
                int outputCopyImagePos = imageRight + imageEntry.Image.Roi.Width;

                int outputOppositeFirstCopyPos = image2Right - imageEntry.Image.Roi.Width;
                int outputOppositeSecondCopyPos = imageLeft + oppEntry.Image.Roi.Width;

                // The matrix shift center − CentralU[V0] (1024 − 400 = 624 in the example) moves
                // the central column to center, matching where the ROI arithmetic placed it.
                outputImage = CreateOutputImage(imageEntry.Image, _params.NewWidth, center - imageEntry.CentralU[imageEntry.V0], outputImagePos,
                    outputCopyImagePos - outputImagePos);
                outputOppositeImage = CreateOutputImage(oppEntry.Image, _params.NewWidth, center - oppEntry.CentralU[oppEntry.V0], outputOppositeFirstCopyPos,
                    outputOppositeSecondCopyPos - outputOppositeFirstCopyPos);

                int rowMaskKey = imageEntry.Image.GetMetaDataIndex("RowMask");
                var rowMask = GetMetaData("RowMask", rowMaskKey, (int[,])null);

                int oppRowMaskKey = oppEntry.Image.GetMetaDataIndex("RowMask");
                var oppRowMask = GetMetaData("RowMask", oppRowMaskKey, (int[,])null);

                // All four images stay locked for the single native call that fills both outputs
                // from both inputs.
                using (var imgLock = imageEntry.Image.Lock())
                {
                    using (var outputImageLock = outputImage.Lock())
                    {
                        using (var imgOppLock = oppEntry.Image.Lock())
                        {
                            using (var outputOppLock = outputOppositeImage.Lock())
                            {
                                _detruncationWrapper.ProcessOppositeImages(imgLock, rowMask, imageEntry.CentralU[imageEntry.V0], imgOppLock, oppRowMask, oppEntry.CentralU[oppEntry.V0], outputImageLock, outputOppLock);
                            }
                        }
                    }
                }
                //PROCESS OUTPUT
                if (_remainingImages.ContainsKey(imageEntry.Image.Index))
                {
                    // Only a still-pending image is emitted; an image already forwarded in an
                    // earlier pair is used as input again, but its output is set to null.
                    _remainingImages.Remove(imageEntry.Image.Index);
                    // OldImageRoi records where the original ROI sits in the widened image: at
                    // imageRight for this image and at imageLeft for the opposite.
                    outputImage.SetMetaDataIndex("OldImageRoi", SetMetaData("OldImageRoi",
                        new BasicRoi((int)imageRight, imageEntry.Image.Roi.Y, imageEntry.Image.Roi.Width, imageEntry.Image.Roi.Height), false));
                }
                else
                {
                    outputImage = null;
                }

                if (_remainingImages.ContainsKey(oppEntry.Image.Index))
                {
                    _remainingImages.Remove(oppEntry.Image.Index);
                    outputOppositeImage.SetMetaDataIndex("OldImageRoi", SetMetaData("OldImageRoi",
                        new BasicRoi((int)imageLeft, oppEntry.Image.Roi.Y, oppEntry.Image.Roi.Width, oppEntry.Image.Roi.Height), false));
                }
                else
                {
                    outputOppositeImage = null;
                }
            }

            return (outputImage, outputOppositeImage);
        }

        private ImageStorageEntry FindOpposite(double angleRad)
        {
            // The cast truncates before the modulo: 0.3 rad + π ≈ 197.19° gives key 197. Buckets
            // 196 to 198 are searched to absorb truncation and pairs that are not exactly 180°
            // apart.
            int oppAngleDeg = (int)((angleRad + Math.PI) * (180 / Math.PI)) % 360;
            int[] keyNeighborhood = new int[] { oppAngleDeg - 1, oppAngleDeg, oppAngleDeg + 1 };
            List<ImageStorageEntry> possibleEntries = new List<ImageStorageEntry>();
            foreach (var key in keyNeighborhood)
            {
                if (_angleStorage.TryGetValue(key, out var angleStorageEntries))
                {
                    possibleEntries.AddRange(angleStorageEntries);
                }
            }
            
            //If no image fits dont return an opposite
            if (!possibleEntries.Any())
                return null;

            // Among the candidates, the entry whose stored radians are closest to (angle + π) mod
            // 2π wins; on a tie the earlier entry is kept because the comparison is strict.
            ImageStorageEntry bestMatch = possibleEntries.First();
            double oppAngleShifted = (angleRad + Math.PI) % (2 * Math.PI); // 0 to 2*PI
            foreach (var entry in possibleEntries)
            {
                if (Math.Abs(oppAngleShifted - entry.ProjAngle) < Math.Abs(oppAngleShifted - bestMatch.ProjAngle))
                    bestMatch = entry;
            }

            return bestMatch;
        }

        private (int[] centralU, int v0) GetCentralU(IProjectionMatrix projMat, int height)
        {
            // Walks the rotation axis through the mid-plane centre along the symmetry axis and
            // projects it into each row.
            var center = new DenseVector(_rotCenterAtMidPlane);
            var symmVector = new DenseVector(new double[3] { _symmAxis[0], _symmAxis[1], _symmAxis[2] });
            // The projected centre's v, truncated, becomes the reference row; for example, v 511.8
            // gives row 511.
            double[] centerProj = projMat.ProjectAndNormalize(_rotCenterAtMidPlane);

            //round the thing
            int centralVerticalPos = (int)centerProj[1];
            int[] centralU = new int[height];

            for (int row = 0; row < height; row++)
            {
                // Row r uses the axis point offset by (v0 − r) along the symmetry axis, so row v0
                // projects the centre itself and each row above or below steps one axis unit; only
                // the projected u is kept, truncated.
                var sourcePos = center + (centralVerticalPos - row) * symmVector;
                var interp = projMat.ProjectAndNormalize(sourcePos.Values);
                centralU[row] = (int)interp[0];
            }

            // The clamp is applied after the loop, so it changes only the returned row index used
            // for CentralU lookups.
            if (centralVerticalPos > height) centralVerticalPos = height - 1;
            return (centralU, centralVerticalPos);
        }

        private void ForwardPair((IProjectionImage<float>, IProjectionImage<float>) tuple)
        {
            if (tuple.Item1 != null)
            {
                ForwardDataObject(tuple.Item1);
            }
            if (tuple.Item2 != null)
            {
                ForwardDataObject(tuple.Item2);
            }
        }

        /// <summary>
        /// Creates the output image.
        /// </summary>
        /// <param name="imageIn">the input image.</param>
        /// <param name="width">the new width.</param>
        /// <param name="shift"> projection space shift.</param>
        /// <param name="roiX">x position of the new roi.</param>
        /// <param name="roiWidth">width of the new roi (0: up to the image border).</param>
        /// <returns>new image, same type as in.</returns>
        private IProjectionImage<float> CreateOutputImage(IProjectionImage<float> imageIn, int width, float shift, int roiX = 0, int roiWidth = 0)
        {
            // The shallow conversion supplies a projection image that then gets the new width and
            // a buffer of its own through Allocate.
            IProjectionImage<float> output = ImageGenericConverter.ConvertImageShallow<float, float>(imageIn) as IProjectionImage<float>;
            output.Width = width;
            output.Allocate();
            
            // The matrix is rebuilt as a new ProjectionMatrix from a row-major array, so
            // Translate(shift, 0) changes only the output's matrix.
            output.ProjectionMatrix = new ProjectionMatrix(imageIn.ProjectionMatrix.GetMatrix().ToRowMajorArray());
            output.ProjectionMatrix.Translate(shift, 0);
            // A roiWidth of 0 means up to the right border: width 2048 with roiX 624 gives 1424.
            if (roiWidth == 0) roiWidth = width - roiX;
            if (imageIn.Roi == null)
                output.Roi = new BasicRoi(roiX, 0, roiWidth, imageIn.Height);
            else
                output.Roi = new BasicRoi(imageIn.Roi) { X = roiX, Width = roiWidth };

            // The row mask holds a start and end column per row: rows inside the ROI span the ROI,
            // and other rows get start = Width and end = 0, an empty range.
            int[,] rowMask = new int[output.Height, 2];

            for (int row = 0; row < output.Height; row++)
            {
                if (row >= output.Roi.Y && row < output.Roi.Y + output.Roi.Height)
                {
                    rowMask[row, 0] = output.Roi.X;
                    rowMask[row, 1] = output.Roi.X + output.Roi.Width;
                }
                else
                {
                    rowMask[row, 0] = output.Width;
                    rowMask[row, 1] = 0;
                }
            }
            // The mask is registered as metadata and its index is stored on the image, so RowMask
            // lookups on the output find this mask.
            int rowMaskMetaData = SetMetaData("RowMask", rowMask, false);
            output.SetMetaDataIndex("RowMask", rowMaskMetaData);

            // The original width and height record the input size before widening.
            output.OriginalWidth = imageIn.Width;
            output.OriginalHeight = imageIn.Height;

            return output;
        }

        /// <summary>
        /// Adapt mask by calculating the borders in projection space 
        /// </summary>
        /// <param name="projMat">The proj matrix.</param>
        /// <param name="radius">The radius.</param>
        /// <param name="left">The left.</param>
        /// <param name="right">The right.</param>
        private void FindBorders(ProjectionMatrix projMat, int radius, out float left, out float right)
        {
            // Computes the horizontal image extent of a circle of the given radius in the z = 0
            // plane. Closed-form expressions from the first and third matrix rows give four
            // candidate points on the circle, whose projected u coordinates bound the result.
            double P11 = projMat.At(0, 0);
            double P11s = P11 * P11;

            double P12 = projMat.At(0, 1);
            double P12s = P12 * P12;

            double P13 = projMat.At(0, 2);
            double P13s = P13 * P13;

            double P14 = projMat.At(0, 3);
            double P14s = P14 * P14;

            double P21 = projMat.At(1, 0);
            double P21s = P21 * P21;

            double P22 = projMat.At(1, 1);
            double P22s = P22 * P22;

            double P23 = projMat.At(1, 2);
            double P23s = P23 * P23;

            double P24 = projMat.At(1, 3);
            double P24s = P24 * P24;

            double P31 = projMat.At(2, 0);
            double P31s = P31 * P31;

            double P32 = projMat.At(2, 1);
            double P32s = P32 * P32;

            double P33 = projMat.At(2, 2);
            double P33s = P33 * P33;

            double P34 = projMat.At(2, 3);
            double P34s = P34 * P34;

            int radiusS = radius * radius;

            // a and b are shared factors; the ± square-root pairs give two x candidates (left1,
            // left2) and two y candidates (right1, right2).
            double a = radius / (P11s * P34s - 2 * P11 * P14 * P31 * P34 + P12s * P34s - 2 * P12 * P14 * P32 * P34 + P14s * P31s + P14s * P32s);
            double b = -P11s * P32s * radiusS + P11s * P34s + 2 * P11 * P12 * P31 * P32 * radiusS - 2 * P11 * P14 * P31 * P34 - P12s * P31s * radiusS + P12s * P34s - 2 * P12 * P14 * P32 * P34 + P14s * P31s + P14s * P32s;

            double left1 = a * (radius * (P11 * P32 - P12 * P31) * (P12 * P34 - P14 * P32) + Math.Sqrt((P11 * P34 - P14 * P31) * (P11 * P34 - P14 * P31) * b));
            double left2 = a * (radius * (P11 * P32 - P12 * P31) * (P12 * P34 - P14 * P32) - Math.Sqrt((P11 * P34 - P14 * P31) * (P11 * P34 - P14 * P31) * b));
            double right1 = a * (radius * (P11 * P32 - P12 * P31) * (P11 * P34 - P14 * P31) + Math.Sqrt((P12 * P34 - P14 * P32) * (P12 * P34 - P14 * P32) * b));
            double right2 = a * (radius * (P11 * P32 - P12 * P31) * (P11 * P34 - P14 * P31) - Math.Sqrt((P12 * P34 - P14 * P32) * (P12 * P34 - P14 * P32) * b));

            // Each candidate is completed onto the circle with the positive square root for the
            // other coordinate, then projected and dehomogenised by its third component.
            double[] p1 = new double[3] { left1, Math.Sqrt(radiusS - left1 * left1), 0 };
            double[] back1 = projMat.Project(p1);
            double pos1 = back1[0] / back1[2];

            double[] p2 = new double[3] { left2, Math.Sqrt(radiusS - left2 * left2), 0 };
            double[] back2 = projMat.Project(p2);
            double pos2 = back2[0] / back2[2];

            double[] p3 = new double[3] { Math.Sqrt(radiusS - right1 * right1), right1, 0 };
            double[] back3 = projMat.Project(p3);
            double pos3 = back3[0] / back3[2];

            double[] p4 = new double[3] { Math.Sqrt(radiusS - right2 * right2), right2, 0 };
            double[] back4 = projMat.Project(p4);
            double pos4 = back4[0] / back4[2];

            // The smallest and largest of the four projected columns become left and right.
            var arr = new float[4] { (float)pos1, (float)pos2, (float)pos3, (float)pos4 };
            left = arr.Min();
            right = arr.Max();
        }
        #endregion
    }
}
