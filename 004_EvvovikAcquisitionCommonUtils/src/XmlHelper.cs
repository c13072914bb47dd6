using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;
using System.Xml.Linq;
using System.Xml.Serialization;
using System.Xml.XPath;

namespace Evvovik.Acquisition.Common.Utils
{
    public class XmlHelper<T>
    {
        /// <summary>
        ///     Deserializes an XML file into an object of the given type
        /// </summary>
        /// <returns>The deserialized <see cref="T" /> object or throws an <see cref="Exception" />.</returns>
        /// <param name="filePath">The full path to the file</param>
        /// <exception cref="ArgumentException">Thrown when the specified <paramref name="filePath" /> file does not exist</exception>
        public static T DeserializeFromFile(string filePath)
        {
            // A missing file gives an ArgumentException rather than a FileNotFoundException.
            if (!File.Exists(filePath))
            {
                throw new ArgumentException($"The specified file \"{filePath}\" does not exist!", nameof(filePath));
            }
            using (var file = File.OpenRead(filePath))
            {
                return DeserializeFromStream(file);
            }
        }

        /// <summary>
        ///     Deserialize an XML file from an arbitrary stream. This is the core function that all other file functions use. You
        ///     can use it to deserialize an XML file which is not stored on a physical disk
        /// </summary>
        /// <returns>The deserialized <see cref="T" /> object or throws an <see cref="Exception" />.</returns>
        /// <param name="stream">XML serialized file stream to deserialize</param>
        public static T DeserializeFromStream(Stream stream)
        {
            // UTF-8 is only the fallback; a byte order mark in the data selects the encoding
            // instead.
            using (var reader = XmlReader.Create(
                new StreamReader(stream, Encoding.UTF8, true)))
            {
                var serializer = new XmlSerializer(typeof(T));
                var result = (T)serializer.Deserialize(reader);
                // The caller's stream is closed after a successful read, so it cannot be reused
                // afterwards. On an exception it is left for the caller to close.
                stream.Close();
                return result;
            }
        }

        /// <summary>
        ///     Converts an object into an XML serialized file
        /// </summary>
        /// <param name="obj">The object to serialize</param>
        /// <param name="filePath">The path to the destination file</param>
        public static void SerializeToFile(T obj, string filePath)
        {
            // The directory is only created when the file is missing. File.Create truncates an
            // existing file.
            if (!File.Exists(filePath))
            {
                var directory = Path.GetDirectoryName(filePath);
                if (!string.IsNullOrEmpty(directory))
                {
                    Directory.CreateDirectory(directory);
                }
            }
            using (var file = File.Create(filePath))
            {
                // The runtime type is used, so members of derived types are written. A null obj
                // throws here.
                var x = new XmlSerializer(obj.GetType());
                x.Serialize(file, obj);
            }
        }

        /// <summary>
        ///     Deserializes an object from bytes to the specified type
        /// </summary>
        public static T DeserializeFromBlob(byte[] blob)
        {
            using (var ms = new MemoryStream(blob))
            using (var reader = XmlReader.Create(
                new StreamReader(ms, Encoding.UTF8, true)))
            {
                var serializer = new XmlSerializer(typeof(T));
                return (T)serializer.Deserialize(reader);
            }
        }

        /// <summary>
        ///     Deserializes an object from bytes to the specified type. The "type" parameter is used to name the type in the
        ///     error message.
        /// </summary>
        /// <param name="blob">The XML serialized object data</param>
        /// <param name="type">The type named in the error message</param>
        public static T DeserializeFromBlob(byte[] blob, Type type)
        {
            // Null checks come before the try block, so they surface as ArgumentNullException and
            // are not wrapped.
            if (blob == null)
            {
                throw new ArgumentNullException(nameof(blob));
            }
            if (type == null)
            {
                throw new ArgumentNullException(nameof(type));
            }
            T result;
            try
            {
                using (var ms = new MemoryStream(blob))
                using (var reader = XmlReader.Create(
                    new StreamReader(ms, Encoding.UTF8, true)))
                {
                    var serializer = new XmlSerializer(typeof(T));
                    result = (T)serializer.Deserialize(reader);
                }
            }
            catch (Exception ex)
            {
                // Any failure is rethrown as a plain Exception naming the given type, with the
                // original kept as the inner exception.
                throw new Exception($"Error in Deserialize<{type.Name}>", ex);
            }
            return result;
        }

        /// <summary>
        ///     Serializes an object into an XML serialized byte array
        /// </summary>
        /// <param name="obj">The object to serialize</param>
        /// <returns>a byte array in utf-8 encoding</returns>
        public static byte[] SerializeToBlob(T obj)
        {
            if (obj == null)
            {
                throw new ArgumentNullException(nameof(obj),"SerializeToBlob");
            }
            byte[] result;
            using (var ms = new MemoryStream())
            {
                var x = new XmlSerializer(obj.GetType());
                x.Serialize(ms, obj);
                // Shrinking the capacity to the length makes GetBuffer return an array of exactly
                // the written length. Without it, unused trailing buffer bytes would be part of
                // the returned array.
                ms.Capacity = (int)ms.Length;
                result = ms.GetBuffer();
            }
            return result;
        }

        /// <summary>
        ///     Serialises an object of the specified type using a Generic version
        /// </summary>
        /// <param name="obj">The object to serialise</param>
        public static byte[] GenericSerializeToBlob(T obj)
        {
            byte[] results;
            try
            {
                using (var ms = new MemoryStream())
                {
                    var x = new XmlSerializer(typeof(T));
                    x.Serialize(ms, obj);
                    results = ms.ToArray();
                }
            }
            catch (Exception ex)
            {
                throw new Exception($"Error in GenericSerializeToBlob with Type: {typeof(T).Name}", ex);
            }
            return results;
        }

        /// <summary>
        /// Serializes an object as XML and saves it to a file using <seealso cref="XmlSerializer"/>.
        /// </summary>
        /// <param name="obj">The object to serialize</param>
        /// <param name="filePath">Full filepath</param>
        /// <exception cref="Exception">Thrown when an error occurs in <seealso cref="XmlSerializer"/> or <seealso cref="Stream"/></exception>
        public static void GenericSerializeToFile(T obj, string filePath)
        {
            try
            {
                if (!File.Exists(filePath))
                {
                    var directory = Path.GetDirectoryName(filePath);
                    if (!string.IsNullOrEmpty(directory))
                    {
                        Directory.CreateDirectory(directory);
                    }
                }
                using (var file = File.Create(filePath))
                {
                    // typeof(T) is used, so an instance of a derived type needs the type to be
                    // known to XmlSerializer, or serialization fails and is wrapped below.
                    var x = new XmlSerializer(typeof(T));
                    x.Serialize(file, obj);
                }
            }
            catch (Exception ex)
            {
                throw new Exception($"Error in GenericSerializeToFile<{typeof(T).Name}>, obj: {obj} | filePath: {filePath}", ex);
            }
        }

        /// <summary>
        ///     Serialize an object to an xml string. This version keeps all the serialization attributes, so that the string can
        ///     be used to write an XML file on the disk or assigned to a variable
        /// </summary>
        /// <param name="obj">The object to serialize</param>
        /// <returns>Serialized xml <see cref="string" />.</returns>
        public static string SerializeToStringKeepAttributes(T obj)
        {
            if (obj == null)
            {
                throw new ArgumentNullException(nameof(obj),"SerializeToStringKeepAttributes");
            }
            var xs = new XmlSerializer(obj.GetType());
            var sb = new StringBuilder();
            // An XmlWriter over a StringBuilder declares the UTF-16 encoding in the XML
            // declaration.
            using (var xw = XmlWriter.Create(sb))
            {
                xs.Serialize(xw, obj);
            }
            return sb.ToString();
        }

        public static T DeserializeFromXml(XmlDocument xmlDoc)
        {
            var serializer = new XmlSerializer(typeof(T));
            XmlReader reader = new XmlNodeReader(xmlDoc);
            using (reader)
            {
                return (T)serializer.Deserialize(reader);
            }
        }

        public static T DeserializeFromXml(XNode xmlDoc)
        {
            if (xmlDoc == null)
            {
                throw new ArgumentNullException(nameof(xmlDoc));
            }
            var serializer = new XmlSerializer(typeof(T));
            var reader = xmlDoc.CreateReader();
            using (reader)
            {
                return (T)serializer.Deserialize(reader);
            }
        }

        public static T DeserializeFromXml(string xmlStrDoc)
        {
            try
            {
                // A null resolver means external DTDs and entities are not fetched while loading.
                var xmlDoc = new XmlDocument { XmlResolver = null };
                xmlDoc.LoadXml(xmlStrDoc);
                return DeserializeFromXml(xmlDoc);
            }
            catch (Exception ex)
            {
                // Parse and deserialization errors are both wrapped into one Exception type.
                throw new Exception("Error, parsing object from Xmlstring", ex);
            }
        }

        public static XmlDocument SerializeToXml(T obj)
        {
            var strDoc = SerializeToStringKeepAttributes(obj);
            var xmlDoc = new XmlDocument();
            // Round-trips through the string form, so the document has the same attributes and
            // namespaces as SerializeToStringKeepAttributes.
            xmlDoc.LoadXml(strDoc);
            return xmlDoc;
        }
        public static byte[] SerializeToUtf8Blob(T obj, bool indent = false)
        {
            if (obj == null)
            {
                throw new ArgumentNullException(nameof(obj));
            }

            // no BOM when passing through the Encoding
            var xwSettings = new XmlWriterSettings
            {
                Encoding = new UTF8Encoding(false),
                Indent = indent
            };

            // ToArray is read after the writer is disposed, so everything has been flushed into
            // the stream.
            var stream = new MemoryStream();

            // use XmlWriter
            using (var xw = XmlWriter.Create(stream, xwSettings))
            {
                var ns = new XmlSerializerNamespaces();
                // Mapping the empty prefix to an empty namespace suppresses the xsi and xsd
                // declarations in the root element.
                ns.Add(string.Empty, string.Empty); // prevents default namespaces
                var serializer = new XmlSerializer(obj.GetType());
                serializer.Serialize(xw, obj, ns);
            }

            return stream.ToArray();
        }
    }

    public class XmlUtils
    {
        /// <summary>
        /// Sets the attribute on the first element the XPath selects, creating it when absent.
        /// Returns false when no element matches.
        /// </summary>
        public static bool ReplaceAttributeValue(XNode xd, string xpathExpression, XName name, string newValue)
        {
            var elem = GetXElement(xd, xpathExpression);

            if (elem == null)
            {
                return false;
            }

            elem.SetAttributeValue(name, newValue);

            return true;
        }

        public static bool ReplaceElement(XNode xd, string xpathExpression, XElement newElement)
        {
            var elem = GetXElement(xd, xpathExpression);

            if (elem == null)
            {
                return false;
            }

            // remove old value
            var elemName = newElement.Name;
            // This is a lazy query, so each use below enumerates the children again.
            var elementsWithSameName = elem.Elements(elemName);

            if (elementsWithSameName.Any())
            {
                Console.WriteLine(
                    "Removing {0} elements with name \"{1}\" from xpath \"{2}\"",
                    elementsWithSameName.LongCount(),
                    elemName,
                    xpathExpression);
            }

            // ToList is needed because removing elements while enumerating the live query would
            // stop the loop early.
            foreach (var elm in elementsWithSameName.ToList())
            {
                elm.Remove();
            }

            // The replacement is appended as the last child, not at the position of the removed
            // elements.
            elem.Add(newElement);

            return true;
        }

        /// <summary>
        /// Returns null when nothing matches or when the expression raises one of the two caught
        /// exception types; the cause is written to standard error. Other exceptions propagate.
        /// </summary>
        public static XElement GetXElement(XNode baseNode, string xpathExpression)
        {
            try
            {
                var xElement = baseNode.XPathSelectElement(xpathExpression);

                if (xElement == null)
                {
                    var format = "Element not found using XPath: \"{0}\"";
                    var message = string.Format(format, xpathExpression);
                    Console.Error.WriteLine(message);
                }

                return xElement;
            }
            catch (InvalidOperationException ex)
            {
                Console.Error.WriteLine("InvalidOperationException at XPath \"{0}\": \"{1}\"", xpathExpression, ex);
            }
            catch (XPathException ex)
            {
                Console.Error.WriteLine("XPathException at XPath \"{0}\": \"{1}\"", xpathExpression, ex);
            }

            return null;
        }
    }
}
