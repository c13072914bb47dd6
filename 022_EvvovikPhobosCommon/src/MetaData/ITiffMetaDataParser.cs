/*
 * Contract for turning serialized XML image metadata into TiffMetaData.
 */
namespace Evvovik.Phobos.Common.MetaData
{
    public interface ITiffMetaDataParser
    {
        TiffMetaData ParseFromSerializedXml(string serializedXml);
    }
}
