// Stand-in for the absent native AjatCorrections GapCorrectionWrapper (vendor gap correction library): finds gap rows in the gap mask and fills gap pixels by linear interpolation along each column.
using System;
using System.Collections.Generic;
using Evvovik.DataProcessing.Base.DataTypes;
using Evvovik.DataProcessing.Plugins.AjatCorrections.Interop;
using Evvovik.DataProcessing.Plugins.AjatCorrections.Interop.Parameter;

using FFPAjatWrapperDefinitions = Evvovik.DataProcessing.Base.Definitions.FFPAjatWrapperDefinitions;

namespace Evvovik.DataProcessing.Plugins.AjatCorrections.Managed.Wrappers
{
    public class GapCorrectionWrapper : IDisposable
    {
        private readonly int _version;

        public GapCorrectionWrapper(int version)
        {
            _version = version;
        }

        /// <summary>
        /// Bands of consecutive rows holding masked (non-zero) pixels, widened by one row on each side, at most numGaps.
        /// </summary>
        public AjatMaskedLine[] FindGapPositions(ReconstructedImage<uint> mask, uint numGaps)
        {
            var lines = new List<AjatMaskedLine>();
            int start = -1;
            for (int y = 0; y <= mask.Height && lines.Count < numGaps; y++)
            {
                bool masked = false;
                for (int x = 0; y < mask.Height && x < mask.Width && !masked; x++)
                {
                    masked = mask.At(x, y) != 0;
                }
                if (masked && start < 0)
                {
                    start = y;
                }
                else if (!masked && start >= 0)
                {
                    var line = new AjatMaskedLine { MaskedLineType = FFPAjatWrapperDefinitions.AjatMaskedLineTypeWrapper.AJAT_MLT_NONLINEAR_GAP };
                    line.MaskedLinePixelCoordinates.IX0 = 0;
                    line.MaskedLinePixelCoordinates.IX1 = mask.Width - 1;
                    line.MaskedLinePixelCoordinates.IY0 = Math.Max(0, start - 1);
                    line.MaskedLinePixelCoordinates.IY1 = Math.Min(mask.Height - 1, y);
                    lines.Add(line);
                    start = -1;
                }
            }
            return lines.ToArray();
        }

        /// <summary>
        /// The inner rows of each line are interpolated linearly between its first and last row.
        /// </summary>
        public bool MaskImageLines(AjatMaskedLine[] gapLines, AjatGapCorrectorParameter parameter, ReconstructedImage<uint> image)
        {
            foreach (var line in gapLines)
            {
                var r = line.MaskedLinePixelCoordinates;
                if (r.IY0 < 0 || r.IY1 >= image.Height || r.IY1 <= r.IY0)
                {
                    return false;
                }
                for (int x = Math.Max(0, r.IX0); x <= Math.Min(image.Width - 1, r.IX1); x++)
                {
                    Interpolate(image, x, r.IY0, r.IY1);
                }
            }
            return true;
        }

        /// <summary>
        /// Masked pixels inside each line are interpolated linearly between the nearest unmasked pixels above and below.
        /// </summary>
        public bool CorrectGaps(AjatMaskedLine[] gapLines, AjatGapCorrectorParameter parameter, ReconstructedImage<uint> image, ReconstructedImage<uint> mask)
        {
            if (mask.Width != image.Width || mask.Height != image.Height)
            {
                return false;
            }
            foreach (var line in gapLines)
            {
                var r = line.MaskedLinePixelCoordinates;
                for (int x = Math.Max(0, r.IX0); x <= Math.Min(image.Width - 1, r.IX1); x++)
                {
                    for (int y = Math.Max(0, r.IY0); y <= Math.Min(image.Height - 1, r.IY1); y++)
                    {
                        if (mask.At(x, y) == 0)
                        {
                            continue;
                        }
                        int above = y - 1, below = y + 1;
                        while (above >= 0 && mask.At(x, above) != 0) above--;
                        while (below < image.Height && mask.At(x, below) != 0) below++;
                        if (above < 0 && below >= image.Height)
                        {
                            return false;
                        }
                        above = above < 0 ? below : above;
                        below = below >= image.Height ? above : below;
                        Interpolate(image, x, above, below);
                        y = below;
                    }
                }
            }
            return true;
        }

        private static void Interpolate(ReconstructedImage<uint> image, int x, int y0, int y1)
        {
            double v0 = image.At(x, y0), v1 = image.At(x, y1);
            for (int y = y0 + 1; y < y1; y++)
            {
                image.Set(x, y, (uint)Math.Round(v0 + (v1 - v0) * (y - y0) / (y1 - y0)));
            }
        }

        public void Dispose()
        {
        }
    }
}
