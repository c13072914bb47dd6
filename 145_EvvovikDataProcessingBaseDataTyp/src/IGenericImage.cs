using System;
using System.Collections.Generic;
using Evvovik.DataProcessing.Base.DataTypes;

namespace Evvovik.DataProcessing.Base.Interfaces
{
    /// <summary>
    /// Common properties and memory control for every image, whatever its pixel type.
    /// </summary>
    public interface IImageInfo : IDPDataObject
    {
        /// <summary>
        /// Shows whether Allocate has been called and Clean has not yet released the data.
        /// </summary>
        bool Allocated { get; }

        /// <summary>
        ///     Defines the bit depth used for the data array.
        /// </summary>
        int BitDepth { get; set; }

        /// <summary>
        /// Checksum of the image content, typed as decimal.
        /// </summary>
        decimal CRC { get; }

        Guid GUID { get; }

        int Height { get; set; }

        bool IsPostProcessed { get; set; }

        /// <summary>
        /// Size before any cropping or resampling; Width and Height hold the current size.
        /// </summary>
        int OriginalHeight { get; set; }

        int OriginalWidth { get; set; }

        float PixelSizeX { get; set; }

        float PixelSizeY { get; set; }

        /// <summary>
        ///     Gets or sets the Region Of Interest (ROI).
        /// </summary>
        IRoi Roi { get; set; }

        int Width { get; set; }

        /// <summary>
        ///     Physical pixel size, the same values as PixelSizeX and PixelSizeY.
        /// </summary>
        IPixelSize PixelSize { get; set; }

        void Allocate();

        /// <summary>
        ///     Cleanups and disposes the allocated data.
        /// </summary>
        void Clean();

        byte[] GetDataAsByteArray();

        /// <summary>
        ///     Name/value pairs describing the image for the output writers.
        /// </summary>
        Dictionary<string, object> GetOutputInformation();
    }
}
