// Stand-in for the absent native half of AlignmentOptimizerWrapper (edge angle, ROI and text rendering): least-squares line through the strongest downward drop of each ROI column, a one-pixel ROI frame and a 3x5 pixel font.
using System;
using System.Collections.Generic;
using System.Linq;
using Evvovik.DataProcessing.Base.Interfaces;

namespace Evvovik.DataProcessing.Plugins.AlignmentOptimizer;

public partial class AlignmentOptimizerWrapper
{
    // 3x5 glyphs, rows top to bottom; characters without a glyph leave a gap
    private static readonly Dictionary<char, string> Glyphs = new Dictionary<char, string>
    {
        { '0', "111101101101111" }, { '1', "010110010010111" }, { '2', "111001111100111" }, { '3', "111001111001111" },
        { '4', "101101111001001" }, { '5', "111100111001111" }, { '6', "111100111101111" }, { '7', "111001001001001" },
        { '8', "111101111101111" }, { '9', "111101111001111" }, { '-', "000000111000000" }, { '+', "000010111010000" },
        { '.', "000000000000010" }
    };

    private double CalculateEdgeAngle_n16(IVolumeSlice<ushort> img, Alignement3DROI roi) => EdgeAngle(img, roi, v => v);

    private double CalculateEdgeAngle_float(IVolumeSlice<float> img, Alignement3DROI roi) => EdgeAngle(img, roi, v => v);

    private void RenderROIToImage_n16(IImage<ushort> img, Alignement3DROI roi) => DrawRoi(img, roi);

    private void RenderROIToImage_float(IImage<float> img, Alignement3DROI roi) => DrawRoi(img, roi);

    private void RenderTextToImage_n16(IImage<ushort> img, string text, int posX, int posY) => DrawText(img, text, posX, posY);

    private void RenderTextToImage_float(IImage<float> img, string text, int posX, int posY) => DrawText(img, text, posX, posY);

    /// <summary>
    /// The ROI is given in mm from the image centre; its pixel bounds, clipped to the image.
    /// </summary>
    private static (int x0, int y0, int x1, int y1) RoiPixels<T>(IImage<T> img, Alignement3DROI roi)
    {
        int x0 = (int)Math.Round(img.Width / 2.0 + roi.XPosMM / img.PixelSizeX);
        int y0 = (int)Math.Round(img.Height / 2.0 + roi.YPosMM / img.PixelSizeY);
        int x1 = (int)Math.Round(x0 + roi.WidthMM / img.PixelSizeX);
        int y1 = (int)Math.Round(y0 + roi.HeightMM / img.PixelSizeY);
        return (Math.Max(0, x0), Math.Max(0, y0), Math.Min(img.Width, x1), Math.Min(img.Height, y1));
    }

    /// <summary>
    /// Angle in degrees (positive when the edge falls to the right, rows counting downward) of the line through the
    /// row of the largest drop to the next row, one point per ROI column; NaN with fewer than two columns holding a drop.
    /// </summary>
    private static double EdgeAngle<T>(IImage<T> img, Alignement3DROI roi, Func<T, double> value)
    {
        var (x0, y0, x1, y1) = RoiPixels(img, roi);
        var points = new List<(double x, double y)>();
        for (int x = x0; x < x1; x++)
        {
            double bestDrop = 0;
            int bestY = -1;
            for (int y = y0; y < y1 - 1; y++)
            {
                double drop = value(img.At(x, y)) - value(img.At(x, y + 1));
                if (drop > bestDrop)
                {
                    bestDrop = drop;
                    bestY = y;
                }
            }
            if (bestY >= 0)
            {
                points.Add((x * img.PixelSizeX, (bestY + 0.5) * img.PixelSizeY));
            }
        }
        if (points.Count < 2)
        {
            return double.NaN;
        }
        double mx = points.Average(p => p.x), my = points.Average(p => p.y);
        double sxx = points.Sum(p => (p.x - mx) * (p.x - mx)), sxy = points.Sum(p => (p.x - mx) * (p.y - my));
        return Math.Atan2(sxy, sxx) * 180.0 / Math.PI;
    }

    private static void DrawRoi<T>(IImage<T> img, Alignement3DROI roi)
    {
        var (x0, y0, x1, y1) = RoiPixels(img, roi);
        if (x1 <= x0 || y1 <= y0)
        {
            return;
        }
        T ink = img.DataView.Max();
        for (int x = x0; x < x1; x++)
        {
            img.Set(x, y0, ink);
            img.Set(x, y1 - 1, ink);
        }
        for (int y = y0; y < y1; y++)
        {
            img.Set(x0, y, ink);
            img.Set(x1 - 1, y, ink);
        }
    }

    private static void DrawText<T>(IImage<T> img, string text, int posX, int posY)
    {
        T ink = img.DataView.Max();
        for (int c = 0; c < text.Length; c++)
        {
            if (!Glyphs.TryGetValue(text[c], out string glyph))
            {
                continue;
            }
            for (int i = 0; i < 15; i++)
            {
                int x = posX + c * 4 + i % 3, y = posY + i / 3;
                if (glyph[i] == '1' && x >= 0 && y >= 0 && x < img.Width && y < img.Height)
                {
                    img.Set(x, y, ink);
                }
            }
        }
    }
}
