namespace Evvovik.Acquisition.Common.Utils
{
    using System;
    using System.IO;
    using System.Runtime.Serialization;
    using System.Xml;

    /// <summary>
    /// DataContract Helper class
    /// </summary>
    public static class DataContractHelper
    {
        /// <summary>
        /// Serializes object as xml string.
        /// </summary>
        /// <typeparam name="T">Type of source object</typeparam>
        /// <param name="objectToSerialize">The object instance to serialize.</param>
        /// <returns>xml representation of selected object</returns>
        public static string SerializeObject<T>(T objectToSerialize)
        {
            // A null argument is rejected up front, so a value type never hits this check, while a
            // null reference never reaches the serializer.
            if (objectToSerialize == null)
            {
                throw new ArgumentNullException("objectToSerialize");
            }

            using (var mem = new MemoryStream())
            {
                // The serializer is built from T, not from the runtime type, so a derived instance
                // needs T to know it as a known type.
                var serializer = new DataContractSerializer(typeof(T));
                serializer.WriteObject(mem, objectToSerialize);
                // WriteObject leaves the stream at its end, so the position is rewound before
                // reading the XML back as text.
                mem.Seek(0, SeekOrigin.Begin);

                using (var reader = new StreamReader(mem))
                {
                    var xmlString = reader.ReadToEnd();
                    return xmlString;
                }
            }
        }

        /// <summary>
        /// Creates object from xml
        /// </summary>
        /// <typeparam name="T">The SpecType to which to convert the string.</typeparam>
        /// <param name="xmlString">The string to convert.</param>
        /// <returns>Type object instance</returns>
        public static T DeserializeFromXml<T>(string xmlString)
        {
            // An empty string is rejected with the same exception as null, because there is no XML
            // to read.
            if (string.IsNullOrEmpty(xmlString))
            {
                throw new ArgumentNullException("xmlString");
            }

            using (var reader = XmlReader.Create(new StringReader(xmlString)))
            {
                var se = new DataContractSerializer(typeof(T));
                // The cast fails if the XML root describes a type that does not match T.
                return (T)se.ReadObject(reader);
            }
        }
    }
}
