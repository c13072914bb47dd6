/*
 * Converts objects to and from XML with XmlSerializer, writing to a string or file and reading
 * from a string, file, byte array or stream. Every reader ends in ReadObj with a serializer for T.
 * The writers use the object's runtime type, so a derived result gets its own root element and
 * must be read back as that type, not as its base.
 */
using System;
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Serialization;

namespace Evvovik.Phobos.Common.Serialization
{
    public class PhobosConvert
    {
        /// <summary>
        /// The declaration is written first, so the string states utf-8 rather than the utf-16 a
        /// StringBuilder-backed writer reports, and the serializer adds no second declaration.
        /// </summary>
        public static string Serialize<T>(T objectToSerialize)
        {
            if (objectToSerialize == null)
            {
                throw new ArgumentNullException(nameof(objectToSerialize));
            }

            XmlSerializer serializer = new XmlSerializer(objectToSerialize.GetType());
            StringBuilder sb = new StringBuilder();
            XmlWriterSettings settings = new XmlWriterSettings
            {
                Indent = true
            };
            using (XmlWriter writer = XmlWriter.Create(sb, settings))
            {
                writer.WriteProcessingInstruction("xml", @"version='1.0' encoding='utf-8'");
                serializer.Serialize(writer, objectToSerialize);
            }

            return sb.ToString();
        }

        /// <summary>
        /// The directory is created only when the file is missing, and File.Create then creates or
        /// truncates the file. A null object fails at GetType with NullReferenceException, not
        /// ArgumentNullException.
        /// </summary>
        public static void SerializeToFile<T>(string filePath, T objectToSerialize)
        {
            if (!File.Exists(filePath))
            {
                string directory = Path.GetDirectoryName(filePath);
                if (!string.IsNullOrEmpty(directory))
                {
                    Directory.CreateDirectory(directory);
                }
            }
            using (FileStream fileStream = File.Create(filePath))
            {
                XmlSerializer serializer = new XmlSerializer(objectToSerialize.GetType());
                serializer.Serialize(fileStream, objectToSerialize);
            }
        }

        /// <summary>
        /// Parses into an XmlDocument and reads it back through an XmlNodeReader. Any failure, such
        /// as malformed XML or a type mismatch, is rethrown as a plain Exception with the original
        /// inside.
        /// </summary>
        public static T Deserialize<T>(string xmlString)
        {
            try
            {
                XmlDocument doc = new XmlDocument();
                doc.LoadXml(xmlString);

                using (XmlNodeReader node = new XmlNodeReader(doc))
                {
                    return ReadObj<T>(node);
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Error parsing object from xml string", ex);
            }
        }

        public static T DeserializeFromFile<T>(string filePath)
        {
            if (!File.Exists(filePath))
            {
                throw new ArgumentException($"The specified file \"{filePath}\" does not exist!", nameof(filePath));
            }

            using (FileStream fileStream = File.OpenRead(filePath))
            {
                return DeserializeFromStream<T>(fileStream);
            }
        }

        public static T Deserialize<T>(byte[] blob)
        {
            using (MemoryStream memoryStream = new MemoryStream(blob))
            {
                return DeserializeFromStream<T>(memoryStream);
            }
        }

        /// <summary>
        /// With byte-order-mark detection, a BOM overrides the UTF-8 default, and disposing the
        /// StreamReader also closes the caller's stream. Errors here are not wrapped as they are in
        /// the string overload.
        /// </summary>
        public static T DeserializeFromStream<T>(Stream stream)
        {
            using (StreamReader streamReader = new StreamReader(stream, Encoding.UTF8, true))
            {
                using (XmlReader reader = XmlReader.Create(streamReader))
                {
                    return ReadObj<T>(reader);
                }
            }
        }

        private static T ReadObj<T>(XmlReader reader)
        {
            XmlSerializer serializer = new XmlSerializer(typeof(T));
            return (T)serializer.Deserialize(reader); 
        }
    }
}
