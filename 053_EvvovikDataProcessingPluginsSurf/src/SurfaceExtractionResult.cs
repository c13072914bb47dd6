/*
 * Wraps a byte buffer for an STL blob, allocated zero-filled at the requested size, so a size of 0
 * gives an empty array.
 */
namespace Evvovik.DataProcessing.Plugins.SurfaceExtraction
{
    public class SurfaceExtractionResult
    {
        public byte[] StlBlob { get; set; }
        public SurfaceExtractionResult (ulong stlBlobSize)
        {
            StlBlob = new byte[stlBlobSize];
        } // SurfaceExtractionResult
    } // SurfaceExtractionResult
} // namespace Evvovik.DataProcessing.Plugins.SurfaceExtraction
