/*
 * Joins a list of images side by side into one ushort or byte image. Each float or ushort input is
 * copied to float, flipped vertically on request, stretched to the bit depth's full range and
 * checked against the reference pixel size. The canvas is as tall as the tallest image and as wide
 * as all images together plus one border column between neighbours. Shorter images are centred
 * vertically and padding fills the rest. All options come from the fixed values in
 * ImageCombinationParams.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Evvovik.DataProcessing.Base.DataTypes;
using Evvovik.DataProcessing.Base.Interfaces;
using Evvovik.DPEvaluation.Common.Logging;
using Evvovik.Phobos.Common.DefinitionTypes;

// ReSharper disable LocalVariableHidesMember

namespace Evvovik.DPEvaluation.Shared.InspectionImages
{
    public sealed class ImageCombiner : IImageCombiner
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ImageCombiner"/> class.
        /// </summary>
        /// <param name="log">An optional logging service.</param>
        public ImageCombiner(ILoggingService<ImageCombiner> log = null)
        {
            Log = log ?? new LoggingService<ImageCombiner>();
        }

        /// <summary>
        /// Gets the logging service.
        /// </summary>
        private ILoggingService<ImageCombiner> Log { get; }

        /// <summary>
        /// Combines multiple images into one.
        /// </summary>
        /// <param name="imageList">The list of images and their combination parameters.</param>
        /// <param name="volumeSize">The volume in question.</param>
        /// <returns>The combined image.</returns>
        public IImageInfo CombineImages(List<ImageParameter> imageList, VolumeSize volumeSize)
        {
            // With the fixed defaults the output has 16 bits, borders of 0x8000 (32768), padding 0
            // and normalization on, and it takes its pixel size from the first usable image.
            var settings = new ImageCombinationParams();

            int totalHeight = 0;
            int totalWidth = 0;

            // This 0.22 mm fallback applies only when ServiceDynamicPixelSize is off. Otherwise
            // the first usable image replaces it.
            IPixelSize pxSize = new PixelSize(0.22f, 0.22f);
            // 16 bits give 65535 and 8 bits give 255. This is the normalization target.
            var maxValue = (ushort)((1 << settings.BitDepth) - 1);
            ushort borderValue = settings.BorderValue > ushort.MaxValue ? maxValue : (ushort)settings.BorderValue;

            
            var finalImageList = new List<IImage<float>>();
            // The flag is cleared only after a usable image, so skipped entries never count as
            // first.
            bool isFirstImage = true;
            // Counts every entry, skipped ones included. At 376 it is compared with
            // imageList.Count to leave out the border after the last entry.
            int position = 0;

            // Normalize and Flip
            foreach (var image in imageList)
            {
                IImage<float> processedImg;
                position++;

                if (image.Image is IImage<ushort> ushortImg)
                {
                    // Conversion produces a float copy, so the flip and normalization below never
                    // touch the caller's image.
                    processedImg = ImageGenericConverter.ConvertImage<ushort, float>(ushortImg);

                    if (image.FlipHorizontally)
                    {
                        // The FlipHorizontally flag triggers a row swap, that is, a vertical flip.
                        FlipUpDown(ref processedImg);
                    }
                }
                else if (image.Image is IImage<float> floatImg)
                {
                    // Copies the input through a constructor of its runtime type that takes one
                    // instance of that type. Without such a constructor, Activator throws.
                    processedImg = (IImage<float>)Activator.CreateInstance(floatImg.GetType(), floatImg);

                    if (image.FlipHorizontally)
                    {
                        FlipUpDown(ref processedImg);
                    }
                }
                else
                {
                    Log.Warning("Unknown image type encountered, not using for combination");
                    continue;
                }

                bool isFirst = isFirstImage;
                isFirstImage = false;

                if (settings.Normalize)
                {
                    // Maps min..max onto 0..maxValue. For example, 100..1100 becomes 0..65535.
                    Normalize(ref processedImg, maxValue);
                }

                if (settings.ServiceDynamicPixelSize && isFirst)
                {
                    // A zero pixel dimension on the first usable image aborts the whole
                    // combination with ArgumentOutOfRangeException.
                    if (processedImg.PixelSize.Width == 0 || processedImg.PixelSize.Height == 0)
                    {
                        string message =
                            $"ServiceDynamicPixelSize: First image is invalid. PixelSize of first image: {processedImg.PixelSize.Width}x{processedImg.PixelSize.Height}";
                        throw new ArgumentOutOfRangeException(nameof(imageList), message);
                    }
                    else
                    {
                        pxSize = processedImg.PixelSize;
                        Log.Info($"Using pixel size of first image: {pxSize.Width}x{pxSize.Height}");
                    }
                }
                else if (pxSize.Width != processedImg.PixelSize.Width ||
                         pxSize.Height != processedImg.PixelSize.Height)
                {
                    // A later mismatch is only logged: as Info when dynamic sizing is on,
                    // otherwise as Warning. The image is still used.
                    string message =
                        $"PixelSize is different, use measurements at own risk. Expected: {pxSize.Width}x{pxSize.Height}, got {processedImg.PixelSize.Width}x{processedImg.PixelSize.Height}";
                    if (settings.ServiceDynamicPixelSize)
                    {
                        Log.Info(message);
                    }
                    else
                    {
                        Log.Warning(message);
                    }
                }

                finalImageList.Add(processedImg);

                totalHeight = Math.Max(totalHeight, processedImg.Height);
                // Example: images 100 and 120 wide, 150 and 200 tall, with one border give a
                // canvas of 221 × 200.
                totalWidth += processedImg.Width;

                if (position != imageList.Count && settings.AddBorder)
                {
                    totalWidth++;
                }
            }

            // Try to combine
            ushort[] data = new ushort[totalWidth * totalHeight];

            // Values above ushort.MaxValue are clamped. Every canvas pixel starts at this value
            // before any image is copied in.
            ushort padValue = settings.PadValue > ushort.MaxValue ? ushort.MaxValue : (ushort)settings.PadValue;
            
            Parallel.For(0, data.Length,
                i => { data[i] = padValue; });

            // Combine
            for (int y = 0; y < totalHeight; y++)
            {
                int xPos = 0;

                // Process image
                foreach (var img in finalImageList)
                {
                    // Vertical centring: with a canvas 200 tall and an image 150 tall, pad = 50
                    // and canvas rows 25..174 receive image rows 0..149. An odd pad leaves the
                    // extra row at the bottom.
                    int pad = totalHeight - img.Height;
                    int row = y - pad / 2;

                    if (row >= 0 && row < img.Height)
                    {
                        for (int x = 0; x < img.Width; x++)
                        {
                            // Adding 0.5 before truncation rounds non-negative values to the
                            // nearest integer, so 3.6 becomes 4.
                            data[y * totalWidth + xPos] = (ushort)(img.Data[row * img.Width + x] + 0.5);
                            xPos++;
                        }
                    }
                    else
                    {
                        // Canvas rows above or below the image keep the pad value but still
                        // advance past its width.
                        xPos += img.Width;
                    }

                    // Add Border
                    if (img != finalImageList.Last() && settings.AddBorder)
                    {
                        // Last() is compared by reference, so no border is written after the final
                        // image in finalImageList.
                        data[y * totalWidth + xPos] = borderValue;
                        xPos++;
                    }
                }
            }

            if (settings.BitDepth == 8)
            {
                var finalImage = new BasicImage<byte>(totalWidth, totalHeight)
                {
                    PixelSize = pxSize,
                    BitDepth = settings.BitDepth
                };

                for (int i = 0; i < data.Length; i++)
                {
                    // The cast keeps only the low 8 bits of each value. Values above 255 wrap.
                    finalImage.Data[i] = (byte)data[i];
                }

                return finalImage;
            }
            else
            {
                // The ushort buffer becomes the image data directly, without a copy.
                return new BasicImage<ushort>(totalWidth, totalHeight)
                {
                    PixelSize = pxSize,
                    BitDepth = settings.BitDepth,
                    Data = data
                };
            }
        }

        /// <summary>
        /// Normalizes the given image.
        /// </summary>
        /// <param name="image">The image to normalize.</param>
        /// <param name="targetValue">The target max value.</param>
        private void Normalize(ref IImage<float> image, float targetValue = 1f)
        {
            // Empty data, a non-positive target, NaN or infinite extremes, or a range below 1e-5
            // leave the image unchanged. A constant image therefore keeps its raw values.
            if (!image.Data.Any())
            {
                return;
            }

            if (targetValue <= 0)
            {
                return;
            }

            float max = image.Data.Max();
            float min = image.Data.Min();

            if (float.IsNaN(max) || float.IsNaN(min) || float.IsInfinity(max) || float.IsInfinity(min))
            {
                return;
            }

            if (Math.Abs(max - min) < 1e-05)
            {
                return;
            }

            float[] normalized = new float[image.Data.Length];
            // Example: min 100, max 1100 and target 65535 give a factor of 65.535, so 600 maps to
            // 32767.5, which rounds to 32768 during combining.
            float factor = targetValue / (max - min);

            for (var i = 0; i < normalized.Length; i++)
            {
                normalized[i] = (image.Data[i] - min) * factor;
            }

            // Assigns a new array instead of writing into the old one.
            image.Data = normalized;
        }


        /// <summary>
        /// Flips the given image up/down.
        /// </summary>
        /// <param name="image">The image to flip.</param>
        private void FlipUpDown<T>(ref IImage<T> image)
        {
            // Swaps rows in the backing array, starting at the view's offset. Row y is exchanged
            // with row Height-1-y. With an odd height the middle row stays put.
            ArraySegment<T> segment = image.DataView;
            T[] data = segment.Array;

            for (var y = 0; y < image.Height / 2; y++)
            {
                var top = y * image.Width + segment.Offset;
                var bottom = (image.Height - 1 - y) * image.Width + segment.Offset;
                for (var x = 0; x < image.Width; x++)
                {
                    T temp = data[top];
                    data[top] = data[bottom];
                    data[bottom] = temp;
                    top++;
                    bottom++;
                }
            }

            // Change ROIs
            var newRoi = new BasicRoi(image.Roi) { Y = image.Height - image.Roi.Y - image.Roi.Height };
            // The ROI is mirrored: Y becomes Height - Y - roiHeight, so with height 100, Y 10 and
            // ROI height 20 the new Y is 70.
            image.Roi = newRoi;
        }


        /// <summary>
        /// All options are get-only and set in the constructor, so every combination uses these
        /// values.
        /// </summary>
        private sealed class ImageCombinationParams
        {
            public ImageCombinationParams()
            {
                AddBorder = true;
                BitDepth = 16;
                BorderValue = 0x8000;
                Normalize = true;
                PadValue = 0;
                ServiceDynamicPixelSize = true;
            }

            public int BitDepth { get; }

            public bool AddBorder { get; }

            public int PadValue { get; }

            public bool ServiceDynamicPixelSize { get; }

            public bool Normalize { get; }

            public int BorderValue { get; }
        }
    }

}
