/*
 * Receives single images or image stacks and runs the configured list of filter operations on
 * them, in configuration order, before forwarding the result. FilterDataObject admits only objects
 * whose image, or first stack slice, has ushort or float pixels. For stacks, size-changing
 * operations build a new stack slice by slice, and all others work in place on a locked stack.
 * Single images pass through every operation in turn. Initialize must run first: it sets the
 * parameters, the wrapper, the XML text handed to the external filter and the flag that limits the
 * first-image ROI update to one object. FinishAction and Dispose release the wrapper.
 */
namespace Evvovik.DataProcessing.Plugins.ImageFilterCorrector
{
    using Base.ComponentTypes;
    using Base.DataTypes;
    using Base.Interfaces;
    using Microsoft.CSharp.RuntimeBinder;
    using System;
    using System.Collections.Generic;
    using System.Xml.Linq;
    using Tools.CommonUtils;
    using Tools.DPMetaDataStorage;

    /// <summary>
    ///     Runtime Component applying filters to Calibrated and Offset Corrected Image Stack and forwarding result to following
    ///     components
    /// </summary>
    [DPComponent(ComponentType = typeof(ImageFilterCorrector), ReqVersion = 1, OverwritesInput = true, AcceptImageStack = true)]
    public class ImageFilterCorrector : BasicDPComponentTQ, ICorrector
    {
        /// <summary>
        ///     ImageCorrectorWrapper.
        /// </summary>
        private ImageFilterCorrectorWrapper _imcWrapper;

        /// <summary>
        /// Holds the whole XML configuration text captured in Initialize; the EXTERNAL operation
        /// passes it unchanged to the wrapper.
        /// </summary>
        private string _nativeParams;

        /// <summary>
        ///     Specifies the allowed filter operations for this corrector
        /// </summary>
        private ImageFilterCorrectorParameter _params;

        /// <summary>
        ///     Switch to track if First Image Roi has already been set
        /// </summary>
        private bool _roiSet;

        /// <summary>
        ///     Initialize an imagefilter corrector
        /// </summary>
        /// <param name="name">Name of the component instance</param>
        /// <param name="xmlConfig">configuration</param>
        /// <param name="globalMetaData">Metadata</param>
        public override void Initialize(string name, XElement xmlConfig, DPMetaDataStorage globalMetaData)
        {
            base.Initialize(name, xmlConfig, globalMetaData);
            _params = DeserializeParams<ImageFilterCorrectorParameter>(xmlConfig, true);

            // Clearing the flag lets the first object after each initialization update the
            // FirstImageROI metadata again.
            _roiSet = false;

            // Releases any wrapper left from an earlier Initialize call before a new one is
            // created, so repeated initialization does not keep the old instance alive.
            MiscStaticTools.SafeDispose(ref _imcWrapper);
            _imcWrapper = new ImageFilterCorrectorWrapper();

            _nativeParams = xmlConfig.ToString();
            OnInitialized();
        }

        /// <summary>
        ///     Dispose all Members
        /// </summary>
        /// <param name="disposing">dispose</param>
        protected override void Dispose(bool disposing)
        {
            // The disposing argument is not consulted; the wrapper is released on every call.
            DisposeMembers();
            GC.SuppressFinalize(this);
        }

        protected override FilterDataObjectResultType FilterDataObject(object dataObject)
        {
            // Objects that are not IImageInfo are treated as stacks, and their first slice is
            // taken through dynamic dispatch. Only ushort or float pixel types lead to processing;
            // every other object is omitted.
            var image = dataObject as IImageInfo ?? MiscStaticTools.ExtractFirstSliceFromStack((dynamic) dataObject);
            return image is IImage<ushort> || image is IImage<float>
                ? FilterDataObjectResultType.PROCESSOBJECT
                : FilterDataObjectResultType.OMIT_OBJECT;
        }

        protected override void ProcessDataObjectAction(object dataObject)
        {
            // Stacks are forwarded inside ProcessImageStack. Single images run with
            // allowedToRelease true, so images replaced by Cut can be released along the way, and
            // the result is forwarded here.
            if (dataObject.IsImageStack())
                ProcessImageStack((dynamic) dataObject);
            else
            {
                // The dynamic argument selects the generic two-argument ProcessImage overload for
                // the runtime pixel type.
                var result = ProcessImage((dynamic) dataObject, true);
                ForwardDataObject(result);
            }
        }

        /// <summary>
        ///     Dispose all pointer types
        /// </summary>
        private void DisposeMembers()
        {
            MiscStaticTools.SafeDispose(ref _imcWrapper);
        }

        /// <summary>
        ///     Process Image Stack and Forward Resulting Stack
        /// </summary>
        /// <param name="imagestack">Image Stack</param>
        private void ProcessImageStack<T, TSliceType>(IImageStack<T, TSliceType> imagestack)
        {
            if (typeof(T) != typeof(float) && typeof(T) != typeof(ushort))
            {
                Logger.Warn("Unknown datatype in stack encountered, not doing anything");
                return;
            }
            // The local is reassigned whenever a size-changing operation returns a new stack, so
            // each later operation acts on the latest stack.
            IImageStack<T, TSliceType> stack = imagestack;
            foreach (var op in _params.Operation)
            {
                // Operations that change image dimensions need a newly built stack; all others
                // modify the existing stack in place. Any operation missing from both groups is
                // skipped silently.
                switch (op.Operation)
                {
                    case FilterOperation.ROTATE90:
                    case FilterOperation.TRANSPOSE:
                    case FilterOperation.CUT:
                    case FilterOperation.ORIGINALSIZE:
                        stack = ProcessStackWithOutput(stack, op);
                        break;

                    case FilterOperation.IDENTITY:
                    case FilterOperation.ROTATE180:
                    case FilterOperation.FLIPLEFTRIGHT:
                    case FilterOperation.FLIPUPDOWN:
                    case FilterOperation.POWER:
                    case FilterOperation.MEDIANFILTER_1D_HORIZONTAL:
                    case FilterOperation.MEDIANFILTER_1D_VERTICAL:
                    case FilterOperation.MEDIANFILTER:
                    case FilterOperation.SALTPEPPER:
                    case FilterOperation.Laplacian:
                    case FilterOperation.SobelHorizontal:
                    case FilterOperation.SobelVertical:
                    case FilterOperation.UnsharpMask:
                    case FilterOperation.AdaptiveUnsharpMask:
                    case FilterOperation.StdDevStatistics:
                    case FilterOperation.EXTERNAL:
                        ProcessStackInplace(stack, op);
                        break;
                }
            }


            // Runs once per initialization. The metadata is only overwritten when a FirstImageROI
            // entry already exists and differs from the first slice's ROI; when none exists,
            // nothing is stored, but the flag is still set.
            if (!_roiSet)
            {
                var img = (IImageInfo) MiscStaticTools.ExtractFirstSliceFromStack(stack);
                var fROI = GetMetaData("FirstImageROI", -1, (IRoi) null);
                if (fROI != null)
                {
                    if (!fROI.Equals(img.Roi))
                    {
                        SetMetaData("FirstImageROI", img.Roi);
                    }
                }
                _roiSet = true;

            }

            // May forward a different stack object than the one received if a size-changing
            // operation ran.
            ForwardDataObject(stack);
        }

        /// <summary>
        /// Sends each slice through the single-operation ProcessImage with allowedToRelease false,
        /// so input slices are not released here, and builds a new stack of the same type from the
        /// results.
        /// </summary>
        private IImageStack<T, TSliceType> ProcessStackWithOutput<T, TSliceType>(IImageStack<T, TSliceType> imagestack, ImageFilter op)
        {
            List<TSliceType> sliceList = new List<TSliceType>();
            foreach (TSliceType stackSliceIn in imagestack.GetSlices())
            {
                dynamic sliceOut = ProcessImage((dynamic) stackSliceIn, op, false);
                sliceList.Add(sliceOut);
            }

            return imagestack.Create(sliceList, false);
        }

        private void ProcessStackInplace<T, TSliceType>(IImageStack<T, TSliceType> imagestack, ImageFilter op)
        {
            // The lock yields a pixel accessor over the whole stack for the wrapper calls. It is
            // disposed at the end of the using block, before the ROIs are adjusted.
            using (dynamic stackLock = imagestack.Lock())
            {
                switch (op.Operation)
                {
                    case FilterOperation.ROTATE90:
                    case FilterOperation.TRANSPOSE:
                    case FilterOperation.CUT:
                    case FilterOperation.ORIGINALSIZE:
                        // ProcessImageStack sends these operations to ProcessStackWithOutput, so
                        // this branch only logs if it is reached some other way.
                        Logger.Warn("Size Changing operations could not be executed in place");
                        break;
                    // Rotating and flipping act on the pixels of the whole locked stack in one
                    // wrapper call; the slice ROIs are mirrored afterwards in AdaptRoi.
                    case FilterOperation.ROTATE180:
                        _imcWrapper.Rotate180(stackLock);

                        break;
                    case FilterOperation.FLIPLEFTRIGHT:
                        _imcWrapper.FlipLeftRight(stackLock);

                        break;
                    case FilterOperation.FLIPUPDOWN:
                        _imcWrapper.FlipUpDown(stackLock);

                        break;
                    case FilterOperation.Laplacian:
                    case FilterOperation.SobelHorizontal:
                    case FilterOperation.SobelVertical:
                    case FilterOperation.UnsharpMask:
                    case FilterOperation.StdDevStatistics:
                        // Float stacks gather every slice's ROI and filter the whole locked stack
                        // in one wrapper call. The early return skips AdaptRoi, which changes
                        // nothing for these operations.
                        if (typeof(T) == typeof(float))
                        {
                            IRoi[] rois = new IRoi[imagestack.SliceCount];
                            for (int sliceIndex = 0; sliceIndex < imagestack.SliceCount; sliceIndex++)
                            {
                                // The cast goes through dynamic because TSliceType is not
                                // statically known to be IImage<float>.
                                IImage<float> slice = (IImage<float>) (dynamic) imagestack.GetSlice(sliceIndex);
                                rois[sliceIndex] = slice.Roi;
                            }

                            DoFilter(op, (dynamic) stackLock, rois);
                            return;
                        }

                        // For ushort stacks the filter runs slice by slice, and each slice goes
                        // through float conversion in DoFilter<T>.
                        IterateSlices();

                        break;
                    // These operations have no whole-stack path. AdaptiveUnsharpMask is not in the
                    // float list above, so it always runs per slice, even on float stacks.
                    case FilterOperation.POWER:
                    case FilterOperation.MEDIANFILTER:
                    case FilterOperation.SALTPEPPER:
                    case FilterOperation.MEDIANFILTER_1D_HORIZONTAL:
                    case FilterOperation.MEDIANFILTER_1D_VERTICAL:
                    case FilterOperation.AdaptiveUnsharpMask:
                    case FilterOperation.EXTERNAL:
                        IterateSlices();

                        break;
                }

                // Applies the single operation to each slice and writes the result back at the
                // same index. When the filter returned a new object, as the float conversion in
                // DoFilter<T> does, that object is released under this method's name after it is
                // stored.
                void IterateSlices()
                {
                    for (var sliceIndex = 0; sliceIndex < imagestack.SliceCount; sliceIndex++)
                    {
                        var slice = imagestack.GetSlice(sliceIndex);
                        var processedSlice = ProcessImage((dynamic) slice, op, false);
                        imagestack.SetSlice(sliceIndex, processedSlice);
                        if (!ReferenceEquals(slice, (object) processedSlice))
                            (processedSlice as IDPDataObject)?.Release(nameof(ProcessStackInplace));
                    }
                }
            }

            AdaptRoi(imagestack, op);
        }

        /// <summary>
        /// Mirrors each slice's ROI so it stays on the same pixels after a flip or rotation,
        /// clamped at 0. Example: width 100, ROI X 10 and width 30 gives new X = 100 - 10 - 30 =
        /// 60. Other operations leave the ROIs untouched.
        /// </summary>
        private void AdaptRoi<T, TSliceType>(IImageStack<T, TSliceType> stack, ImageFilter op)
        {
            switch (op.Operation)
            {
                case FilterOperation.ROTATE180:
                    foreach (var stackSliceSlice in stack.GetSlices())
                    {
                        var slice = (IImageInfo) stackSliceSlice;
                        IRoi newRoi = new BasicRoi(slice.Roi);
                        newRoi.X = Math.Max(0, slice.Width - slice.Roi.X - slice.Roi.Width);
                        newRoi.Y = Math.Max(0, slice.Height - slice.Roi.Y - slice.Roi.Height);
                        slice.Roi = newRoi;

                    }

                    break;
                case FilterOperation.FLIPLEFTRIGHT:
                    foreach (var stackSliceSlice in stack.GetSlices())
                    {
                        var slice = (IImageInfo) stackSliceSlice;
                        IRoi newRoi = new BasicRoi(slice.Roi);
                        newRoi.X = Math.Max(0, slice.Width - slice.Roi.X - slice.Roi.Width);
                        slice.Roi = newRoi;
                    }

                    break;
                case FilterOperation.FLIPUPDOWN:
                    foreach (var stackSliceSlice in stack.GetSlices())
                    {
                        var slice = (IImageInfo) stackSliceSlice;
                        IRoi newRoi = new BasicRoi(slice.Roi);
                        newRoi.Y = Math.Max(0, slice.Height - slice.Roi.Y - slice.Roi.Height);
                        slice.Roi = newRoi;
                    }

                    break;
            }
        }

        /// <summary>
        /// Chains every configured operation, with each result feeding the next, then applies the
        /// same one-time FirstImageROI rule as the stack path, using the final image's ROI.
        /// </summary>
        private IImage<T> ProcessImage<T>(IImage<T> imageIn, bool allowedToRelease) where T : IComparable
        {
            IImage<T> result = imageIn;
            foreach (var op in _params.Operation)
                result = ProcessImage(result, op, allowedToRelease);

            if (!_roiSet)
            {
                var fROI = GetMetaData("FirstImageROI", -1, (IRoi) null);
                if (fROI != null)
                {
                    if (!fROI.Equals(result.Roi))
                    {
                        SetMetaData("FirstImageROI", result.Roi);
                    }
                }
                _roiSet = true;

            }
            return result;
        }

        /// <summary>
        /// Applies one operation and returns the image to use next. Rotations, flips and transpose
        /// change the image object itself, while Cut and ORIGINALSIZE may return a different
        /// object. The old image is released only when allowedToRelease is true and a different
        /// object came back.
        /// </summary>
        private IImage<T> ProcessImage<T>(IImage<T> imageIn, ImageFilter op, bool allowedToRelease)
            where T : IComparable
        {
            IImage<T> imageInOut = imageIn;
            switch (op.Operation)
            {
                case FilterOperation.ROTATE90:
                    imageInOut.Rotate90();
                    break;
                case FilterOperation.ROTATE180:
                    imageInOut.Rotate180();
                    break;
                case FilterOperation.FLIPLEFTRIGHT:
                    imageInOut.FlipLeftRight();
                    break;
                case FilterOperation.FLIPUPDOWN:
                    imageInOut.FlipUpDown();
                    break;
                case FilterOperation.TRANSPOSE:
                    imageInOut.Transpose();
                    break;
                case FilterOperation.CUT:
                    var oldImage = imageInOut;
                    imageInOut = imageInOut.Cut();
                    if (allowedToRelease && !ReferenceEquals(oldImage, imageInOut))
                        oldImage.Release(nameof(ProcessImage));

                    break;
                case FilterOperation.ORIGINALSIZE:
                    // An image that carries an OldImageRoi metadata index is restored from that
                    // stored ROI. Otherwise a centered crop to the original size is used.
                    if (imageInOut.GetMetaDataIndex("OldImageRoi") != -1)
                    {
                        imageInOut = ResetToOriginal(imageInOut, allowedToRelease);
                        break;
                    }


                    // Centers the original size inside the current image. Example: Width 120 and
                    // OriginalWidth 100 give x = 10. A current image smaller than the original
                    // gives a negative offset and a warning.
                    var x = (imageInOut.Width - imageInOut.OriginalWidth) / 2;
                    var y = (imageInOut.Height - imageInOut.OriginalHeight) / 2;
                    if (x < 0 || y < 0 || imageInOut.OriginalWidth == 0 || imageInOut.OriginalHeight == 0)
                    {
                        Logger.Warn(
                            "Original Size could not be restored, since larger than actual size or no original width/height stored. Leaving image unchanged");
                    }
                    else
                    {
                        // Setting the ROI first makes Cut extract exactly the centered
                        // original-size region.
                        imageInOut.Roi = new BasicRoi(x, y, imageInOut.OriginalWidth, imageInOut.OriginalHeight);


                        var oldImage1 = imageInOut;
                        imageInOut = imageInOut.Cut();
                        if (allowedToRelease && !ReferenceEquals(oldImage1, imageInOut))
                            oldImage1.Release(nameof(ProcessImage));

                        // Builds the per-row start and end columns of the valid region. Rows
                        // outside the ROI get start = the uncut input width and end = 0, so their
                        // range is empty.
                        var rowMask = new int[imageInOut.Height, 2];
                        for (var i = 0; i < imageInOut.Height; i++)
                        {
                            if (i >= imageInOut.Roi.Y && i < imageInOut.Roi.Y + imageInOut.Roi.Height)
                            {
                                rowMask[i, 0] = imageInOut.Roi.X;
                                rowMask[i, 1] = imageInOut.Roi.X + imageInOut.Roi.Width;
                            }
                            else
                            {
                                rowMask[i, 0] = imageIn.Width;
                                rowMask[i, 1] = 0;
                            }
                        }

                        // The mask is stored in component metadata, and the returned index is
                        // recorded on the image so later consumers can find it.
                        var index = SetMetaData("RowMask", rowMask);
                        imageInOut.SetMetaDataIndex("RowMask", index);
                    }


                    break;
                case FilterOperation.MEDIANFILTER:
                    DoMedianFilter2D(op, imageInOut);
                    break;
                case FilterOperation.MEDIANFILTER_1D_HORIZONTAL:
                case FilterOperation.MEDIANFILTER_1D_VERTICAL:
                    DoMedianFilter1D(op, imageInOut);
                    break;
                case FilterOperation.SALTPEPPER:
                    DoSaltPepper(op, imageInOut);
                    break;
                case FilterOperation.Laplacian:
                case FilterOperation.SobelHorizontal:
                case FilterOperation.SobelVertical:
                case FilterOperation.UnsharpMask:
                case FilterOperation.AdaptiveUnsharpMask:
                case FilterOperation.StdDevStatistics:
                    DoFilter(op, ref imageInOut);
                    break;
                case FilterOperation.EXTERNAL:
                    // The external filter is only applied to ushort images; float images are
                    // passed on unchanged.
                    if (!(imageInOut is IImage<ushort>))
                    {
                        Logger.Warn("Skipped data.");
                    }
                    else
                    {
                        _imcWrapper.ApplyExternalFilter(_nativeParams, (IImage<ushort>) imageInOut);
                    }

                    break;
                case FilterOperation.POWER:
                    // At this point imageIn and imageInOut are the same object, so the wrapper
                    // computes the power in place. The exponent defaults to 1.
                    if (typeof(T) == typeof(float))
                    {
                        var inputImg = imageIn as IImage<float>;
                        var imageOut = imageInOut as IImage<float>;
                        var power = op.GetParameter("Power", 1);
                        _imcWrapper.Power(inputImg, power, imageOut);
                    }
                    else
                    {
                        if (typeof(T) == typeof(ushort))
                        {
                            var inputImg = imageIn as IImage<ushort>;
                            var imageOut = imageInOut as IImage<ushort>;
                            var power = op.GetParameter("Power", 1);
                            _imcWrapper.Power(inputImg, power, imageOut);
                        }
                        else
                        {
                            Logger.Warn("Unsupported Image Type encountered, passing image on without changes");
                        }
                    }

                    break;
                case FilterOperation.IDENTITY:
                    break;
            }

            return imageInOut;
        }

        private void DoMedianFilter2D<T>(ImageFilter op, IImage<T> imageInOut)
        {
            try
            {
                // Defaults are a size of 3 and zero shift on. If reading a parameter fails with a
                // cast, format, overflow or null error, the filter runs again with those defaults.
                var fSize = op.GetParameter("FilterSize", 3);
                var zShift = op.GetParameter("ZeroShift", true);
                imageInOut.MedianFilter(fSize, zShift);
            }
            catch (Exception ex) when (
                ex is InvalidCastException ||
                ex is FormatException ||
                ex is OverflowException ||
                ex is ArgumentNullException)
            {
                Logger.Warn("Using default Parameter set for MedianFilter");
                imageInOut.MedianFilter(3, true);
            }
        }

        private void DoMedianFilter1D<T>(ImageFilter op, IImage<T> imageInOut)
        {
            // Must be a positive odd size. Example: a configured 4 is replaced by 5. If
            // GetParameter throws, the assignment never happens and fSize keeps 5.
            int fSize = 5;
            try
            {
                fSize = op.GetParameter("FilterSize", fSize);
                if (fSize % 2 == 0 || fSize < 1)
                {
                    Logger.Warn(
                        "Using default Parameter of {0} (filter size has to be >0 and an odd number) , set for MedianFilter1D",
                        fSize);
                    fSize = 5;
                }
            }
            catch (Exception ex) when (
                ex is InvalidCastException ||
                ex is FormatException ||
                ex is OverflowException ||
                ex is ArgumentNullException)
            {
                Logger.Warn("Using default Parameter of {0}, set for MedianFilter1D", fSize);
            }

            // Sends the filter to the wrapper overload for the pixel type and direction. Other
            // pixel types are only logged.
            if (imageInOut is IImage<float> imageInOutFloat)
            {
                if (op.Operation == FilterOperation.MEDIANFILTER_1D_HORIZONTAL)
                    _imcWrapper.MedianFilter1DHorizontal(imageInOutFloat, fSize);
                else
                    _imcWrapper.MedianFilter1DVertical(imageInOutFloat, fSize);
                return;
            }

            if (imageInOut is IImage<ushort> imageInOutUshort)
            {
                if (op.Operation == FilterOperation.MEDIANFILTER_1D_HORIZONTAL)
                    _imcWrapper.MedianFilter1DHorizontal(imageInOutUshort, fSize);
                else
                    _imcWrapper.MedianFilter1DVertical(imageInOutUshort, fSize);
                return;
            }

            Logger.Warn("Unsupported Image Type encountered, passing image on without changes");
        }

        private void DoSaltPepper<T>(ImageFilter op, IImage<T> imageInOut) where T : IComparable
        {
            try
            {
                // Defaults are a threshold of 0.0 and a size of 3. The same exceptions as the
                // median filter trigger a rerun with these defaults.
                var threshold = op.GetParameter("Threshold", 0.0f);
                var fSize = op.GetParameter("FilterSize", 3);
                imageInOut.SaltAndPepperFilter(threshold, fSize);
            }
            catch (Exception ex) when (
                ex is InvalidCastException ||
                ex is FormatException ||
                ex is OverflowException ||
                ex is ArgumentNullException)
            {
                Logger.Warn("Using default Parameter set for SaltAndPepper");
                imageInOut.SaltAndPepperFilter(0.0f, 3);
            }
        }

        /// <summary>
        /// The wrapper filters take float images only. Other pixel types are converted to float and
        /// the input is released; after filtering, the image is converted back and the float copy
        /// released. The ref parameter hands the new image to the caller, which is why
        /// IterateSlices compares references.
        /// </summary>
        private void DoFilter<T>(ImageFilter op, ref IImage<T> imageInOut)
        {
            IImage<float> currImg;
            if (typeof(T) == typeof(float))
                currImg = imageInOut as IImage<float>;
            else
            {
                currImg = ImageGenericConverter.ConvertImage<T, float>(imageInOut);
                imageInOut.Release(nameof(DoFilter));
            }

            DoFilter(op, currImg);
            if (typeof(T) == typeof(float))
                imageInOut = currImg as IImage<T>;
            else
            {
                imageInOut = ImageGenericConverter.ConvertImage<float, T>(currImg);
                currImg?.Release(nameof(DoFilter));
            }
        }

        /// <summary>
        /// Cast, format, overflow and null errors are logged and the image is left as it was. Any
        /// other exception is logged and rethrown to the caller.
        /// </summary>
        private void DoFilter(ImageFilter op, IImage<float> imageInOut)
        {
            try
            {
                if (op.Operation == FilterOperation.AdaptiveUnsharpMask)
                    _imcWrapper.AdaptiveUnsharpMask(imageInOut, op);
                else
                    _imcWrapper.ApplyFiltering(imageInOut, op);
            }
            catch (Exception ex) when (
                ex is InvalidCastException ||
                ex is FormatException ||
                ex is OverflowException ||
                ex is ArgumentNullException)
            {
                Logger.Warn("Skipped data: {0}", ex.Message);
            }
            catch (Exception ex)
            {
                Logger.Error(ex.Message);
                throw;
            }
        }

        /// <summary>
        /// Whole-stack variant: one accessor plus each slice's ROI by index. It has no exception
        /// handling of its own, so errors reach ProcessStackInplace's caller.
        /// </summary>
        private void DoFilter(ImageFilter op, IPixelAccessor<float> access, IRoi[] roiArray)
        {
            if (op.Operation == FilterOperation.AdaptiveUnsharpMask)
                _imcWrapper.AdaptiveUnsharpMask(access, roiArray, op);
            else
                _imcWrapper.ApplyFiltering(access, roiArray, op);
        }

        /// <summary>
        /// Restores from the stored OldImageRoi. x0 and y0 center that ROI in the original size.
        /// Example: OriginalWidth 100 and ROI width 60 give x0 = 20; a stored X of 25 cuts from
        /// column 5. An ROI left of or above the centered position is rejected and the input
        /// returned unchanged.
        /// </summary>
        private IImage<T> ResetToOriginal<T>(IImage<T> input, bool allowedToRelease)
        {
            var originalROI = GetMetaData<IRoi>("OldImageRoi", input.GetMetaDataIndex("OldImageRoi"), null);
            if (originalROI == null)
            {
                Logger.Warn("No Roi found, returning original image");
                return input;
            }

            var x0 = (input.OriginalWidth - originalROI.Width) / 2;
            var y0 = (input.OriginalHeight - originalROI.Height) / 2;

            if (originalROI.X < x0 || originalROI.Y < y0)
            {
                Logger.Warn("Invalid roi values found, returning original image");
                return input;
            }

            var interiorRoi = new BasicRoi(
                Math.Max(0, originalROI.X - x0),
                Math.Max(0, originalROI.Y - y0),
                input.OriginalWidth,
                input.OriginalHeight);
            input.Roi = interiorRoi;
            var oldImage = input;
            input = input.Cut();

            if (allowedToRelease && !ReferenceEquals(oldImage, input))
                oldImage.Release(nameof(ResetToOriginal));

            // After the cut, the ROI marks the centered area of the stored ROI's size inside the
            // original-size image.
            input.Roi = new BasicRoi(x0, y0, originalROI.Width, originalROI.Height);


            // Same row mask as in ORIGINALSIZE, except that excluded rows start at the cut image's
            // width.
            var rowMask = new int[input.Height, 2];
            for (var i = 0; i < input.Height; i++)
            {
                if (i >= input.Roi.Y && i < input.Roi.Y + input.Roi.Height)
                {
                    rowMask[i, 0] = input.Roi.X;
                    rowMask[i, 1] = input.Roi.X + input.Roi.Width;
                }
                else
                {
                    rowMask[i, 0] = input.Width;
                    rowMask[i, 1] = 0;
                }
            }
            input.SetMetaDataIndex("RowMask", SetMetaData("RowMask", rowMask));

            return input;
        }

        /// <summary>
        /// Releases the wrapper when processing finishes; Initialize creates a new one.
        /// </summary>
        protected override void FinishAction() => MiscStaticTools.SafeDispose(ref _imcWrapper);
    }
}
