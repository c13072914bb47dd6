/*
 * Static extension methods for images whose pixels sit row-major in Data, so pixel (row, col) is
 * Data[row * Width + col]. Methods that return a new image build it with
 * ImageGenericConverter.ConvertImageShallow, which carries the properties and metadata over, then
 * call Allocate and fill it. In-place methods replace or rewrite Data and rebuild Roi so it still
 * marks the same pixels after the geometry changes. The median and salt-and-pepper filters read
 * odd-sized windows from a copy of the data through ExtractEnvironmentCenter and leave a border of
 * size/2 pixels untouched. DetectDinKernelRoi chains the median filter, both convolutions and a
 * gradient magnitude to find a rectangle.
 */
using MathNet.Numerics.LinearAlgebra;
using MathNet.Numerics.LinearAlgebra.Double;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using System.Threading.Tasks;

using Evvovik.DataProcessing.Base.Interfaces;
namespace Evvovik.DataProcessing.Base.DataTypes
{
    /// <summary>
    /// Various image processing and handling methods
    /// </summary>
    public static class ImageExtension
    {

        /// <summary>
        /// Simple conversion method covering only basic image aspects.<para />
        /// Image must be in one of ImageGenericConverter's list (ushort, uint, float, byte, short, sbyte), otherwise fails with an exception.
        /// </summary>
        /// <param name="imageIn"></param>
        /// <returns></returns>
        public static IImage<ushort> ConvertTo16BitUShort(this IImage<float> imageIn)
        {
            IImage<ushort> outImage;
            // Only the shape and metadata come from the input; the pixel buffer is allocated
            // further down, before the loop fills it.
            outImage = ImageGenericConverter.ConvertImageShallow<float, ushort>(imageIn);

            // NaN pixels are mapped to float.MaxValue so they can never be chosen as the minimum.
            var min = imageIn.Data.Min(f => float.IsNaN(f) ? float.MaxValue : f);
            var max = imageIn.Data.Max();
            // Only the maximum is tested for infinity; it is the upper end of the linear range
            // used below.
            if (float.IsInfinity(max))
            {
                throw new InvalidDataException("Max Value of InputData is Infinity");
            }

            outImage.Allocate();
            for (int i = 0; i < imageIn.Data.Length; i++)
            {
                if (float.IsNaN(imageIn.Data[i]))
                {
                    outImage.Data[i] = 0;
                }
                else
                {
                    // Maps [min, max] linearly onto [0, 65535], and the cast truncates. Example:
                    // min 10, max 20, pixel 15 gives 65535 * 5 / 10 = 32767.5, stored as 32767.
                    outImage.Data[i] = (ushort)(65535f * (imageIn.Data[i] - min) / (max - min));
                }
            }

            return outImage;
        }

        /// <summary>
        /// Applies a convolution kernel element wise on each column. <para />
        /// Does not return any meta data or projection matrices!
        /// </summary>
        /// <typeparam name="T">Images input data type</typeparam>
        /// <param name="image"></param>
        /// <param name="kernel"></param>
        /// <returns></returns>
        public static IImage<float> ConvolveCol<T>(this IImage<T> image, float[] kernel)
        {
            // Throws for a null image, null Data, or zero width or height.
            CheckImageArgument(image);

            IImage<float> outImage = ImageGenericConverter.ConvertImageShallow<T, float>(image);
            outImage.Allocate();

            var width = image.Width;
            var height = image.Height;

            // With the 3-element kernels used in this file, windowExtend is 1, so each output
            // reads the pixel above, the pixel itself and the pixel below.
            var kernelLength = kernel.Length;
            var windowExtend = kernelLength / 2;

            // Each parallel iteration owns one column and writes only to that column, so no two
            // iterations write the same cell.
            Parallel.For(0, width, col =>
            {
                // Rows closer than windowExtend to the top or bottom are skipped, so their output
                // stays as Allocate left it.
                for (int row = windowExtend; row < height - windowExtend; row++)
                {
                    float sum = 0;
                    for (int i = -windowExtend; i <= windowExtend; i++)
                    {
                        // The kernel is not reversed: element 0 weights the pixel above. With {1,
                        // 0, -1} the result is data[row-1] - data[row+1].
                        sum += kernel[i + windowExtend] * (float)Convert.ChangeType(image.Data[(row + i) * width + col], TypeCode.Single);
                    }
                    outImage.Data[row * width + col] = sum;
                }
            });
            return outImage;
        }

        /// <summary>
        /// Applies a convolution kernel element wise on each row. <para />
        /// Does not return any meta data or projection matrices!
        /// </summary>
        /// <param name="image"></param>
        /// <param name="kernel"></param>
        /// <returns></returns>
        public static IImage<float> ConvolveRow<T>(this IImage<T> image, float[] kernel)
        {
            CheckImageArgument(image);
          
            IImage<float> outImage = ImageGenericConverter.ConvertImageShallow<T, float>(image);
            outImage.Allocate();

            var width = image.Width;
            var height = image.Height;
            var kernelLength = kernel.Length;
            var windowExtend = kernelLength / 2;

            // Same scheme as ConvolveCol, but along rows: each parallel iteration owns one row,
            // and columns within windowExtend of the left or right edge are left unwritten.
            Parallel.For(0, height, row =>
            {
                for (int col = windowExtend; col < width - windowExtend; col++)
                {
                    float sum = 0;
                    for (int i = -windowExtend; i <= windowExtend; i++)
                    {
                        // Element 0 weights the left neighbour, so {1, 0, -1} yields data[col-1] -
                        // data[col+1].
                        sum += kernel[i + windowExtend] * (float)Convert.ChangeType(image.Data[row * width + col + i], TypeCode.Single);
                    }
                    outImage.Data[row * width + col] = sum;
                }
            });
            return outImage;
        }

        /// <summary>
        /// This method cuts out the image defined in the currently set region of interest.
        /// It updates the meta tags such that coordinates and offsets are updated respectively
        /// Resulting region of interests are set to 0 0 width height.
        /// </summary>
        /// <param name="image"></param>
        /// <exception cref="ArgumentNullException"></exception>
        /// <exception cref="ArgumentOutOfRangeException"></exception>
        public static IImage<T> Cut<T>(this IImage<T> image)
        {
            CheckImageArgument(image);

            if (!image.Data.Any())
            {
                // An empty image comes back as the same instance, not a copy.
                return image;
            }

            IImage<T> outImage = ImageGenericConverter.ConvertImageShallow<T,T>(image);
            // The output takes the ROI size. The full input size is kept in OriginalWidth and
            // OriginalHeight.
            outImage.Width = image.Roi.Width;
            outImage.Height = image.Roi.Height;
            outImage.OriginalWidth = image.Width;
            outImage.OriginalHeight = image.Height;
            outImage.Allocate();

            Parallel.For(0, image.Roi.Height, row =>
            {
                for (int col = 0; col < image.Roi.Width; col++)
                {
                    // Copies ROI row by ROI row. Example: with Roi (X=10, Y=20) and input width
                    // 100, output (0, 0) reads input index 20 * 100 + 10 = 2010.
                    outImage.Data[(row) * outImage.Width + col] = image.Data[(row + image.Roi.Y) * image.Width + col + image.Roi.X];
                }
            });
            
            // fix roi
            outImage.Roi = new BasicRoi(0, 0, outImage.Width, outImage.Height);

            // fix projection matrix
            if (outImage is IProjection)
            {
                IProjection proj = outImage as IProjection;

                ProjectionMatrix pmat = proj.ProjMat;
                // Builds the homogeneous translation [1 0 -X; 0 1 -Y; 0 0 1].
                DenseMatrix offsetMat = new DenseMatrix(3, 3);
                offsetMat[0, 0] = 1;
                offsetMat[1, 1] = 1;
                offsetMat[2, 2] = 1;
                offsetMat[0, 2] = -image.Roi.X;
                offsetMat[1, 2] = -image.Roi.Y;

                // Left-multiplying the projection matrix shifts every projected pixel coordinate
                // by the ROI origin. A point that projected to (110, 220) now projects to (100,
                // 200) for X=10, Y=20, which matches the cut-out pixel grid.
                DenseMatrix offsetPmat = offsetMat * pmat.GetMatrix();

                proj.ProjMat = new ProjectionMatrix(offsetPmat.ToRowMajorArray());
            }

            return outImage;
        }

        /// <summary>
        /// Looks for a rectangle bounded by the two strongest separated edge columns and the two
        /// strongest separated edge rows. It returns the rectangle only when both side lengths, in
        /// PixelSizeX/PixelSizeY units, lie strictly between distMin and distMax; otherwise it
        /// returns null.
        /// </summary>
        public static IRoi DetectDinKernelRoi<T>(this IImage<T> image)
        {
            CheckImageArgument(image);
            const int borderWidth = 50;
            const float distMin = 38f;
            const float distMax = 42f;
            const int borderSize = 11; // in pixel

            float[] sobelKernel = new float[3];
            sobelKernel[0] = 1f;
            sobelKernel[1] = 0f;
            sobelKernel[2] = -1f;
            float[] smoothKernel = new float[3];
            smoothKernel[0] = 1f;
            smoothKernel[1] = 2f;
            smoothKernel[2] = 1f;

            // Works on a full-value float copy, so the in-place median filter below leaves the
            // caller's image unchanged.
            IImage<float> floatImage = ImageGenericConverter.ConvertImage<T, float>(image);
            int width = floatImage.Width;
            int height = floatImage.Height;

            // An 11×11 median smooths noise before differentiating. The outer 5 pixels on every
            // side keep their values.
            floatImage.MedianFilter(borderSize, true);

            // differentiate
            IImage<float> kernelMatX, kernelMatY;
            // Differentiates across columns (the row convolution with {1,0,-1}) and smooths along
            // columns with {1,2,1}, a Sobel pair. The next line swaps the two roles to get the
            // other direction.
            kernelMatY = floatImage.ConvolveRow(sobelKernel).ConvolveCol(smoothKernel);
            kernelMatX = floatImage.ConvolveRow(smoothKernel).ConvolveCol(sobelKernel);

            // get edges
            IImage<float> diffImageOut = ImageGenericConverter.ConvertImageShallow<float, float>(kernelMatY);
            diffImageOut.Allocate();
            for (int i = 0; i < width * height; i++)
            {
                // Gradient magnitude per pixel: sqrt(gy² + gx²) of the two directional responses.
                diffImageOut.Data[i] = (float)Math.Sqrt(kernelMatY.Data[i] * kernelMatY.Data[i] + kernelMatX.Data[i] * kernelMatX.Data[i]);
            }

            float[] valBottomTop = new float[height];
            float[] valLeftRight = new float[width];
            for (int row = 0; row < height; row++)
            {
                for (int col = 0; col < width; col++)
                {
                    // Each row and each column gets a scaled sum of edge strength. A straight edge
                    // along a row or column makes that entry stand out.
                    valBottomTop[row] += diffImageOut.Data[row * width + col] * 1f / height;
                    valLeftRight[col] += diffImageOut.Data[row * width + col] * 1f / width;
                }
            }

            // Sorts the indices by edge strength, strongest first. The sort is stable, so equal
            // values keep ascending index order.
            var valLeftRightRanked = valLeftRight.Select((value, index) => new { Index = index, Value = value }).OrderByDescending(entry => entry.Value);
            var valBottomTopRanked = valBottomTop.Select((value, index) => new { Index = index, Value = value }).OrderByDescending(entry => entry.Value);


            int minimumIndexDistance = borderWidth;
            // The strongest column becomes one side. The other side is the next strongest column
            // more than borderWidth (50) pixels away, so a second hit on the same thick edge is
            // skipped.
            int left = valLeftRightRanked.First().Index;
            int right = left;
            foreach (var entryLeftRightRanked in valLeftRightRanked)
            {
                if (Math.Abs(left - entryLeftRightRanked.Index) > minimumIndexDistance)
                {
                    right = entryLeftRightRanked.Index;
                    break;
                }
            }
            int top = valBottomTopRanked.First().Index;
            int bottom = top;
            foreach (var entryTopBottom in valBottomTopRanked)
            {
                if (Math.Abs(top - entryTopBottom.Index) > minimumIndexDistance)
                {
                    bottom = entryTopBottom.Index;
                    break;
                }
            }

            // No far-enough partner was found in one direction, so there is no rectangle.
            if (left == right || top == bottom)
            {
                return null;
            }

            if (left > right)
            {
                // Interlocked.Exchange writes the old left into right and returns the old right,
                // which is assigned to left; the two values are swapped so that left < right.
                left = Interlocked.Exchange(ref right, left);
            }

            if (top > bottom)
            {
                top = Interlocked.Exchange(ref bottom, top);
            }

            // Converts pixel distances to physical size. Example: columns 100 and 300 with
            // PixelSizeX 0.2 give 40, which passes; 0.25 would give 50 and be rejected.
            var distA = (right - left) * image.PixelSizeX;
            var distB = (bottom - top) * image.PixelSizeY;
            if (distA <= distMin || distA >= distMax || distB <= distMin || distB >= distMax)
            {
                return null;
            }

            return new BasicRoi(left, top, right - left, bottom - top);
        }

        /// <summary>
        /// Extracts the centered environment with size around the specified block.
        /// </summary>
        /// <param name="data"></param>
        /// <param name="row"></param>
        /// <param name="col"></param>
        /// <param name="size">Must not be even!</param>
        /// <remarks>No boundary check.</remarks>
        public static T[] ExtractEnvironmentCenter<T>(this T[] data, int row, int col, int width, int size = 3)
        {
            // data must be non-null and non-empty. Row and column bounds are not checked, so the
            // window must lie fully inside the image.
            if (data == null)
            {
                throw new ArgumentNullException("data");
            }

            if (data.Length == 0)
            {
                throw new ArgumentOutOfRangeException("data", "DataLength is 0");
            }

            CheckWindowSize(size);

            T[] environment = new T[size * size];
            // Buffer.BlockCopy counts in bytes, so element offsets are scaled by the marshalled
            // element size. BlockCopy only accepts arrays of primitive types.
            int byteSize = Marshal.SizeOf(typeof(T));

            var windowExtend = size / 2;
            Parallel.For(-windowExtend, windowExtend + 1, filtRow =>
            {
                // Start of the window row in data. Example: size 3, row 5, col 7, width 100. For
                // filtRow -1 this gives 4 * 100 + 6 = 406, and data[406..408] lands in
                // environment[0..2].
                var dataOffset = ((row + filtRow) * width) + col - windowExtend;
                Buffer.BlockCopy(data, dataOffset * byteSize, environment, (filtRow + windowExtend) * size * byteSize, size * byteSize);
            });
            return environment;
        }

        /// <summary>
        /// Extracts the environment below and right of the specified block. The result is not symmetric!
        /// </summary>
        /// <param name="data">Must not be null or of length 0</param>
        /// <param name="row"></param>
        /// <param name="col"></param>
        /// <param name="width">Width of the full image</param>
        /// <param name="sizeX">SizeX must not be outside the width</param>
        /// <param name="sizeY">SizeY must not be outside the height</param>
        public static T[] ExtractEnvironmentTopLeft<T>(this T[] data, int row, int col, int width, int sizeX, int sizeY)
        {
            if (data == null)
            {
                throw new ArgumentNullException("data");
            }

            if (data.Length == 0)
            {
                throw new ArgumentOutOfRangeException("data", "DataLength is 0");
            }

            // The last element read is (row + sizeY - 1) * width + col + sizeX - 1, so that index
            // plus one must not exceed Length. Example: row 2, col 3, width 10, sizeX 4, sizeY 2
            // requires Length ≥ 37.
            if (data.Length < (row + sizeY - 1) * width + col + sizeX)
            {
                throw new ArgumentOutOfRangeException("sizeX/sizeY", "Bottom Right Corner of window is outside data");
            }

            T[] environment = new T[sizeX * sizeY];
            int byteSize = Marshal.SizeOf(typeof(T));
            Parallel.For(0, sizeY, filtRow =>
            {
                // Row filtRow of the window starts at (row + filtRow, col) and is packed densely
                // into environment at filtRow * sizeX.
                var dataOffset = ((row + filtRow) * width) + col;
                Buffer.BlockCopy(data, dataOffset * byteSize, environment, filtRow * sizeX * byteSize, sizeX * byteSize);
            });
            return environment;
        }

        /// <summary>
        /// This method will inplace flip the image around the y axis.
        /// </summary>
        /// <param name="image"></param>
        /// <exception cref="ArgumentNullException"></exception>
        /// <exception cref="ArgumentOutOfRangeException"></exception>
        public static void FlipLeftRight<T>(this IImage<T> image)
        {
            // A 180° rotation followed by an up-down flip gives a left-right mirror. Both calls
            // update Roi, so the net X is mirrored and Y ends where it started.
            image.Rotate180();
            image.FlipUpDown();
        }

        /// <summary>
        /// This method will inplace flip the image arount the x axis
        /// </summary>
        /// <param name="image"></param>
        /// <exception cref="ArgumentNullException"></exception>
        /// <exception cref="ArgumentOutOfRangeException"></exception>
        public static void FlipUpDown<T>(this IImage<T> image)
        {
            CheckImageArgument(image);

            T[] udflip = new T[image.Width * image.Height];

            Parallel.For(0, image.Height, row =>
            {
                // Source row r goes to row Height-1-r. Each row copy is independent, so rows can
                // run in parallel.
                Array.Copy(image.Data, row * image.Width, udflip, (image.Height - 1 - row) * image.Width, image.Width);
            });
            image.Data = udflip;

            IRoi flippedRoi = new BasicRoi(image.Roi);
            // Mirrors the ROI vertically. Example: Height 100, Roi Y 10 and Height 20 give new Y =
            // 100 - 10 - 20 = 70.
            flippedRoi.Y = image.Height - image.Roi.Y - image.Roi.Height;
            image.Roi = flippedRoi;
        }

        /// <summary>
        /// Median Filter with symmetric kernel and selectable window size
        /// </summary>
        /// <param name="image"></param>
        /// <param name="filterSize"></param>
        /// <param name="zeroShift">Do not use median of absolutly flat 0 data</param>
        public static void MedianFilter<T>(this IImage<T> image, int filterSize = 3, bool zeroShift = true)
        {
            CheckImageArgument(image);

            CheckWindowSize(filterSize);

            // Windows are read from this snapshot, so pixels already filtered in this pass never
            // feed into their neighbours' medians.
            T[] imgDataBuff = new T[image.Data.Length];
            Array.Copy(image.Data, imgDataBuff, imgDataBuff.Length);

            var width = image.Width;
            var height = image.Height;
            var windowExtend = filterSize / 2;
            // For an odd window the middle of the sorted n² values is at n²/2. For 3×3 that is
            // index 4 of 9.
            var medianIdx = (filterSize * filterSize) / 2;

            Parallel.For(windowExtend, height - windowExtend, row =>
            {
                T[] environment = new T[filterSize * filterSize];
                for (int col = windowExtend; col < width - windowExtend; col++)
                {
                    environment = ExtractEnvironmentCenter(imgDataBuff, row, col, width, filterSize);
                    Array.Sort(environment);
                    var i = medianIdx;
                    if (zeroShift)
                    {
                        if (IsInteger(environment[i]))
                        {
                            // zeroShift moves forward past zeros to the first non-zero value at or
                            // after the median, stopping at the last element. Example: sorted
                            // [0,0,0,0,0,3,4,5,6] yields 3 instead of 0.
                            for (; i < environment.Length - 1 && Convert.ToInt32(environment[i]) == 0; i++) ;
                        }
                        else if (IsFloat(environment[i]))
                        {
                            for (; i < environment.Length - 1 && Convert.ToSingle(environment[i]) == 0f; i++) ;
                        }
                    }
                    // Types that are neither integer nor floating point skip zeroShift and take
                    // the plain median.
                    image.Data[row * width + col] = environment[i];
                }
            });
        }

        /// <summary>
        /// Normalizes the imageData to have a range between 0 and 1f. <para />
        /// Use Scale if you only want to have negative values
        /// </summary>
        /// <param name="image"></param>
        /// <param name="targetValue">Maximum value of normalized data</param>
        public static void Normalize(this IImage<float> image, float targetValue = 1f)
        {
            CheckImageArgument(image);

            if (!image.Data.Any())
            {
                return;
            }

            // Non-positive targets, NaN or infinite extremes, and near-flat data all return with
            // the data unchanged.
            if (targetValue <= 0)
            {
                // fail silently
                return;
            }

            var max = image.Data.Max();
            var min = image.Data.Min();

            if (float.IsNaN(max) || float.IsNaN(min) || float.IsInfinity(max) || float.IsInfinity(min))
            {
                // fail silently
                return;
            }

            if (Math.Abs(max - min) < 0.00001f)
            {
                // no need to calc
                return;
            }

            float[] scaledData = new float[image.Data.Length];
            // Maps min to 0 and max to targetValue. Example: min 2, max 6, target 1 gives factor
            // 0.25, so pixel 4 becomes 0.5.
            float factor = targetValue / (max - min);

            for (int i = 0; i < scaledData.Length; i++)
            {
                scaledData[i] = (image.Data[i] - min) * factor;
            }
            // Data is replaced by a new array rather than rewritten element by element.
            image.Data = scaledData;
        }

        /// <summary>
        /// This method will inplace rotate the image by 180 degrees
        /// </summary>
        /// <param name="image"></param>
        /// <exception cref="ArgumentNullException"></exception>
        /// <exception cref="ArgumentOutOfRangeException"></exception>
        public static void Rotate180<T>(this IImage<T> image)
        {
            CheckImageArgument(image);

            // Reversing a row-major buffer puts the last pixel first, which is exactly a 180°
            // rotation.
            Array.Reverse(image.Data);

            IRoi flippedRoi = new BasicRoi(image.Roi);
            // Mirrors the ROI in both axes. Example: Width 100, Roi X 10 and Width 30 give new X =
            // 60.
            flippedRoi.X = image.Width - image.Roi.X - image.Roi.Width;
            flippedRoi.Y = image.Height - image.Roi.Y - image.Roi.Height;

            image.Roi = flippedRoi;
        }

        /// <summary>
        /// This method will inplace rotate the image data by 90 degrees in counter clockwise direction.
        /// </summary>
        /// <param name="image"></param>
        /// <exception cref="ArgumentNullException"></exception>
        /// <exception cref="ArgumentOutOfRangeException"></exception>
        public static void Rotate90<T>(this IImage<T> image)
        {
            // Transposing and then flipping rows upside down rotates 90° counter-clockwise. Both
            // steps keep Roi consistent.
            image.Transpose();
            image.FlipUpDown();
        }

        /// <summary>
        /// Simple Salt and pepper filter with selectable window size
        /// </summary>
        /// <param name="image"></param>
        /// <param name="threshold">Minimum intensity difference to the median to trigger inpainting</param>
        /// <param name="filterSize"></param>
        /// <exception cref="ArgumentNullException"></exception>
        /// <exception cref="ArgumentOutOfRangeException"></exception>
        public static void SaltAndPepperFilter<T>(this IImage<T> image, float threshold = 0, int filterSize = 3, IEnumerable<int> leaveOut = null) where T: IComparable
        {
            CheckImageArgument(image);

            // threshold must lie in [0, 65535]. The window size must be odd and within
            // CheckWindowSize's limit.
            if (threshold < 0 || threshold > ushort.MaxValue)
            {
                throw new ArgumentOutOfRangeException("threshold", threshold, string.Format("Invalid Threshold Value for Salt and Pepper Filter 0 <= {0} <= {1}", threshold, ushort.MaxValue));
            }

            CheckWindowSize(filterSize);
       
            // Windows are read from this snapshot, so corrections made earlier in the pass do not
            // affect later windows.
            T[] imgDataBuff = new T[image.Data.Length];
            Array.Copy(image.Data, imgDataBuff, imgDataBuff.Length);

            var width = image.Width;
            var height = image.Height;
            var windowExtend = filterSize / 2;
            // Index of the centre pixel in the flattened window. For 3×3 it is 4.
            var centerIdx = filterSize * filterSize / 2;

            List<int> environmentIdx = new List<int>(filterSize*filterSize);
            for (int row = -windowExtend; row < windowExtend; row++)
            {
                for (int col = -windowExtend; col < windowExtend; col++)
                {
                    environmentIdx.Add((row*width)+col);
                }
            }

            Parallel.For(windowExtend, height - windowExtend, row =>
            {
                T[] environment = new T[filterSize * filterSize];
                T[] environmentInpainted = new T[filterSize * filterSize - 1];
                for (int col = windowExtend; col < width - windowExtend; col++)
                {
                    if (leaveOut != null)
                    {
                        foreach (var env in environmentIdx)
                        {
                            if (leaveOut.Contains(env))
                            {
                                // at least one Idx that shall be left out in environment
                            }
                        }
                    }
                    environment = ExtractEnvironmentCenter(imgDataBuff, row, col, width, filterSize);
                    // Copies the neighbours without the centre: the centerIdx values before it and
                    // the centerIdx values after it. Since n² = 2·centerIdx + 1 for odd n, these
                    // are all n²-1 neighbours.
                    Array.ConstrainedCopy(environment, 0, environmentInpainted, 0, centerIdx);
                    Array.ConstrainedCopy(environment, centerIdx + 1, environmentInpainted, centerIdx, centerIdx);
                    Array.Sort(environmentInpainted);
                    if (IsInteger(environment[centerIdx]))
                    {
                        var thresholdCorrectedMax = Convert.ToInt32(environment[centerIdx]) - (int)threshold;
                        var thresholdCorrectedMin = Convert.ToInt32(environment[centerIdx]) + (int)threshold;
                        var newValue = Convert.ToInt32(environment[centerIdx]);
                        // If the centre exceeds the largest neighbour by more than threshold, it
                        // is replaced by the mean of the two largest neighbours. Example:
                        // neighbours up to 16 and 17, centre 100, threshold 20: 80 > 17, so the
                        // pixel becomes (16+17)/2 = 16 with integer division.
                        if (thresholdCorrectedMax > Convert.ToInt32(environmentInpainted[environmentInpainted.Length - 1]))
                        {
                            newValue = (Convert.ToInt32(environmentInpainted[environmentInpainted.Length - 2]) + Convert.ToInt32(environmentInpainted[environmentInpainted.Length - 1])) / 2;
                        }
                        else if (thresholdCorrectedMin < Convert.ToInt32(environmentInpainted[0]))
                        {
                            newValue = (Convert.ToInt32(environmentInpainted[0]) + Convert.ToInt32(environmentInpainted[1])) / 2;
                        }
                        image.Data[row * width + col] = (T)Convert.ChangeType(newValue, typeof(T));
                    }
                    else if (IsFloat(environment[centerIdx]))
                    {
                        // Same rule for floating-point pixels, without truncation when averaging.
                        var thresholdCorrectedMax = Convert.ToSingle(environment[centerIdx]) - threshold;
                        var thresholdCorrectedMin = Convert.ToSingle(environment[centerIdx]) + threshold;
                        var newValue = Convert.ToSingle(environment[centerIdx]);
                        if (thresholdCorrectedMax > Convert.ToSingle(environmentInpainted[environmentInpainted.Length - 1]))
                        {
                            newValue = (Convert.ToSingle(environmentInpainted[environmentInpainted.Length - 2]) + Convert.ToSingle(environmentInpainted[environmentInpainted.Length - 1])) / 2;
                        }
                        else if (thresholdCorrectedMin < Convert.ToSingle(environmentInpainted[0]))
                        {
                            newValue = (Convert.ToSingle(environmentInpainted[0]) + Convert.ToSingle(environmentInpainted[1])) / 2;
                        }
                        image.Data[row * width + col] = (T)Convert.ChangeType(newValue, typeof(T));
                    }
                }
            });
        }

        /// <summary>
        /// Scale the image data in place by a factor. <para />
        /// USE ONLY for "negativ" image data. For positive image data use Normalize!
        /// </summary>
        /// <param name="image"></param>
        /// <param name="scalar"></param>
        /// <remarks>Only tested with float data</remarks>
        public static void Scale(this IImage<float> image, float scalar)
        {
            CheckImageArgument(image);

            if (!image.Data.Any())
            {
                return;
            }

            for (int i = 0; i < image.Data.Length; i++)
            {
                // Multiplies every pixel in place; no clamping or NaN handling applies.
                image.Data[i] *= scalar;
            }
        }

        /// <summary>
        /// scale ushort image data in place
        /// </summary>
        /// <param name="image"></param>
        /// <param name="scalar"></param>
        public static void Scale(this IImage<ushort> image, float scalar)
        {
            CheckImageArgument(image);

            if (!image.Data.Any())
            {
                return;
            }

            for (int i = 0; i < image.Data.Length; i++)
            {
                // Scales in float and clamps to [0, 65535] before the cast. Example: 40000 × 2 =
                // 80000 becomes 65535; 3 × 0.5 = 1.5 becomes 1 by truncation.
                float newValue = image.Data[i] * scalar;
                if (newValue > ushort.MaxValue)
                {
                    image.Data[i] = ushort.MaxValue;
                }
                else if (newValue < 0)
                {
                    image.Data[i] = 0;
                }
                else
                {
                    image.Data[i] = (ushort)newValue;
                }
            }
        }

        /// <summary>
        /// This method will inplace transpose the image.
        /// </summary>
        /// <param name="image"></param>
        /// <exception cref="ArgumentNullException"></exception>
        /// <exception cref="ArgumentOutOfRangeException"></exception>
        public static void Transpose<T>(this IImage<T> image)
        {
            CheckImageArgument(image);

            if (image.Width != image.Height)
            {
                var height = image.Height;
                var width = image.Width;
                T[] outData = new T[height * width];

                for (var row = 0; row < image.Height; row++)
                {
                    for (var col = 0; col < image.Width; col++)
                    {
                        var origIndex = row * image.Width + col;
                        // Element (row, col) moves to (col, row) in a grid that is height columns
                        // wide. Example: Width 3, Height 2, pixel (1, 2) at index 5 moves to 2 * 2
                        // + 1 = 5, i.e. row 2, column 1.
                        var transposeIndex = col * height + row;
                        outData[transposeIndex] = image.Data[origIndex];
                    }
                }

                image.Data = outData;
                // Width and Height are swapped only after Data holds the transposed layout.
                image.Height = width;
                image.Width = height;
            }
            else
            {
                // (almost) inplace
                for (var row = 0; row < image.Height; row++)
                {
                    // Only the upper triangle is visited, so each off-diagonal pair is swapped
                    // exactly once and the diagonal stays put.
                    for (var col = row + 1; col < image.Width; col++)
                    {
                        var origIndex = row * image.Width + col;
                        var transposeIndex = col * image.Width + row;

                        var dummy = image.Data[transposeIndex];
                        image.Data[transposeIndex] = image.Data[origIndex];
                        image.Data[origIndex] = dummy;
                    }
                }
            }

            // The ROI is transposed too: X and Y swap, and Width and Height swap.
            IRoi result = new BasicRoi(image.Roi);
            result.X = image.Roi.Y;
            result.Y = image.Roi.X;
            result.Width = image.Roi.Height;
            result.Height = image.Roi.Width;
            image.Roi = result;

        }

        /// <summary>
        /// Shared precondition for the image methods. A null image throws ArgumentNullException;
        /// null Data or a zero dimension throws ArgumentOutOfRangeException.
        /// </summary>
        private static void CheckImageArgument<T>(IImage<T> image)
        {
            if (image == null)
            {
                throw new ArgumentNullException("image");
            }

            if (image.Data == null)
            {
                throw new ArgumentOutOfRangeException("image", "image.Data must not be null");
            }

            if (image.Width == 0 || image.Height == 0)
            {
                throw new ArgumentOutOfRangeException("image", "Width or Height == 0");
            }
        }

        private static void CheckWindowSize(int size)
        {
            // 46340² = 2,147,395,600 still fits in an int, while 46341² does not, so size * size
            // cannot overflow. Even sizes have no centre pixel and are rejected, which also
            // excludes 0.
            if (size < 0 || size % 2 == 0 || size > 46340)
            {
                // Overflow risk: After extraction the environment is decided via sorting. size is integer.
                throw new ArgumentOutOfRangeException("size", size, "Size of symmetric environment not allowed to be even. Non-negative number required. Must not be too big.");
            }
        }

        private static bool IsFloat<T>(T value)
        {
            // Checks the runtime type of the boxed value, so T's own constraints do not matter.
            // Types such as char or bool match neither helper.
            return value is float || value is double || value is decimal;
        }

        private static bool IsInteger<T>(T value)
        {
            // All eight built-in integer widths count. The callers convert these through
            // Convert.ToInt32.
            return value is byte || value is sbyte || value is ushort || value is short || value is uint || value is int || value is ulong || value is long;
        }

    }
}
