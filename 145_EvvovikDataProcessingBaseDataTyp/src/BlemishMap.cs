/*
 * Keeps a sensor's defective-pixel list as run-length items (row runs, column runs and single
 * pixels) and converts it to and from binary blobs, pixel offset sets, byte masks and a short
 * matrix in which each pixel holds type*100 + reason*10 + origin. Offset sets and coded matrices
 * become items through one grouping rule: a row pass turns four or more adjacent pixels into a row
 * item, a column pass does the same with what is left, and the remaining pixels become single
 * items. AddBlemish is the main way items enter the private list and rejects a second item with
 * the same start Offset; the array constructor adds items directly. The readers start maps at
 * width and height -1 so that a blob without dimensions leaves that marker.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Evvovik.DataProcessing.Base.Definitions;
using Evvovik.DataProcessing.Base.Exceptions;
using Evvovik.DataProcessing.Tools.CommonUtils;

namespace Evvovik.DataProcessing.Base.DataTypes
{
    // Class encapsulation all functionality needed for handling blemishes.
    public class BlemishMap
    {
        /// <summary>
        /// Width, height and offsets are stored without checks; the item list starts empty and
        /// every other constructor chains to this one.
        /// </summary>
        public BlemishMap(int width, int height, int offsetX, int offsetY)
        {
            Width = width;
            Height = height;
            OffsetX = offsetX;
            OffsetY = offsetY;
            _blemishes = new List<BlemishMapItem>();
        }

        /// <summary>
        /// Items are appended straight to the list and skip the Offset check in AddBlemish, so
        /// duplicates given here are kept; a null array gives an empty map.
        /// </summary>
        public BlemishMap(int width, int height, int offsetX, int offsetY, BlemishMapItem[] blemishes)
            : this(width, height, offsetX, offsetY)
        {
            if (blemishes != null)
            {
                foreach (BlemishMapItem item in blemishes)
                    _blemishes.Add(item);
            }
        }

        /// <summary>
        /// Groups a set of linear pixel offsets (row * width + col) into items; a null sequence
        /// makes the SortedSet constructor throw ArgumentNullException, and duplicate offsets
        /// collapse in the set.
        /// </summary>
        public BlemishMap(int width, int height, int offsetX, int offsetY, IEnumerable<int> offsets)
            : this(width, height, offsetX, offsetY)
        {
            //convert the coordinate offsets into Blemish Items
            SortedSet<int> remainingOffsets = new SortedSet<int>(offsets);
            // Length of the run of blemished pixels that ends just before the current pixel;
            // RemoveFromBlemishMap resets it to 0 through its ref parameter after each emitted
            // run.
            int noRun;
            // Cluster numbers here start at 1 and count up across row, column and single items in
            // the order they are emitted.
            int currentCluster = 1;
            // Row pass: runs of four or more adjacent blemished pixels in one row become
            // RowBlemish items and their offsets leave the set, so the column and single passes
            // never see them again.
            for (int h = 0; h < height; h++)
            {
                noRun = 0;
                for (int w = 0; w < width; w++)
                {
                    int currentOffset = h * width + w;
                    // A run of three or fewer ends at the first clean pixel and is dropped back to
                    // 0; its offsets stay in the set for the later passes.
                    if (remainingOffsets.Contains(currentOffset))
                    {
                        noRun++;
                    }
                    else if (noRun > 3)
                    {
                        // The run ends just before this clean pixel, so it starts noRun pixels
                        // back; with width 10 and offsets 12..16, pixel 17 ends a run of 5, giving
                        // start 12, Row 1, Col 2, Len 5.
                        int start = currentOffset - noRun;
                        BlemishMapItem item = new BlemishMapItem
                        {
                            Offset = start,
                            Len = noRun,
                            Row = h,
                            Col = start % width,
                            ClusterIndex = currentCluster,
                            BlemishType = BlemishMapItem.BlemishTypes.RowBlemish,
                            Origin = BlemishMapItem.BlemishOrigin.Calculated,
                            Reason = BlemishMapItem.BlemishReason.Unknown
                        };
                        currentCluster++;
                        AddBlemish(item);
                        // Step 1 removes the run's consecutive offsets from the set; the call also
                        // sets noRun back to 0.
                        RemoveFromBlemishMap(remainingOffsets, ref noRun, start, 1);
                    }
                    else
                    {
                        noRun = 0;
                    }

                }
                // Catches a run that reaches the last column, where no clean pixel follows to
                // close it.
                if (noRun > 3)
                {
                    // The run ends at the row's last pixel, so it starts noRun pixels before the
                    // row end; with width 10, row 1 and noRun 4 the start is 10 + 10 - 4 = 16.
                    int start = h * width + width - noRun;
                    BlemishMapItem item = new BlemishMapItem
                    {
                        Offset = start,
                        Len = noRun,
                        Row = h,
                        Col = start % width,
                        ClusterIndex = currentCluster,
                        BlemishType = BlemishMapItem.BlemishTypes.RowBlemish,
                        Origin = BlemishMapItem.BlemishOrigin.Calculated,
                        Reason = BlemishMapItem.BlemishReason.Unknown
                    };
                    currentCluster++;
                    AddBlemish(item);
                    RemoveFromBlemishMap(remainingOffsets, ref noRun, start, 1);
                }
            }
            // Column pass over the offsets the row pass left: vertical runs of four or more become
            // ColBlemish items, and a step of width removes them from the set.
            for (int w = 0; w < width; w++)
            {
                noRun = 0;
                for (int h = 0; h < height; h++)
                {
                    int currentOffset = h * width + w;
                    if (remainingOffsets.Contains(currentOffset))
                    {
                        noRun++;
                    }
                    else if (noRun > 3)
                    {
                        // Going back noRun rows from the clean pixel finds the first pixel of the
                        // run; with width 10 a run of 4 that ends before offset 53 starts at 53 -
                        // 40 = 13, Row 1.
                        int start = currentOffset - noRun * width;
                        BlemishMapItem item = new BlemishMapItem
                        {
                            Offset = start,
                            Row = start / width,
                            Col = w,
                            Len = noRun,
                            ClusterIndex = currentCluster,
                            BlemishType = BlemishMapItem.BlemishTypes.ColBlemish,
                            Origin = BlemishMapItem.BlemishOrigin.Calculated,
                            Reason = BlemishMapItem.BlemishReason.Unknown
                        };
                        currentCluster++;
                        AddBlemish(item);
                        RemoveFromBlemishMap(remainingOffsets, ref noRun, start, width);
                    }
                    else
                    {
                        noRun = 0;
                    }

                }
                if (noRun > 3)
                {
                    // A run that touches the bottom row starts noRun rows above the end of column
                    // w; with width 10, height 6, w 3 and noRun 4 this is 60 + 3 - 40 = 23, Row 2.
                    int start = height * width + w - noRun * width;
                    BlemishMapItem item = new BlemishMapItem
                    {
                        Offset = start,
                        Row = start / width,
                        Col = w,
                        Len = noRun,
                        ClusterIndex = currentCluster,
                        BlemishType = BlemishMapItem.BlemishTypes.ColBlemish,
                        Origin = BlemishMapItem.BlemishOrigin.Calculated,
                        Reason = BlemishMapItem.BlemishReason.Unknown
                    };
                    currentCluster++;
                    AddBlemish(item);
                    RemoveFromBlemishMap(remainingOffsets, ref noRun, start, width);
                }
                else
                {
                    noRun = 0;
                }
            }
            // What is left becomes single-pixel items in ascending offset order; offsets outside
            // the grid still land here, with Row and Col taken from plain division by width.
            foreach (int offset in remainingOffsets)
            {
                BlemishMapItem item = new BlemishMapItem
                {
                    Offset = offset,
                    Row = offset / width,
                    Col = offset % width,
                    Len = 1,
                    ClusterIndex = currentCluster,
                    BlemishType = BlemishMapItem.BlemishTypes.SingleBlemish,
                    Origin = BlemishMapItem.BlemishOrigin.Calculated,
                    Reason = BlemishMapItem.BlemishReason.Unknown
                };
                currentCluster++;
                AddBlemish(item);
            }
        }

        /// <summary>
        /// Build a BlemishMatrix that has "blemish"-values and "valid"-values at all blemish-offsets and all valid ones respectively
        /// </summary>
        /// <param name="blemishMatrix">byte matrix containing blemishes and offsets</param>
        /// <param name="blemishOffsets">Array of blemish offsets</param>
        /// <param name="width">width of the matrix</param>
        /// <param name="height">height of the matrix</param>
        /// <param name="validValue">value to fill in at valid image coordinates</param>
        /// <param name="blemishValue">value to fill in at defined blemish image coordinates</param>
        /// <param name="left">left column offset of valid area. -1 if no left column cutting has to be done</param>
        /// <param name="right">right column offset of valid area. -1 if no right column cutting has to be done</param>
        /// <param name="top">top row offset of valid area. -1 if no top row cutting has to be done</param>
        /// <param name="bottom">botton row offset of valid area. -1 if no bottom row cutting has to be done</param>
        public static void BuildBlemishMatrix(out byte[] blemishMatrix, int[] blemishOffsets, int width, int height, byte validValue, byte blemishValue, int left = -1, int right = -1, int top = -1, int bottom = -1)
        {
            // The mask spans the whole width * height area; pixels are addressed as row * width +
            // col.
            blemishMatrix = new byte[width * height];

            for (int i = 0; i < blemishMatrix.Length; i++)
                blemishMatrix[i] = validValue;

            // Offsets outside the array are skipped without error; a null offset array makes the
            // foreach throw.
            foreach (int offset in blemishOffsets)
            {
                if (offset >= 0 && offset < blemishMatrix.Length)
                    blemishMatrix[offset] = blemishValue;
            }

            // Negative left or top means no cut on that side; right and bottom are exclusive
            // bounds and are clamped to the matrix size, with a negative value meaning the full
            // width or height.
            left = Math.Max(left, 0);
            // Example: width 4 with right 3 keeps columns 0..2 and clears column 3, whether or not
            // it was blemished.
            right = right < 0 ? width : Math.Min(right, width);
            top = Math.Max(top, 0);
            bottom = bottom < 0 ? height : Math.Min(bottom, height);

            // cut all data that falls outside of the valid matrix borders
            for (int i = 0; i < blemishMatrix.Length; i++)
            {
                // The row and column come back from the linear index, so width must be non-zero
                // whenever the matrix is non-empty.
                int row = i / width;
                int col = i % width;

                // Cut pixels get 0 rather than validValue, so a caller that picks 0 as validValue
                // or blemishValue cannot tell cut pixels apart from those.
                if (row < top || row >= bottom || col < left || col >= right)
                    blemishMatrix[i] = 0;
            }
        }

        /// <summary>
        /// Build a Blemish matrix that has set Blemish Type, Origin and Reason in all corresponding blemish offset
        /// </summary>
        /// <param name="blemishmap">the Blemishmap to use</param>
        /// <param name="width">the width of the resulting matrix</param>
        /// <param name="height">the height of the resulting matrix</param>
        /// <param name="offsetCol">the column offset</param>
        /// <param name="offsetRow">the row offset</param>
        public static short[] BuildBlemishMatrixWithOriginInformation(BlemishMap blemishmap, out int width, out int height, out int offsetCol, out int offsetRow)
        {
            // The output parameters echo the map's own size and offset, so the matrix covers
            // exactly the map's window.
            if (blemishmap == null)
                throw new ArgumentNullException("blemishmap");

            width = blemishmap.Width;
            height = blemishmap.Height;
            offsetCol = blemishmap.OffsetX;
            offsetRow = blemishmap.OffsetY;
            // Every pixel starts at -1, which marks it as clean; coded values from
            // EncodeBlemishMapItem are not negative when the enum values are not negative.
            short[] blemishMatrix = new short[width * height];

            for (int i = 0; i < width * height; i++)
                blemishMatrix[i] = -1;

            // limits
            int lowerRow = offsetRow;
            // Window bounds are in absolute sensor coordinates: the map offset plus its width or
            // height, upper bounds exclusive.
            int upperRow = offsetRow + height;
            int lowerCol = offsetCol;
            int upperCol = offsetCol + width;

            // Each item is walked pixel by pixel from its start, after shifting it by the map
            // offset into absolute coordinates.
            foreach (BlemishMapItem bmi in blemishmap.GetAllItems())
            {
                // Adding the map offset here and subtracting it again below makes the matrix index
                // equal to the item's map-relative row * width + col.
                int r = bmi.Row + blemishmap.OffsetY;
                int c = bmi.Col + blemishmap.OffsetX;

                for (int i = 0; i < bmi.Len; i++)
                {
                    // Inside the window each step writes the item's code and then moves one row
                    // down for a column item or one column right for any other type.
                    if (r >= lowerRow && r < upperRow && c >= lowerCol && c < upperCol)
                    {
                        // Example: width 10, item Row 2 Col 3 gives index 2 * 10 + 3 = 23,
                        // whatever the offsets are.
                        int blemishMatrixOffset = (r - offsetRow) * width + (c - offsetCol);
                        blemishMatrix[blemishMatrixOffset] = EncodeBlemishMapItem(bmi);
                        if (bmi.BlemishType == BlemishMapItem.BlemishTypes.ColBlemish)
                            r++;
                        else
                            c++;
                    }
                }
            }

            return blemishMatrix;
        }

        /// <summary>
        /// builds blemish offsets for a given image's width and height by checking valid offsets from a blemishmap
        /// </summary>
        /// <param name="blemishmap">BlemishMap parsed from a blemishfile</param>
        /// <param name="imageWidth">The width of the image, to limit the number of excess offsets</param>
        /// <param name="imageHeight">The height of the image, to limit the number of excess offsets</param>
        /// <param name="imageOffsetCol">the column offset of the sensor used to acquire the image</param>
        /// <param name="imageOffsetRow">the row offset of the sensor used to acquire the image</param>
        /// <returns>The number of blemish offsets extracted from the blemish file</returns>
        public static int BuildBlemishOffsets(out int[] blemishOffsets, BlemishMap blemishmap, int imageWidth, int imageHeight, int imageOffsetCol, int imageOffsetRow)
        {
            // Translates map items into linear offsets inside an image window that may sit
            // anywhere on the sensor.
            if (blemishmap == null)
                throw new ArgumentNullException("blemishmap");

            List<int> offsets = new List<int>();
            // limits
            int lowerRow = imageOffsetRow;
            // Window bounds in absolute sensor coordinates, upper bounds exclusive.
            int upperRow = imageOffsetRow + imageHeight;
            int lowerCol = imageOffsetCol;
            int upperCol = imageOffsetCol + imageWidth;


            // Overlapping items produce repeated offsets; the list is not deduplicated.
            foreach (BlemishMapItem bmi in blemishmap.GetAllItems())
            {
                // Item coordinates are relative to the map; adding the map offset places them on
                // the sensor.
                int r = bmi.Row + blemishmap.OffsetY;
                int c = bmi.Col + blemishmap.OffsetX;

                for (int i = 0; i < bmi.Len; i++)
                {
                    if (r >= lowerRow && r < upperRow && c >= lowerCol && c < upperCol)
                    {
                        // Example: map offset (2, 1), RowBlemish at Row 3 Col 5 Len 3, image
                        // offset col 4 row 2, width 10: r = 4, c = 7, 8, 9, giving offsets 23, 24,
                        // 25.
                        int blemishOffset = (r - imageOffsetRow) * imageWidth + (c - imageOffsetCol);
                        offsets.Add(blemishOffset);
                    }
                    // The walk always advances, so pixels of a run outside the window are skipped
                    // while the rest of the run is still emitted.
                    if (bmi.BlemishType == BlemishMapItem.BlemishTypes.ColBlemish)
                        r++;
                    else
                        c++;
                }
            }

            // The returned count always equals the length of the output array.
            blemishOffsets = offsets.ToArray();
            return offsets.Count;
        }

        /// <summary>
        /// builds blemish offsets for a given image's width and height by checking valid offsets from a blemish blob
        /// </summary>
        /// <param name="blemishBlob">parsed from a blemish configuration file</param>
        /// <param name="baseWidth">full sensor width</param>
        /// <param name="baseHeight">full sensor height</param>
        /// <param name="width">The width of the image, to limit the number of excess offsets</param>
        /// <param name="height">The height of the image, to limit the number of excess offsets</param>
        /// <returns>The number of blemish offsets extracted from the blemish file</returns>
        public static int BuildBlemishOffsets(out int[] blemishOffsets, byte[] blemishBlob, int baseWidth, int baseHeight, int width, int height)
        {
            // Turns a raw calibration blob into offsets for an image that is the full sensor or a
            // smaller, scaled version of it.
            List<int> offsets = new List<int>();
            // This flag is true whenever the target is smaller than the sensor in either
            // dimension; it then selects the scaling step below.
            bool upsampling = (baseWidth > width) || (baseHeight > height);
            // A target larger than the sensor in either dimension is refused with
            // DataProcessingException.
            if ((width > baseWidth) || (height > baseHeight))
            {
                string error = string.Format("No upsampling in BlemishCorrection, expecting width({0}) <= baseWidth({1}) && height({2}) <= baseHeight({3})",
                    width, baseWidth, height, baseHeight);
                blemishOffsets = null;
                throw new DataProcessingException(error);
            }

            // A null blob is accepted and gives an empty offset array and a count of 0.
            if (blemishBlob != null)
            {
                BlemishMap blemishmap;
                // Only InvalidDataException from the parser is wrapped in DataProcessingException;
                // other read errors, such as running off the end of a short blob, pass through
                // unchanged.
                try
                {
                    ReadBlemishMapPreEO2(blemishBlob, out blemishmap);
                }
                catch (InvalidDataException e)
                {
                    throw new DataProcessingException("Corrupted BlemishBlob detected " + e.Message);
                }
                BlemishMapItem[] bmis = blemishmap.GetAllItems();
                // The product is taken as long so that large sensor dimensions cannot overflow int
                // in the range check.
                long sensorSize = (long)baseWidth * baseHeight;
                for (int i = 0; i < bmis.Length; i++)
                {
                    // Column items advance one full sensor row per pixel; every other type
                    // advances one pixel along the row.
                    int step = bmis[i].BlemishType == BlemishMapItem.BlemishTypes.ColBlemish ? baseWidth : 1;
                    // A length of 0 or less still yields the item's start pixel.
                    int len = Math.Max(bmis[i].Len, 1);
                    for (int j = 0; j < len; j++)
                    {
                        int offset = bmis[i].Offset + j * step;
                        // Pixels outside the full sensor are dropped.
                        if (offset < 0 || offset >= sensorSize)
                            continue;
                        // Sensor coordinates are scaled down to the target size by integer
                        // division, so several sensor pixels can map to the same target pixel, and
                        // repeats are kept.
                        if (upsampling)
                        {
                            int moduloCol = offset % baseWidth;
                            int moduloRow = offset / baseWidth;
                            // Example: baseWidth 1000, baseHeight 800, width 500, height 400,
                            // offset 2003: col 3 and row 2 become col 1 and row 1, so the offset
                            // is 1 * 500 + 1 = 501.
                            moduloCol = (moduloCol * width) / baseWidth;
                            offset = ((moduloRow * height) / baseHeight) * width + moduloCol;
                        }
                        offsets.Add(offset);
                    }
                }
            }

            blemishOffsets = offsets.ToArray();
            return offsets.Count;
        }

        /// <summary>
        /// Splits a code from EncodeBlemishMapItem back into its parts: hundreds give the type,
        /// tens the reason, units the origin, so 213 gives type 2, reason 1, origin 3.
        /// </summary>
        public static void DecodeBlemishMapItem(Int16 input, out BlemishMapItem.BlemishTypes type, out BlemishMapItem.BlemishReason reason, out BlemishMapItem.BlemishOrigin origin)
        {
            // Integer division truncates toward zero, so -1 decodes as type 0, reason 0, origin
            // -1; the callers here decode only values that are 0 or more.
            int t = (input / 100);
            int r = (input - t * 100) / 10;
            int o = (input - t * 100) - r * 10;

            type = (BlemishMapItem.BlemishTypes)t;
            origin = (BlemishMapItem.BlemishOrigin)o;
            reason = (BlemishMapItem.BlemishReason)r;
        }

        /// <summary>
        /// Packs an item's type, reason and origin into one short matrix value.
        /// </summary>
        public static Int16 EncodeBlemishMapItem(BlemishMapItem bmi)
        {
            return EncodeBlemishMapItem(bmi.BlemishType, bmi.Reason, bmi.Origin);
        }

        /// <summary>
        /// The decimal packing round-trips only when reason and origin are each 0..9 and type * 100
        /// still fits in a short; larger values spill into the next digit.
        /// </summary>
        public static Int16 EncodeBlemishMapItem(BlemishMapItem.BlemishTypes type, BlemishMapItem.BlemishReason reason, BlemishMapItem.BlemishOrigin origin)
        {
            return (Int16)(((int)type) * 100 + ((int)reason) * 10 + ((int)origin));
        }

        // Merge Maps
        public static BlemishMap MergeBlemishMatrices(Int16[] matrixA, Int16[] matrixB, int width, int height, int offsetRow, int offsetCol)
        {
            if (matrixA == null)
                throw new ArgumentNullException("matrixA");

            // With no second matrix the first is regrouped alone; ConvertOriginMatrix overwrites
            // consumed pixels with 0, so matrixA itself is altered on this path.
            if (matrixB == null)
                return ConvertOriginMatrix(matrixA, width, height, offsetRow, offsetCol);

            // Both matrices must have exactly width * height entries.
            if ((matrixA.Length != matrixB.Length) || (matrixA.Length != width * height) || (matrixB.Length != width * height))
                throw new ArgumentException("Matrix sizes or width and height do not match");

            Int16[] mergedMatrix = new Int16[width * height];

            for (int offset = 0; offset < width * height; offset++)
            {
                //BlemishTypes.ColBlemish has priority
                if (matrixA[offset] >= 0)
                {
                    if (matrixB[offset] >= 0)
                    {
                        // When both matrices mark a pixel, a row or column code in A wins, then
                        // one in B, then a single-pixel code in A, else B's code.
                        BlemishMapItem.BlemishTypes typeA; BlemishMapItem.BlemishReason reasonA; BlemishMapItem.BlemishOrigin originA;
                        DecodeBlemishMapItem(matrixA[offset], out typeA, out reasonA, out originA);
                        BlemishMapItem.BlemishTypes typeB; BlemishMapItem.BlemishReason reasonB; BlemishMapItem.BlemishOrigin originB;
                        DecodeBlemishMapItem(matrixB[offset], out typeB, out reasonB, out originB);
                        //higher lines- and col-priority
                        if (typeA == BlemishMapItem.BlemishTypes.ColBlemish || typeA == BlemishMapItem.BlemishTypes.RowBlemish)
                            mergedMatrix[offset] = matrixA[offset];
                        else if (typeB == BlemishMapItem.BlemishTypes.ColBlemish || typeB == BlemishMapItem.BlemishTypes.RowBlemish)
                            mergedMatrix[offset] = matrixB[offset];
                        else if (typeA == BlemishMapItem.BlemishTypes.SingleBlemish)
                            mergedMatrix[offset] = matrixA[offset];
                        else
                            mergedMatrix[offset] = matrixB[offset];
                    }

                    else mergedMatrix[offset] = matrixA[offset];
                }
                else
                {
                    // A pixel clean in A takes B's code, and any negative value in B is stored as
                    // -1.
                    mergedMatrix[offset] = matrixB[offset] >= 0 ? matrixB[offset] : (Int16)(-1);
                }
            }

            // The merged per-pixel codes are regrouped into row, column and single items, so the
            // resulting item shapes come from pixel layout and not from the input types.
            return ConvertOriginMatrix(mergedMatrix, width, height, offsetRow, offsetCol);
        }

        /// <summary>
        /// Unions the pixels of several maps into one map grouped by the run-detection constructor.
        /// </summary>
        public static BlemishMap MergeMaps(params BlemishMap[] inmaps)
        {
            // A missing or empty argument, a null first map or any null map further on makes the
            // result null.
            if (inmaps == null || (inmaps.Length <= 0) || (inmaps[0] == null))
                return null;

            SortedSet<int> mergedoffsets = new SortedSet<int>();
            // The first map fixes the size; every map's pixels are clipped to that size at sensor
            // origin (0, 0) after their own offsets are applied.
            int width = inmaps[0].Width;
            int height = inmaps[0].Height;

            foreach (BlemishMap map in inmaps)
            {
                if (map == null)
                    return null;

                int[] offsets;
                // With image offset (0, 0), each map's offset moves its pixels into the merged
                // grid before clipping.
                BuildBlemishOffsets(out offsets, map, width, height, 0, 0);
                mergedoffsets.UnionWith(offsets);
            }

            // The sorted set has already removed pixels that several maps share; the result has
            // offset (0, 0) and regrouped items.
            return new BlemishMap(width, height, 0, 0, mergedoffsets);
        }

        /**
         * Read a blemish file from a .blm filename
         **/
        public static BlemishMap ReadBlemishMap(string filename)
        {
            // The whole file is read into memory and parsed by the buffer overload.
            return ReadBlemishMap(File.ReadAllBytes(filename));
        }

        /**
         * Read a blemish file from a DeviceCalibrationFile
         **/
        public static BlemishMap ReadBlemishMap(DeviceCalibrationFile blemishFile)
        {
            // Parses the calibration payload carried by the device file with the buffer overload.
            return ReadBlemishMap(blemishFile.CalibData);
        }

        /**
         * Read a blemish file from a buffer
         **/
        public static BlemishMap ReadBlemishMap(byte[] buffer)
        {
            // Width and height stay -1 unless the blob carries them, and offsets stay 0 unless a
            // BM11 or BM12 header sets them.
            BlemishMap result = new BlemishMap(-1, -1, 0, 0);

            bool hasOrigin = false;
            int noBlemishes = -1;

            // Supported layouts: a BM11 or BM12 header with offsets, size and count; a legacy int
            // -1 followed by width, height and count; or a bare count; each is followed by the
            // items.
            using (MemoryStream ms = new MemoryStream(buffer))
            using (BinaryReader binRead = new BinaryReader(ms))
            {
                // check first 4 bytes, whether it is a ushort (legacy file) or "BM" (new file) 
                if (binRead.PeekChar() == 'B')
                {
                    // PeekChar and ReadChars use the reader's default UTF-8 decoding, so the four
                    // ASCII signature characters take four bytes.
                    char[] version = binRead.ReadChars(4);

                    // BM11 is the header WriteBlemishMap writes when ms2Format is false, and its
                    // items carry origin and reason.
                    if (new String(version) == "BM11") // no AdditionalHeaderLength
                    {
                        result.OffsetX = binRead.ReadInt32(); // each int is 4 bytes
                        result.OffsetY = binRead.ReadInt32();
                        result.Width = binRead.ReadInt32(); // 12 bytes read so far
                        result.Height = binRead.ReadInt32();

                        hasOrigin = true;
                        noBlemishes = binRead.ReadInt32();
                    }
                    else if (new String(version) == "BM12") // with AdditionalHeaderLength
                    {
                        // Same as BM11 but with one extra int after the count, stored in
                        // XMLLength; item reading then continues at the next int.
                        result.OffsetX = binRead.ReadInt32(); // each int is 4 bytes
                        result.OffsetY = binRead.ReadInt32();
                        result.Width = binRead.ReadInt32(); // 12 bytes read so far
                        result.Height = binRead.ReadInt32();

                        hasOrigin = true;
                        noBlemishes = binRead.ReadInt32();
                        result.XMLLength = binRead.ReadInt32();
                    }
                    else
                    {
                        // A leading 'B' that is not a known signature is read again from the start
                        // as a legacy buffer.
                        if (ms != null)
                            ms.Seek(0, SeekOrigin.Begin);
                    }
                }

                // else no header found, otherwise read as usual
                if (!hasOrigin)
                {
                    // In the legacy layout -1 flags an explicit width and height; any other value
                    // is the item count itself, which is also how an ms2Format blob from
                    // WriteBlemishMap is read.
                    int val = binRead.ReadInt32();
                    // An empty buffer fails on the first ReadInt32 with EndOfStreamException.
                    if (val == -1)
                    {
                        result.Width = binRead.ReadInt32();
                        result.Height = binRead.ReadInt32();
                        noBlemishes = binRead.ReadInt32();
                    }
                    else
                        noBlemishes = val;
                }

                // Each item is six ints (type, offset, row, col, length, cluster), plus origin and
                // reason in the BM11 and BM12 layouts; a zero or negative count reads no items.
                for (int i = 0; i < noBlemishes; i++)
                {
                    BlemishMapItem bi = new BlemishMapItem();
                    bi.BlemishType = (BlemishMapItem.BlemishTypes)binRead.ReadInt32();
                    bi.Offset = binRead.ReadInt32();
                    bi.Row = binRead.ReadInt32();
                    bi.Col = binRead.ReadInt32();
                    bi.Len = binRead.ReadInt32();

                    bi.ClusterIndex = binRead.ReadInt32();

                    // Layouts without origin and reason leave both at Unknown.
                    bi.Origin = BlemishMapItem.BlemishOrigin.Unknown;
                    bi.Reason = BlemishMapItem.BlemishReason.Unknown;
                    if (hasOrigin)
                    {
                        int origin = binRead.ReadInt32();
                        int reason = binRead.ReadInt32();

                        try
                        {
                            bi.Origin = (BlemishMapItem.BlemishOrigin)origin;
                        }
                        catch { } // use default if not defined

                        try
                        {
                            bi.Reason = (BlemishMapItem.BlemishReason)reason;
                        }
                        catch { } // use default if not defined
                    }

                    // AddBlemish drops an item whose Offset is already present, so the map can
                    // hold fewer items than the stored count.
                    result.AddBlemish(bi);
                }
            }

            return result;
        }

        /// <summary>
        /// Parses the older calibration blob format that BuildBlemishOffsets reads; it sets only
        /// width, height and items and leaves the offset at (0, 0).
        /// </summary>
        public static void ReadBlemishMapPreEO2(byte[] blemishBlob, out BlemishMap blemishmap)
        {
            using (MemoryStream stream = new MemoryStream(blemishBlob))
            using (BinaryReader binRead = new BinaryReader(stream))
            {
                // The map exists from the start, so when an exception is thrown the out parameter
                // still holds a partly filled map.
                blemishmap = new BlemishMap(-1, -1, 0, 0);
                char[] header;
                // The signature after an optional CH wrapper is returned in header; without the
                // wrapper the type is 0 and passes only if that equals the 3D blemish-map type.
                ushort cbCalibType = ReadCHHeader(binRead, out header);
                if (!((TagP2K_CB_CALIBRATION_TYPE)cbCalibType == TagP2K_CB_CALIBRATION_TYPE.P2K_CALIBRATION_3D_BLEMISHMAP))
                {
                    throw new InvalidDataException(String.Format("No Blemishmap data: {0}", (TagP2K_CB_CALIBRATION_TYPE)cbCalibType));
                }

                // The error message prints the low byte of each signature character in hex.
                if (!string.Equals("BM10", new string(header)))
                {
                    throw new InvalidDataException(String.Format(
                            "Invalid Blemishmap data: header = {0:x2} {1:x2} {2:x2} {3:x2}", (0xff & header[0]),
                            (0xff & header[1]), (0xff & header[2]), (0xff & header[3])));
                }

                // An extra header block of addHeaderLen characters is skipped; with plain ASCII
                // content one character is one byte.
                int addHeaderLen = binRead.ReadInt32();
                binRead.ReadChars(addHeaderLen);
                uint dimX = binRead.ReadUInt32();
                uint dimY = binRead.ReadUInt32();

                // dimX divides each stored position below to get row and column, so 0 is refused
                // before any item is read.
                if (dimX == 0)
                {
                    throw new InvalidDataException("Stored width of BlemishData is 0");
                }

                // The block tag must match the same value as BLEMISHINFOTAG.
                uint tag = binRead.ReadUInt32();
                if (tag != 0xa001)
                {
                    throw new InvalidDataException(String.Format("Invalid Blemishmap data: tag=0x{0:x}", tag));
                }

                blemishmap.Width = (int)dimX;
                blemishmap.Height = (int)dimY;

                // This uint32 is read only to move past it; its value is not used.
                binRead.ReadUInt32();
                uint noOfsets = binRead.ReadUInt32();

                // Items are four uint32 each: type, linear position, length and cluster; row and
                // column come from the position and dimX.
                for (int i = 0; i < noOfsets; i++)
                {
                    BlemishMapItem bi;
                    bi.BlemishType = (BlemishMapItem.BlemishTypes)binRead.ReadUInt32();
                    uint pos = binRead.ReadUInt32();
                    bi.Offset = (int)pos;
                    // Example: dimX 640 and position 1290 give Row 2, Col 10.
                    bi.Row = (int)(pos / dimX);
                    bi.Col = (int)(pos % dimX);
                    bi.Len = (int)binRead.ReadUInt32();
                    bi.ClusterIndex = (int)binRead.ReadUInt32();
                    // This format stores no reason or origin, so both are Unknown.
                    bi.Reason = BlemishMapItem.BlemishReason.Unknown;
                    bi.Origin = BlemishMapItem.BlemishOrigin.Unknown;
                    blemishmap.AddBlemish(bi);
                }
            }
        }

        // Writing blemishmaps to buffer
        public static byte[] WriteBlemishMap(BlemishMapItem[] blemishmap, int width, int height, int offsetX = 0, int offsetY = 0, bool ms2Format = false)
        {
            // The array constructor keeps every item as given, including repeated offsets, and a
            // null array writes an empty map.
            return new BlemishMap(width, height, offsetX, offsetY, blemishmap).WriteBlemishMap(ms2Format);
        }

        // Adds a blemish to the current file, if the offset is not blemished yet
        public void AddBlemish(BlemishMapItem item)
        {
            // Only the start Offset is compared, not type or length, and the list is scanned on
            // each call, so adding n items costs about n squared comparisons.
            if (!(from x in _blemishes where x.Offset == item.Offset select x).Any())
                _blemishes.Add(item);
        }

        // Adds an array of blemishes to the current file, if the offsets are not blemished yet
        public void AddBlemish(BlemishMapItem[] items)
        {
            if (items == null)
                return;

            foreach (BlemishMapItem item in items)
                AddBlemish(item);
        }


        // Counts the number of blemishes
        public int CountBlemishes()
        {
            // Counts items, not pixels: a row run of any length counts once.
            return _blemishes.Count;
        }

        // Counts the number of blemishes grouped by their type
        public int CountBlemishes(out int noCol, out int noRow, out int noSingle, out int noBlinker)
        {
            // Types other than the four counted here are still included in the returned total.
            noCol = (from x in _blemishes where x.BlemishType == BlemishMapItem.BlemishTypes.ColBlemish select x).Count();
            noRow = (from x in _blemishes where x.BlemishType == BlemishMapItem.BlemishTypes.RowBlemish select x).Count();
            noSingle = (from x in _blemishes where x.BlemishType == BlemishMapItem.BlemishTypes.SingleBlemish select x).Count();
            noBlinker = (from x in _blemishes where x.BlemishType == BlemishMapItem.BlemishTypes.BlinkerBlemish select x).Count();
            return _blemishes.Count;
        }

        // Counts the number of blemishes grouped by their type; single pixel defects are class 2 when another
        // single pixel defect touches them (8-neighbourhood), else class 1
        public int CountBlemishes(out int noCol, out int noRow, out int noSingle, out int noClass1, out int noClass2, out int noBlinker)
        {
            var total = CountBlemishes(out noCol, out noRow, out noSingle, out noBlinker);
            // Single items are counted over distinct (Row, Col) positions, so two single items at
            // the same position count once.
            var singles = new HashSet<(int, int)>(from x in _blemishes where x.BlemishType == BlemishMapItem.BlemishTypes.SingleBlemish select (x.Row, x.Col));
            // A position is class 2 when another single position lies within one row and one
            // column; singles (5, 5), (5, 6) and (9, 9) give class 2 = 2 and class 1 = 1.
            noClass2 = singles.Count(p => singles.Any(q => q != p && Math.Abs(q.Item1 - p.Item1) <= 1 && Math.Abs(q.Item2 - p.Item2) <= 1));
            noClass1 = singles.Count - noClass2;
            return total;
        }

        // Blemish counts of this map as XML
        public System.Xml.Linq.XElement LogBlemishStatistics(string sensorSerialNo)
        {
            // A null serial number is written as an empty attribute.
            var total = CountBlemishes(out int noCol, out int noRow, out int noSingle, out int noClass1, out int noClass2, out int noBlinker);
            return new System.Xml.Linq.XElement("BlemishStatistics",
                new System.Xml.Linq.XAttribute("SensorSerialNo", sensorSerialNo ?? string.Empty),
                new System.Xml.Linq.XElement("Blemishes", total),
                new System.Xml.Linq.XElement("ColumnDefects", noCol),
                new System.Xml.Linq.XElement("RowDefects", noRow),
                new System.Xml.Linq.XElement("SinglePixelDefects", noSingle),
                new System.Xml.Linq.XElement("Class1Defects", noClass1),
                new System.Xml.Linq.XElement("Class2Defects", noClass2),
                new System.Xml.Linq.XElement("BlinkerPixels", noBlinker));
        }

        // Gets all blemishes in the blemishmap
        public BlemishMapItem[] GetAllItems()
        {
            // Returns a new array, so adding to or removing from it leaves the map's list
            // unchanged.
            return _blemishes.ToArray();
        }

        // Get blemish matrix
        public byte[] GetBlemishMatrix(byte validValue, byte blemishValue)
        {
            // Uses the map's own Width and Height, so a map still at -1 from a reader cannot
            // produce a matrix.
            byte[] blemishMatrix = new byte[Width * Height];

            for (int i = 0; i < blemishMatrix.Length; i++)
                blemishMatrix[i] = validValue;

            // Each item marks the single pixel at its Offset; Len is not read here.
            foreach (BlemishMapItem bi in _blemishes)
            {
                if (bi.Offset >= 0 && bi.Offset < blemishMatrix.Length)
                    blemishMatrix[bi.Offset] = blemishValue;
            }

            return blemishMatrix;
        }

        // Write blemishmap to buffer
        public byte[] WriteBlemishMap(bool ms2Format = false)
        {
            byte[] allBlemishes;

            using (MemoryStream ms = new MemoryStream())
            using (BinaryWriter bw = new BinaryWriter(ms))
            {
                // The default layout is BM11 with the map's offset and size; ms2Format leaves out
                // the header and the per-item origin and reason, so ReadBlemishMap reads it back
                // with width and height -1 and offset (0, 0).
                if (!ms2Format)
                {
                    // BinaryWriter encodes these chars as UTF-8, giving the four bytes that
                    // ReadBlemishMap checks for.
                    bw.Write(new char[] { 'B', 'M', '1', '1' });
                    bw.Write(OffsetX);
                    bw.Write(OffsetY);
                    bw.Write(Width);
                    bw.Write(Height);
                }

                if (_blemishes == null)
                    bw.Write(0);
                else
                {
                    bw.Write(_blemishes.Count);
                    foreach (BlemishMapItem bi in _blemishes)
                    {
                        bw.Write((int)bi.BlemishType);
                        bw.Write(bi.Offset);
                        bw.Write(bi.Row);
                        bw.Write(bi.Col);
                        bw.Write(bi.Len);
                        bw.Write(bi.ClusterIndex);
                        // The item layout here matches the one ReadBlemishMap expects: eight ints
                        // for BM11, six without a header.
                        if (!ms2Format)
                        {
                            bw.Write((int)bi.Origin);
                            bw.Write((int)bi.Reason);
                        }
                    }
                }
                // Shrinking the capacity to the written length makes GetBuffer return an array of
                // exactly the written bytes, with no unused tail.
                ms.Capacity = (int)ms.Length;
                allBlemishes = ms.GetBuffer();
            }
            return allBlemishes;
        }

        /// <summary>
        /// Converts an encoded blemish matrix into a blemish map
        /// </summary>
        /// <param name="blemishmatrix">The array to convert, given as Type,Reason,Origin</param>
        /// <param name="width">the width of the blemish matrix</param>
        /// <param name="height">the height of the blemish matrix</param>
        /// <param name="offsetRow">the row of the starting coordinate</param>
        /// <param name="offsetCol">the column of the starting coordinate</param>
        private static BlemishMap ConvertOriginMatrix(short[] blemishmatrix, int width, int height, int offsetRow, int offsetCol)
        {
            // Rebuilds items from a coded matrix where negative means clean; the constructor order
            // stores offsetCol as OffsetX and offsetRow as OffsetY.
            BlemishMap blemishmap = new BlemishMap(width, height, offsetCol, offsetRow);
            BlemishMapItem.BlemishTypes type; BlemishMapItem.BlemishReason reason; BlemishMapItem.BlemishOrigin origin;

            // In a first iteration detect all row artefacts
            int clusterIndex = 0;
            // Row-pass run length; any value 0 or more counts as blemished here.
            int currentCol = 0;
            for (int h = 0; h < height; h++)
            {
                currentCol = 0;
                for (int w = 0; w < width; w++)
                {
                    int currentOffset = h * width + w;
                    // The row pass takes reason and origin from the run's first pixel and always
                    // sets the type to RowBlemish.
                    if (blemishmatrix[currentOffset] >= 0)
                    {
                        currentCol++;
                    }
                    else if (currentCol > 3)
                    {
                        // Example: width 8, pixels 1..5 of row 2 coded and pixel 6 clean: start =
                        // 22 - 5 = 17, Col 1, Len 5.
                        int start = currentOffset - currentCol;
                        // A pixel with code 0 also counts as part of a run, since the test above
                        // is 0 or more.
                        DecodeBlemishMapItem(blemishmatrix[start], out type, out reason, out origin);
                        BlemishMapItem bmi = new BlemishMapItem
                        {
                            Offset = start,
                            Len = currentCol,
                            BlemishType = BlemishMapItem.BlemishTypes.RowBlemish,
                            Col = start % width,
                            Row = h,
                            ClusterIndex = clusterIndex,
                            Origin = origin,
                            Reason = reason
                        };
                        clusterIndex++;
                        blemishmap.AddBlemish(bmi);
                        // Consumed pixels are set to 0, which the column and single passes skip
                        // because they only accept values above 0; the caller's array is changed
                        // in place.
                        for (int o = 0; o < currentCol; o++)
                        {
                            blemishmatrix[start + o] = 0;
                        }
                        currentCol = 0;
                    }
                    else
                    {
                        currentCol = 0;
                    }
                }
                // A run that reaches the row's last column is closed here, since no clean pixel
                // follows it.
                if (currentCol > 3)
                {
                    // The run ends at the row end, so it starts currentCol pixels before it.
                    int start = h * width + width - currentCol;
                    DecodeBlemishMapItem(blemishmatrix[start], out type, out reason, out origin);
                    BlemishMapItem bmi = new BlemishMapItem
                    {
                        Offset = start,
                        Len = currentCol,
                        BlemishType = BlemishMapItem.BlemishTypes.RowBlemish,
                        Col = start % width,
                        Row = h,
                        ClusterIndex = clusterIndex,
                        Origin = origin,
                        Reason = reason
                    };
                    clusterIndex++;
                    blemishmap.AddBlemish(bmi);
                    for (int o = 0; o < currentCol; o++)
                    {
                        blemishmatrix[start + o] = 0;
                    }
                    currentCol = 0;
                }
            }

            // In a second iteration detect all col artefacts
            int currentRow = 0;
            for (int w = 0; w < width; w++)
            {
                currentRow = 0;
                for (int h = 0; h < height; h++)
                {
                    int currentOffset = h * width + w;
                    // From here on only positive values count, which skips the pixels the row pass
                    // already set to 0.
                    if (blemishmatrix[currentOffset] > 0)
                    {
                        currentRow++;
                    }
                    else if (currentRow > 3)
                    {
                        // The run starts currentRow rows above the clean pixel that closed it.
                        int start = currentOffset - currentRow * width;
                        DecodeBlemishMapItem(blemishmatrix[start], out type, out reason, out origin);
                        BlemishMapItem bmi = new BlemishMapItem
                        {
                            Offset = start,
                            Len = currentRow,
                            BlemishType = BlemishMapItem.BlemishTypes.ColBlemish,
                            Col = w,
                            Row = start / width,
                            ClusterIndex = clusterIndex,
                            Origin = origin,
                            Reason = reason
                        };
                        clusterIndex++;
                        blemishmap.AddBlemish(bmi);
                        for (int o = 0; o < currentRow; o++)
                        {
                            blemishmatrix[start + o * width] = 0;
                        }
                        currentRow = 0;
                    }
                    else
                    {
                        currentRow = 0;
                    }
                }
                if (currentRow > 3)
                {
                    // A run that touches the bottom row starts currentRow rows above the end of
                    // column w.
                    int start = height * width + w - currentRow * width;
                    DecodeBlemishMapItem(blemishmatrix[start], out type, out reason, out origin);
                    BlemishMapItem bmi = new BlemishMapItem
                    {
                        Offset = start,
                        Len = currentRow,
                        BlemishType = BlemishMapItem.BlemishTypes.ColBlemish,
                        Col = w,
                        Row = start / width,
                        ClusterIndex = clusterIndex,
                        Origin = origin,
                        Reason = reason
                    };
                    clusterIndex++;
                    blemishmap.AddBlemish(bmi);
                    for (int o = 0; o < currentRow; o++)
                    {
                        blemishmatrix[start + o * width] = 0;
                    }
                    currentRow = 0;
                }
                else
                {
                    currentRow = 0;
                }
            }
            // Finally detect all single artefacts
            for (int i = 0; i < width * height; i++)
            {
                // Pixels still positive after both passes become one-pixel items that keep the
                // type stored in their own code.
                if (blemishmatrix[i] > 0)
                {
                    DecodeBlemishMapItem(blemishmatrix[i], out type, out reason, out origin);
                    BlemishMapItem bmi = new BlemishMapItem
                    {
                        Offset = i,
                        Len = 1,
                        Col = i % width,
                        Row = i / width,
                        ClusterIndex = clusterIndex,
                        BlemishType = type,
                        Origin = origin,
                        Reason = reason
                    };
                    clusterIndex++;
                    blemishmap.AddBlemish(bmi);
                    blemishmatrix[i] = 0;
                }
            }

            return blemishmap;
        }

        private static ushort ReadCHHeader(BinaryReader br, out char[] header)
        {
            // Without a CH prefix these four characters are the blob's own signature and the
            // returned type is 0.
            header = br.ReadChars(4);
            String sig = new string(header);
            // With the prefix, a uint32 length, a ushort type and the rest of that block follow,
            // and the real signature comes after them.
            if (!sig.StartsWith("CH"))
                return 0;

            //skip rest of header

            ulong itemLen = br.ReadUInt32();
            // The length counts the ushort type, so anything below 2 cannot hold it.
            if (itemLen < 2)
                throw new InvalidDataException("Additional Header length in CHHeader is smaller than sizeof(ushort)");

            ushort type = br.ReadUInt16();
            // Skips what remains of the block after the two type bytes, so the next read starts at
            // the real signature.
            br.BaseStream.Seek((long)(itemLen - 2), SeekOrigin.Current);
            header = br.ReadChars(4);
            return type;
        }

        /// <summary>
        /// Removes noFound offsets from the set, starting at offset and moving by step: step 1 for
        /// a row run, width for a column run; offset 12, step 10, noFound 4 remove 12, 22, 32, 42.
        /// </summary>
        private static void RemoveFromBlemishMap(SortedSet<int> remaining, ref int noFound, int offset, int step)
        {
            for (int i = 0; i < noFound; i++)
            {
                remaining.Remove(offset + i * step);
            }
            // Reset through ref so the caller's run counter starts again after the run has been
            // stored.
            noFound = 0;
        }

        /// <summary>
        /// The readers set this to -1 when the blob does not store a height.
        /// </summary>
        public int Height { get; set; }

        public int OffsetX { get; set; }

        public int OffsetY { get; set; }

        public int Width { get; set; }

        /// <summary>
        /// Set only when a BM12 header is read; WriteBlemishMap does not write it.
        /// </summary>
        public int XMLLength { get; set; }

        /// <summary>
        /// The same value that ReadBlemishMapPreEO2 checks as a literal for the block tag.
        /// </summary>
        public const int BLEMISHINFOTAG = 0xa001;

        /// <summary>
        /// Items in insertion order; AddBlemish keeps start offsets unique, but the array
        /// constructor does not.
        /// </summary>
        private List<BlemishMapItem> _blemishes;
    }
}
