using System;
using System.Collections.Generic;
using System.Linq;

using Evvovik.DataProcessing.Base.DataTypes;
using Evvovik.DataProcessing.Base.Interfaces;

namespace Evvovik.DPEvaluation.Common.Interop
{
    /// <summary>
    /// Drawing and resizing shared by all wrappers. ROIs are in millimetres from the image centre.
    /// Outlines and text without a given colour use the image's highest grey value.
    /// </summary>
    public class CommonWrapper : ICommonWrapper
    {
        public void RenderROIToImage(IImage<float> img, Phobos.Common.RoiBaseClass roi)
        {
            var view = img.DataView;
            // The outline colour is the image maximum taken before anything is drawn.
            var colour = view.Max();
            // The ROI is converted to pixels against this image before drawing.
            DrawOutline(img.Width, img.Height, roi.ToPixelRoi(img), i => view.Array[view.Offset + i] = colour);
        }

        public void RenderROIToImage(IImage<ushort> img, Phobos.Common.RoiBaseClass roi)
        {
            var view = img.DataView;
            var colour = view.Max();
            DrawOutline(img.Width, img.Height, roi.ToPixelRoi(img), i => view.Array[view.Offset + i] = colour);
        }

        public void RenderTextToImage(IImage<float> img, string text, int posX, int posY) =>
            RenderTextToImage(img, text, posX, posY, img.DataView.Max());

        public void RenderTextToImage(IImage<float> img, string text, int posX, int posY, float foregroundColour)
        {
            var view = img.DataView;
            DrawText(img.Width, img.Height, text, posX, posY, i => view.Array[view.Offset + i] = foregroundColour);
        }

        public void RenderTextToImage(IImage<ushort> img, string text, int posX, int posY) =>
            RenderTextToImage(img, text, posX, posY, img.DataView.Max());

        public void RenderTextToImage(IImage<ushort> img, string text, int posX, int posY, ushort foregroundColour)
        {
            var view = img.DataView;
            DrawText(img.Width, img.Height, text, posX, posY, i => view.Array[view.Offset + i] = foregroundColour);
        }

        public IImage<ushort> ResizeImg(IImage<ushort> img, int newWidth, int newHeight)
        {
            var view = img.DataView;
            var data = Resample(img.Width, img.Height, i => view.Array[view.Offset + i], newWidth, newHeight)
                .Select(v => (ushort)Math.Round(Math.Min(ushort.MaxValue, Math.Max(0, v)))).ToArray();
            return new BasicImage<ushort>(newWidth, newHeight, data) { PixelSize = ScaledPixelSize(img, newWidth, newHeight) };
        }

        public IImage<float> ResizeImg(IImage<float> img, int newWidth, int newHeight)
        {
            var view = img.DataView;
            var data = Resample(img.Width, img.Height, i => view.Array[view.Offset + i], newWidth, newHeight)
                .Select(v => (float)v).ToArray();
            return new BasicImage<float>(newWidth, newHeight, data) { PixelSize = ScaledPixelSize(img, newWidth, newHeight) };
        }

        /// <summary>
        /// Keeps the physical extent constant. Example: 0.1 mm pixels at width 512 resized to 256
        /// become 0.2 mm.
        /// </summary>
        private static IPixelSize ScaledPixelSize(IImageInfo img, int newWidth, int newHeight) =>
            new PixelSize(img.PixelSize.Width * img.Width / newWidth, img.PixelSize.Height * img.Height / newHeight);

        /// <summary>
        /// Bilinear resampling on pixel centres, clamped at the borders.
        /// </summary>
        private static double[] Resample(int width, int height, Func<int, double> pixel, int newWidth, int newHeight)
        {
            // A non-positive target size is rejected before the array size and divisions use it.
            if (newWidth <= 0 || newHeight <= 0)
            {
                throw new ArgumentOutOfRangeException(nameof(newWidth), $"Invalid size {newWidth}x{newHeight}");
            }
            var result = new double[newWidth * newHeight];
            for (var y = 0; y < newHeight; y++)
            {
                // Maps the output pixel centre into source coordinates and clamps it to the image.
                // Example: height 4 to newHeight 2 gives sy 0.5 for y 0 and 2.5 for y 1.
                var sy = Math.Min(Math.Max((y + 0.5) * height / newHeight - 0.5, 0), height - 1);
                var y0 = (int)sy;
                // On the last row y1 equals y0, so interpolation never reads past the edge.
                var y1 = Math.Min(y0 + 1, height - 1);
                var ty = sy - y0;
                for (var x = 0; x < newWidth; x++)
                {
                    // Same centre mapping as for rows. Example: width 2 to newWidth 4 gives sx
                    // -0.25, clamped to 0, for x 0 and 1.25 for x 3.
                    var sx = Math.Min(Math.Max((x + 0.5) * width / newWidth - 0.5, 0), width - 1);
                    var x0 = (int)sx;
                    var x1 = Math.Min(x0 + 1, width - 1);
                    var tx = sx - x0;
                    var top = pixel(y0 * width + x0) * (1 - tx) + pixel(y0 * width + x1) * tx;
                    var bottom = pixel(y1 * width + x0) * (1 - tx) + pixel(y1 * width + x1) * tx;
                    result[y * newWidth + x] = top * (1 - ty) + bottom * ty;
                }
            }
            return result;
        }

        /// <summary>
        /// One-pixel rectangle outline, clipped to the image.
        /// </summary>
        private static void DrawOutline(int width, int height, IRoi roi, Action<int> set)
        {
            // A width or height of 0 or less still draws a one-pixel line at the ROI origin.
            var x1 = roi.X + Math.Max(roi.Width, 1) - 1;
            var y1 = roi.Y + Math.Max(roi.Height, 1) - 1;
            void Plot(int x, int y)
            {
                // Pixels outside the image are skipped, so ROIs partly off the image are drawn
                // only where they overlap it.
                if (x >= 0 && y >= 0 && x < width && y < height) set(y * width + x);
            }
            for (var x = roi.X; x <= x1; x++)
            {
                Plot(x, roi.Y);
                Plot(x, y1);
            }
            for (var y = roi.Y; y <= y1; y++)
            {
                Plot(roi.X, y);
                Plot(x1, y);
            }
        }

        /// <summary>
        /// Burns text in a 5x7 pixel font, scaled up by one step per 256 image rows; lower case
        /// is drawn as upper case, unknown characters as '?'.
        /// </summary>
        private static void DrawText(int width, int height, string text, int posX, int posY, Action<int> set)
        {
            // Scale is 1 up to 511 rows, 2 from 512 rows, 3 from 768, and so on.
            var scale = Math.Max(1, height / 256);
            var cursor = posX;
            // Null text draws nothing.
            foreach (var ch in text ?? string.Empty)
            {
                // Characters missing from the font, including lower case after upper-casing fails
                // to match, are drawn with the '?' glyph.
                if (!Font.TryGetValue(char.ToUpperInvariant(ch), out var glyph)) glyph = Font['?'];
                for (var row = 0; row < 7; row++)
                {
                    for (var col = 0; col < 5; col++)
                    {
                        // Each glyph byte is one row; bit 0x10 is the leftmost of the five
                        // columns.
                        if ((glyph[row] & (0x10 >> col)) == 0) continue;
                        for (var sy = 0; sy < scale; sy++)
                        {
                            for (var sx = 0; sx < scale; sx++)
                            {
                                // Each font pixel becomes a scale x scale block; pixels off the
                                // image are clipped.
                                var x = cursor + col * scale + sx;
                                var y = posY + row * scale + sy;
                                if (x >= 0 && y >= 0 && x < width && y < height) set(y * width + x);
                            }
                        }
                    }
                }
                // Advance by 6 cells: 5 glyph columns plus one blank spacing column.
                cursor += 6 * scale;
            }
        }

        /// <summary>
        /// Seven bytes per glyph, one per row, using only the low five bits. The '?' entry is the
        /// fallback for unknown characters and must stay.
        /// </summary>
        private static readonly Dictionary<char, byte[]> Font = new Dictionary<char, byte[]>
        {
            [' '] = new byte[] { 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00 },
            ['0'] = new byte[] { 0x0E, 0x11, 0x13, 0x15, 0x19, 0x11, 0x0E },
            ['1'] = new byte[] { 0x04, 0x0C, 0x04, 0x04, 0x04, 0x04, 0x0E },
            ['2'] = new byte[] { 0x0E, 0x11, 0x01, 0x02, 0x04, 0x08, 0x1F },
            ['3'] = new byte[] { 0x1F, 0x02, 0x04, 0x02, 0x01, 0x11, 0x0E },
            ['4'] = new byte[] { 0x02, 0x06, 0x0A, 0x12, 0x1F, 0x02, 0x02 },
            ['5'] = new byte[] { 0x1F, 0x10, 0x1E, 0x01, 0x01, 0x11, 0x0E },
            ['6'] = new byte[] { 0x06, 0x08, 0x10, 0x1E, 0x11, 0x11, 0x0E },
            ['7'] = new byte[] { 0x1F, 0x01, 0x02, 0x04, 0x08, 0x08, 0x08 },
            ['8'] = new byte[] { 0x0E, 0x11, 0x11, 0x0E, 0x11, 0x11, 0x0E },
            ['9'] = new byte[] { 0x0E, 0x11, 0x11, 0x0F, 0x01, 0x02, 0x0C },
            ['A'] = new byte[] { 0x0E, 0x11, 0x11, 0x1F, 0x11, 0x11, 0x11 },
            ['B'] = new byte[] { 0x1E, 0x11, 0x11, 0x1E, 0x11, 0x11, 0x1E },
            ['C'] = new byte[] { 0x0E, 0x11, 0x10, 0x10, 0x10, 0x11, 0x0E },
            ['D'] = new byte[] { 0x1C, 0x12, 0x11, 0x11, 0x11, 0x12, 0x1C },
            ['E'] = new byte[] { 0x1F, 0x10, 0x10, 0x1E, 0x10, 0x10, 0x1F },
            ['F'] = new byte[] { 0x1F, 0x10, 0x10, 0x1E, 0x10, 0x10, 0x10 },
            ['G'] = new byte[] { 0x0E, 0x11, 0x10, 0x17, 0x11, 0x11, 0x0F },
            ['H'] = new byte[] { 0x11, 0x11, 0x11, 0x1F, 0x11, 0x11, 0x11 },
            ['I'] = new byte[] { 0x0E, 0x04, 0x04, 0x04, 0x04, 0x04, 0x0E },
            ['J'] = new byte[] { 0x07, 0x02, 0x02, 0x02, 0x02, 0x12, 0x0C },
            ['K'] = new byte[] { 0x11, 0x12, 0x14, 0x18, 0x14, 0x12, 0x11 },
            ['L'] = new byte[] { 0x10, 0x10, 0x10, 0x10, 0x10, 0x10, 0x1F },
            ['M'] = new byte[] { 0x11, 0x1B, 0x15, 0x15, 0x11, 0x11, 0x11 },
            ['N'] = new byte[] { 0x11, 0x11, 0x19, 0x15, 0x13, 0x11, 0x11 },
            ['O'] = new byte[] { 0x0E, 0x11, 0x11, 0x11, 0x11, 0x11, 0x0E },
            ['P'] = new byte[] { 0x1E, 0x11, 0x11, 0x1E, 0x10, 0x10, 0x10 },
            ['Q'] = new byte[] { 0x0E, 0x11, 0x11, 0x11, 0x15, 0x12, 0x0D },
            ['R'] = new byte[] { 0x1E, 0x11, 0x11, 0x1E, 0x14, 0x12, 0x11 },
            ['S'] = new byte[] { 0x0F, 0x10, 0x10, 0x0E, 0x01, 0x01, 0x1E },
            ['T'] = new byte[] { 0x1F, 0x04, 0x04, 0x04, 0x04, 0x04, 0x04 },
            ['U'] = new byte[] { 0x11, 0x11, 0x11, 0x11, 0x11, 0x11, 0x0E },
            ['V'] = new byte[] { 0x11, 0x11, 0x11, 0x11, 0x11, 0x0A, 0x04 },
            ['W'] = new byte[] { 0x11, 0x11, 0x11, 0x15, 0x15, 0x15, 0x0A },
            ['X'] = new byte[] { 0x11, 0x11, 0x0A, 0x04, 0x0A, 0x11, 0x11 },
            ['Y'] = new byte[] { 0x11, 0x11, 0x0A, 0x04, 0x04, 0x04, 0x04 },
            ['Z'] = new byte[] { 0x1F, 0x01, 0x02, 0x04, 0x08, 0x10, 0x1F },
            ['.'] = new byte[] { 0x00, 0x00, 0x00, 0x00, 0x00, 0x0C, 0x0C },
            [','] = new byte[] { 0x00, 0x00, 0x00, 0x00, 0x0C, 0x04, 0x08 },
            [':'] = new byte[] { 0x00, 0x0C, 0x0C, 0x00, 0x0C, 0x0C, 0x00 },
            ['-'] = new byte[] { 0x00, 0x00, 0x00, 0x1F, 0x00, 0x00, 0x00 },
            ['_'] = new byte[] { 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x1F },
            ['/'] = new byte[] { 0x01, 0x01, 0x02, 0x04, 0x08, 0x10, 0x10 },
            ['('] = new byte[] { 0x02, 0x04, 0x08, 0x08, 0x08, 0x04, 0x02 },
            [')'] = new byte[] { 0x08, 0x04, 0x02, 0x02, 0x02, 0x04, 0x08 },
            ['%'] = new byte[] { 0x18, 0x19, 0x02, 0x04, 0x08, 0x13, 0x03 },
            ['+'] = new byte[] { 0x00, 0x04, 0x04, 0x1F, 0x04, 0x04, 0x00 },
            ['='] = new byte[] { 0x00, 0x00, 0x1F, 0x00, 0x1F, 0x00, 0x00 },
            ['?'] = new byte[] { 0x0E, 0x11, 0x01, 0x02, 0x04, 0x00, 0x04 },
        };
    }
}
