/*
 * Serializes an image together with its metadata cache into TIFF bytes.
 */
using Evvovik.DataProcessing.Base.Interfaces;

namespace Evvovik.DPEvaluation.Shared.IO
{
    public interface ITiffWriter
    {
        byte[] SerializeTiffImage(IImageInfo imageInfo, IMetaDataCache metaData);
    }
}
