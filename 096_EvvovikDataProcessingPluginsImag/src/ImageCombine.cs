/*
 * Tiles incoming float or ushort images side by side, in groups of a configured size, into one
 * image that is sent downstream. ProcessDataObject queues each accepted image and starts a single
 * background loop on the first arrival. That loop takes groups off the shared queue and hands each
 * group to CombineImages. When DataComplete decides every input has finished, it sets a flag so
 * the loop sends off a last partial group, and a finishing task waits for the loop before
 * signalling completion downstream. Release and Stop wait on these tasks.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Xml.Linq;
using Evvovik.DataProcessing.Base.ComponentTypes;
using Evvovik.DataProcessing.Base.DataTypes;
using Evvovik.DataProcessing.Base.Definitions;
using Evvovik.DataProcessing.Base.Interfaces;
using Evvovik.DataProcessing.Tools.CommonUtils;
using Evvovik.DataProcessing.Tools.DPMetaDataStorage;

namespace Evvovik.DataProcessing.Plugins.ImageCombine
{
    /// <summary>
    /// Combines several images to one output
    /// </summary>
    [DPComponent(ComponentType = typeof(ImageCombine), ReqVersion = 1, OverwritesInput = false)]
    public class ImageCombine : BasicDPComponent, IExtractor
    {
        #region fields

        /// <summary>
        /// Static, so the check-and-start of the loop task is serialized across every instance of
        /// the component, not just this one.
        /// </summary>
        private static readonly object TaskStartLock = new object();

        private Task _combineTask;

        /// <summary>
        /// Counts the remaining completion signals when NoInputChannel is set; stays at -1 when
        /// that setting keeps its default.
        /// </summary>
        private int _dataCompleteToWaitCount;
        /// <summary>
        /// Set once all inputs are complete; the loop reads it to know it may send a group smaller
        /// than NoCombine.
        /// </summary>
        private bool _finishProcessingCalled;
        private Task _finishTask;

        private ConcurrentQueue<IImageInfo> _inputImages;

        private ImageCombineParameter _params;

        #endregion

        #region implementation of IDPComponent

        public override void DataComplete(IDPComponent caller)
        {
            Logger.Debug("DataComplete");

            // With the default NoInputChannel of -1, this result from the base class alone decides
            // completion.
            var dataComplete = IncrementDataCompleteAndCheckAllCompleted();

            // A configured channel count replaces the base result: with 7 channels, the first six
            // calls count down to 1 and the seventh reaches 0 and completes.
            if (_dataCompleteToWaitCount != -1)
            {
                dataComplete = Interlocked.Decrement(ref _dataCompleteToWaitCount) == 0;

                // When the configured count differs from the number given by GetInputChannelNo,
                // each signal before the last is passed on downstream at once.
                if (_params.NoInputChannel != GetInputChannelNo() &&
                        !dataComplete)
                {
                    ForwardDataComplete();
                    OnProgress(1);
                    OnDataCompleted();
                }
            }

            if (dataComplete)
            {
                _finishProcessingCalled = true;
                // Finishing runs off the caller's thread because it blocks until the loop has
                // drained the queue; Release waits for this task.
                _finishTask = Task.Run(() =>
                {
                    FinishProcessing();
                });
            }
        }

        public override void Initialize(string name, XElement xmlConfig,
            DPMetaDataStorage globalMetaData)
        {
            // Only the first call, or a call after Dispose has cleared the queue, reads the
            // configuration; later calls just raise OnInitialized again.
            if (_inputImages == null)
            {
                base.Initialize(name, xmlConfig, globalMetaData);
               
                _params = DeserializeParams<ImageCombineParameter>(xmlConfig, true);

                // Values above 16 are lowered to 16 so that 1 << BitDepth still fits the ushort
                // range used in CombineImages.
                if (_params.BitDepth > 16)
                {
                    _params.BitDepth = 16;
                    Logger.Warn("Only 8, 12 or 16 Bit images allowed, set Bitdepth to 16");
                }

                _dataCompleteToWaitCount = _params.NoInputChannel;
                _inputImages = new ConcurrentQueue<IImageInfo>();
            }

            OnInitialized();
        }

        public bool IsRunning()
        {
            return _combineTask != null && !_combineTask.IsCompleted;
        }

        public override void ProcessDataObject(IDPComponent caller, object dataObject)
        {
            if (!(dataObject is IImage<float>) && !(dataObject is IImage<ushort>))
            {
                Logger.Info("Received object is not an IImage<float> or IImage<ushort> but {0}", dataObject?.GetType().ToString() ?? "null");
                return;
            }

            _inputImages.Enqueue(dataObject as IImageInfo);

            // Double-checked start: the outer test avoids taking the lock on every image, and the
            // inner test stops two threads from each starting a loop.
            if (_combineTask == null)
                lock (TaskStartLock)
                {
                    //check condition again if lock was acquired
                    if (_combineTask == null)
                    {
                        var cancellationToken = GetCancellationToken();

                        // The token goes in as the state argument, and CollectImageLoop casts it
                        // back from there.
                        _combineTask = Task.Factory.StartNew(CollectImageLoop, cancellationToken);
                    }
                }
        }

        public override void Release()
        {
            Logger.Info("Release");

            // Waits for the loop first and the finishing task second; an error from the finishing
            // task is reported through OnError rather than thrown.
            if (_combineTask != null)
            {
                Logger.Info(
                    $"Release: waiting for _combineTask status = {_combineTask.Status} dataCompleteToWaitCount = {_dataCompleteToWaitCount}");

                _combineTask.Wait();

                Logger.Info("Release: waiting for _combineTask complete");
            }
            _combineTask = null;

            if (_finishTask != null)
            {
                try
                {
                    _finishTask.Wait();
                }
                catch (Exception e)
                {
                    OnError(e, LogLevel.ERROR, GetTranslator().GENERAL_INTERNALERROR);
                }
            }
            _finishTask = null;

            OnReleased();
        }

        public override void Stop()
        {
            // Cancelling makes the loop exit at its next check or cuts its 500 ms wait short; the
            // loop itself catches the resulting OperationCanceledException.
            CancelToken();

            if (_combineTask != null)
            {
                Logger.Info($"Stop: waiting for _combineTask status={_combineTask.Status}");
                try
                {
                    _combineTask.Wait();
                }
                catch (OperationCanceledException)
                {
                }
                Logger.Info("Stop: waiting for _combineTask complete");
            }

            OnStopped();
        }

        #endregion

        #region protected methods

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                MiscStaticTools.SafeDispose(ref _combineTask);
                MiscStaticTools.SafeDispose(ref _finishTask);
            }

            // Clearing the queue lets a later Initialize rebuild the state, because Initialize
            // tests for a null queue.
            _inputImages = null;
            _combineTask = null;

            base.Dispose(disposing);
        }

        protected void FinishProcessing()
        {
            // Waiting here makes sure the last combined image is sent before the completion
            // signal.
            if (_combineTask != null)
            {
                try
                {
                    Logger.Info($"FinishProcessing: waiting for _combineTask status={_combineTask.Status}");
                    _combineTask.Wait();
                }
                catch (OperationCanceledException)
                {
                    Logger.Warn("Combination Task has been canceled");
                }
                catch (Exception e)
                {
                    // On any error other than cancellation, the error is reported and completion
                    // is not forwarded; a cancelled loop still lets completion go through.
                    OnError(e, LogLevel.ERROR, GetTranslator().GENERAL_INTERNALERROR);
                    return;
                }
                finally
                {
                    Logger.Info("FinishProcessing: waiting for _combineTask complete");
                }
            }

            ForwardDataComplete();
            OnProgress(1);
            OnDataCompleted();
        }

        #endregion

        #region private methods

        private void CollectImageLoop(object stateToken)
        {
            Logger.Info("CollectImageLoop started");
            var cancellationToken = (CancellationToken)stateToken;

            var images = new List<IImageInfo>();
            var counter = 0;
            var forwardRest = false;
            try
            {
                do
                {
                    if (cancellationToken.IsCancellationRequested)
                        break;

                    // Taken before dequeuing: it is true only when finishing was flagged and the
                    // queue was already empty, so items still queued at that moment are collected
                    // first.
                    forwardRest = _finishProcessingCalled && _inputImages.Count == 0;

                    IImageInfo singleImage;
                    // The counter and list carry over between passes, so a partial group keeps
                    // filling until it reaches NoCombine.
                    while (counter < _params.NoCombine && _inputImages.TryDequeue(out singleImage))
                    {
                        Interlocked.Increment(ref counter);
                        images.Add(singleImage);
                    }

                    // With NoCombine 4 and ten images followed by completion, two groups of four
                    // go out, and then the remaining two are sent as the final partial group.
                    if ((counter == _params.NoCombine || forwardRest) && counter != 0)
                    {
                        var imageCombined = CombineImages(images.ToArray());

                        ForwardDataObject(imageCombined);
                        counter = 0;
                        images.Clear();
                    }
                    else
                    {
                        // Finishing with nothing left to combine ends the loop without sending an
                        // empty image.
                        if (forwardRest)
                            break;

                        // Polls every 500 ms for more input; the token interrupts the wait.
                        Task.Delay(500, cancellationToken).Wait(cancellationToken);
                    }
                } while (!forwardRest);
            }
            catch (OperationCanceledException)
            {
                Logger.Warn("CollectImageLoop canceled");
            }

            Logger.Info("CollectImageLoop complete");
        }

        private IImageInfo CombineImages(params IImageInfo[] imageList)
        {
            var maxHeight = 0;
            var width = 0;

            // Largest value at the set depth: 16 gives 65535, 12 gives 4095 and 8 gives 255.
            var maxBitValue = (ushort)((1 << _params.BitDepth) - 1);
            // A border value too large for ushort falls back to that depth's maximum; the default
            // of 32768 passes through unchanged.
            var borderValue = _params.BorderValue > ushort.MaxValue
                ? maxBitValue
                : (ushort)_params.BorderValue;

            var sourceImageList = new List<IImage<float>>();
            bool firstImage = true;
            foreach (var inputImage in imageList)
            {
                IImage<float> sourceImage;
                //bring all images to float first
                if (inputImage is IImage<ushort>)
                {
                    sourceImage = ImageGenericConverter.ConvertImage<ushort, float>(inputImage as IImage<ushort>);
                }
                else if (inputImage is IImage<float>)
                {
                    // Builds a new instance of the same float image type from the input through
                    // its constructor, so Normalize acts on that instance.
                    sourceImage = (IImage<float>)Activator.CreateInstance(inputImage.GetType(), inputImage);
                }
                else
                {
                    Logger.Warn("Unknown image type encountered, not using for combination");
                    continue;
                }
                // Marks the first image whose type is accepted, not simply the first entry in the
                // list, because skipped entries never reach this point.
                bool firstProcessedImage = firstImage;
                firstImage = false;

                if (_params.Normalize)
                    sourceImage.Normalize(maxBitValue);

                // In dynamic mode the first image's pixel size is written into the shared
                // parameters, so each new group resets the expected size.
                if (_params.ServiceDynamicPixelSize && firstProcessedImage)
                {
                    if (sourceImage.PixelSize.Width == 0 || sourceImage.PixelSize.Height == 0)
                    {
                        var message = string.Format("ServiceDynamicPixelSize: First image is invalid. PixelSize of first image: {0}x{1}",
                            sourceImage.PixelSize.Width, sourceImage.PixelSize.Height);
                        var exOut = new ArgumentOutOfRangeException("imageList", message);
                        OnError(exOut, LogLevel.ERROR, GetTranslator().GENERAL_INTERNALERROR);
                        // A zero pixel size ends the combination and returns only this single
                        // converted image.
                        return sourceImage;
                    }
                    _params.PixelSizeX = sourceImage.PixelSize.Width;
                    _params.PixelSizeY = sourceImage.PixelSize.Height;
                }
                else if (_params.PixelSizeX != sourceImage.PixelSize.Width ||
                    _params.PixelSizeY != sourceImage.PixelSize.Height)
                {
                    // A mismatch is only logged, and the image is still placed in the output.
                    var message = string.Format("PixelSize is different, use measurements at own risk. Expected: {0}x{1}, got {2}x{3}",
                        _params.PixelSizeX, _params.PixelSizeY,
                        sourceImage.PixelSize.Width, sourceImage.PixelSize.Height);
                    if(_params.ServiceDynamicPixelSize)
                        Logger.Info(message);
                    else
                        Logger.Warn(message);
                }

                sourceImageList.Add(sourceImage);

                // Output width is the sum of the widths plus one border column between neighbours:
                // widths 100, 120 and 80 with borders give 302.
                maxHeight = Math.Max(maxHeight, sourceImage.Height);
                width += sourceImage.Width;

                if (inputImage != imageList.Last() && _params.AddBorder)
                    width++;
            }

            var data = new ushort[maxHeight * width];
            // Every pixel starts at the pad value, which is clamped to 65535, so rows that a
            // shorter image does not cover keep it.
            var padValue = _params.PadValue > ushort.MaxValue ? ushort.MaxValue : (ushort)_params.PadValue;

            Parallel.For(0, data.Length, i =>
                data[i] = padValue);

            for (var line = 0; line < maxHeight; line++)
            {
                int currentX = 0;
                
                foreach (var image in sourceImageList)
                {
                    // Centres shorter images vertically: a 40-row image in 60 rows gets an offset
                    // of 10 and fills rows 10 to 49.
                    var destYOffset = (maxHeight - image.Height) / 2;
                    var y = line - destYOffset;
                    // Rows outside the image still move currentX past its width, so the images to
                    // its right stay in their columns.
                    if( y >= 0 && y < (int)image.Height)
                    {
                        // Adding 0.5 before the cast rounds non-negative values to the nearest
                        // integer.
                        for (var x = 0; x < image.Width; x++)
                        {
                            //convert float image to base ushort here to not lose precision and don't need to cast image again
                            data[line * width + currentX] = (ushort)(image.Data[(int)(y * image.Width + x)] + 0.5);
                            currentX++;
                        }
                    }
                    else
                        currentX += image.Width;

                    if (image != sourceImageList.Last() && _params.AddBorder)
                    {
                        // Draws the separator column that was counted in the width, after every
                        // image except the last.
                        data[line*width + currentX] = borderValue;
                        currentX++;
                    }
                }
            }

            //return ushort image for imagebitdepth 12bit and 16bit, because it is the same representation as ushortimage
            if(_params.BitDepth == 8)
            {
                // Each value is narrowed to byte without a range check, so anything above 255
                // keeps only its low 8 bits; for example, 300 becomes 44.
                var resultImage = new BasicImage<byte>(width, maxHeight);
                resultImage.PixelSize = new PixelSize(_params.PixelSizeX, _params.PixelSizeY);
                resultImage.BitDepth = _params.BitDepth;
                //just in case of false calibration
                for(int i=0;i<data.Length;i++)
                    resultImage.Data[i] = (byte)data[i];
                return resultImage;
            }
            else
            {
                // For 12 and 16 bit, the ushort buffer becomes the image data directly.
                return new BasicImage<ushort>(width, maxHeight)
                { PixelSize = new PixelSize(_params.PixelSizeX, _params.PixelSizeY), BitDepth = _params.BitDepth, Data = data };
            }
        }

        #endregion
    }
}
