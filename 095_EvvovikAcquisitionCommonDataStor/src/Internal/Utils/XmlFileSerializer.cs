/*
 * Writes and reads objects as XML on a caller-owned stream, using XmlSerializer.
 */
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Serialization;

namespace Evvovik.Acquisition.Common.DataStorage.Internal.Utils
{
    internal class XmlFileSerializer
    {
        internal static void Serialize<T>(Stream target, T toSerialize)
        {
            // The serializer is built from the runtime type, so a derived object writes all its
            // members; a null value throws here because GetType is called on it.
            var xmlSerializer = new XmlSerializer(toSerialize.GetType());
            xmlSerializer.Serialize(target, toSerialize);
        }

        internal static T Deserialize<T>(Stream stream)
        {
            // Encoding.Default applies unless the stream begins with a byte order mark, in which
            // case the mark decides the encoding.
            using (var xmlReader = XmlReader.Create(new StreamReader(stream, Encoding.Default, true)))
            {
                var xmlSerializer = new XmlSerializer(typeof(T));
                return (T) xmlSerializer.Deserialize(xmlReader);
            }
        }
    }
}
