/*
 * Converts a System.Drawing pixel format to the service API's PixelFormat. Only four formats have
 * a mapping, and any other format throws.
 */
using System;
using System.Drawing.Imaging;
using System.Linq;
using Evvovik.Api.AppServices.Latest.Types.Media;
using PixelFormat = Evvovik.Api.AppServices.Latest.Types.Media.PixelFormat;

namespace Evvovik.Acquisition.SidexisDriver.Common
{
    public static class PixelFormatExtensions
    {
        public static PixelFormat ToServiceType(this System.Drawing.Imaging.PixelFormat sourceFormat)
        {
            // GDI+ stores RGB pixels blue byte first in memory, so each RGB format maps to a Bgr
            // or Bgra value. Alpha is kept only for Format32bppArgb.
            switch (sourceFormat)
            {
                case System.Drawing.Imaging.PixelFormat.Format24bppRgb:
                    return PixelFormat.Bgr24;
                case System.Drawing.Imaging.PixelFormat.Format32bppRgb:
                    return PixelFormat.Bgr32;
                case System.Drawing.Imaging.PixelFormat.Format32bppArgb:
                    return PixelFormat.Bgra32;
                case System.Drawing.Imaging.PixelFormat.Format16bppGrayScale:
                    return PixelFormat.Gray16;
            }

            // Unlisted formats, for example Format8bppIndexed, end here and throw
            // NotSupportedException.
            throw new NotSupportedException(string.Concat("Cannot convert given format to a matching service type",
                sourceFormat.ToString(), ""));
        }
    }
}
