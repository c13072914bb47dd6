using System;
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Linq;
using System.Xml.Serialization;

namespace Evvovik.DeviceManager.Modules.EO.MigrationModule.Extensions
{
    /// <summary>
    /// Helper class for XMLSerialization
    /// </summary>
    public class XmlHelper<T>
    {
        /// <summary>
        /// Deserializes the specified XML file into a specified .NET framework object
        /// </summary>
        /// <param name="filePath">The file containing the XML data that is to be deserialized</param>
        /// <returns>An object of class <typeparamref name="T"/></returns>
        /// <exception cref="System.ArgumentException">Is thrown upon a nonexisting file</exception>
        public static T DeserializeFromFile(string filePath)
        {
            // Checks up front so a missing path gives an ArgumentException naming the file, not a
            // FileNotFoundException from OpenRead.
            if (!File.Exists(filePath))
            {
                throw new ArgumentException(string.Format("The specified file \"{0}\" does not exist!", filePath),
                    "filePath");
            }

            using (var fs = File.OpenRead(filePath))
            {
                // With detectEncodingFromByteOrderMarks set to true, a byte order mark overrides
                // UTF-8, so UTF-16 files with a BOM still read correctly.
                using (var tr = new StreamReader(fs, Encoding.UTF8, true))
                {
                    using (var xr = XmlReader.Create(tr))
                    {
                        try
                        {
                            var xs = new XmlSerializer(typeof(T));
                            return (T)xs.Deserialize(xr);

                        }
                        catch (InvalidOperationException)
                        {
                            throw;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Serializes the specified object into an XML file
        /// </summary>
        /// <param name="obj">An object of class <typeparamref name="T"/></param>
        /// <param name="filePath">The file the XML data is written to</param>
        public static void SerializeToFile(T obj, string filePath)
        {
            // The folder is created only when the file does not exist yet; File.Create then
            // overwrites any existing file.
            if (!File.Exists(filePath))
            {
                var directory = Path.GetDirectoryName(filePath);
                if (!string.IsNullOrEmpty(directory))
                    Directory.CreateDirectory(directory);
            }

            using (var fs = File.Create(filePath))
            {
                // Uses the runtime type, so a derived object is written with its own members
                // rather than only those of T.
                var xs = new XmlSerializer(obj.GetType());
                xs.Serialize(fs, obj);
            }
        }


        /// <summary>
        /// Deserialize from a given byte stream into new T Object
        /// </summary>
        public static T DeserializeFromBlob(byte[] blob)
        {
            using (var ms = new MemoryStream(blob))
            {

                using (var tr = new StreamReader(ms, Encoding.UTF8, true))
                {

                    using (var xr = XmlReader.Create(tr))
                    {
                        try
                        {
                            var xs = new XmlSerializer(typeof(T));
                            return (T)xs.Deserialize(xr);
                        }
                        catch (InvalidOperationException)
                        {
                            throw;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Deserialize from a given byte stream into new T Object, with a given type whose serializer is created first
        /// </summary>
        public static T DeserializeFromBlob(byte[] blob, Type type)
        {
            // Both arguments are checked before the try, so these ArgumentNullExceptions reach the
            // caller without being wrapped.
            if (blob == null)
                throw new ArgumentNullException("blob");
            if (type == null)
                throw new ArgumentNullException("type");
            try
            {
                // uses type-containing constructor to allow serialization in OPSL4
                var dummy = new XmlSerializer(type);

                using (var ms = new MemoryStream(blob))
                {

                    using (var tr = new StreamReader(ms, Encoding.UTF8, true))
                    {

                        using (var xr = XmlReader.Create(tr))
                        {
                            try
                            {
                                // Deserializes as T, not as type; type only decides which
                                // serializer is built above.
                                var xs = new XmlSerializer(typeof(T));
                                return (T)xs.Deserialize(xr);
                            }
                            catch (InvalidOperationException)
                            {
                                throw;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Wraps every failure, including bad XML, in a plain Exception whose message names
                // the type; callers must look at InnerException for the cause.
                throw new Exception(string.Format("Error in Deserialize<{0}>", type.Name), ex);
            }
        }

        /// <summary>
        /// take an object and serialize it into a byte array 
        /// </summary>
        public static byte[] SerializeToBlob(T obj)
        {
            if (obj == null)
                throw new ArgumentNullException("obj", "SerializeToBlob");

            byte[] result;
            using (var ms = new MemoryStream())
            {
                var xs = new XmlSerializer(obj.GetType());
                xs.Serialize(ms, obj);
                // Cutting Capacity down to Length makes GetBuffer return an array exactly as long
                // as the data, without spare zero bytes at the end.
                ms.Capacity = (int)ms.Length;
                result = ms.GetBuffer();
            }

            return result;
        }

        /// <summary>
        /// take generic T object and serialize it into a byte array 
        /// </summary>
        public static byte[] GenericSerializeToBlob(T obj)
        {
            byte[] result;
            try
            {
                using (var ms = new MemoryStream())
                {
                    // Uses typeof(T) rather than the runtime type, so a derived object only
                    // deserializes back if T knows the derived type.
                    var xs = new XmlSerializer(typeof(T));
                    xs.Serialize(ms, obj);
                    result = ms.ToArray();
                }
            }
            catch (Exception ex)
            {
                throw new Exception(string.Format("Error in GenericSerializeToBlob with Type: {0}", typeof(T).Name), ex);
            }

            return result;
        }

        /// <summary>
        /// take generic T object and serialize it into a file 
        /// </summary>
        public static void GenericSerializeToFile(T obj, string filePath)
        {
            try
            {
                if (!File.Exists(filePath))
                {
                    var directory = Path.GetDirectoryName(filePath);
                    if (!string.IsNullOrEmpty(directory))
                        Directory.CreateDirectory(directory);
                }

                using (var fs = File.Create(filePath))
                {
                    var xs = new XmlSerializer(typeof(T));
                    xs.Serialize(fs, obj);
                }
            }
            catch (Exception ex)
            {
                // The message includes obj through ToString and the file path, so a failure shows
                // which object and file were involved.
                throw new Exception(string.Format("Error in GenericSerializeToFile<{0}>, obj: {1} | filePath: {2}",
                    typeof(T).Name, obj, filePath), ex);
            }
        }

        /// <summary>
        /// take an object and serialize it into a string (keeping namespaces)
        /// </summary>
        public static string SerializeToStringKeepAttributes(T obj)
        {
            if (obj == null)
                throw new ArgumentNullException("obj", "SerializeToStringKeepAttributes");

            var xs = new XmlSerializer(obj.GetType());
            var sb = new StringBuilder();
            // Writes into a StringBuilder, so the XML declaration states UTF-16 whatever encoding
            // the string is saved with later.
            using (var writer = XmlWriter.Create(sb))
            {
                xs.Serialize(writer, obj);
            }

            return sb.ToString();
        }

        /// <summary>
        /// Deserializes the XML value in a given <see cref="XmlDocument" /> object to an instance of a given type specified by generic parameter T
        /// </summary>
        /// <param name="xmlDoc">A XmlDocument object that holds the XML value to be deserialized</param>
        /// <returns>An instance of the type given by parameter T that represents the given XML value</returns>
        public static T DeserializeFromXml(XmlDocument xmlDoc)
        {
            var serializer = new XmlSerializer(typeof(T));
            using (XmlReader xtr = new XmlNodeReader(xmlDoc))
            {
                return (T)serializer.Deserialize(xtr);
            }
        }

        /// <summary>
        /// Deserializes the XML value in a given <see cref="XNode" /> object to an instance of a given type specified by generic parameter T
        /// </summary>
        /// <param name="xmlDoc">A XNode object that holds the XML value to be deserialized</param>
        /// <returns>An instance of the type given by parameter T that represents the given XML value</returns>
        /// <exception cref="ArgumentNullException"><paramref name="xmlDoc"/> is <code>null</code>.</exception>
        public static T DeserializeFromXml(XNode xmlDoc)
        {
            if (xmlDoc == null)
                throw new ArgumentNullException("xmlDoc");
            var serializer = new XmlSerializer(typeof(T));
            using (var xtr = xmlDoc.CreateReader())
            {
                return (T) serializer.Deserialize(xtr);
            }
        }

        /// <summary>
        /// Converts an Xml String to a object. Eg. to send an object over ws without knowing its inherited depth
        /// </summary>
        /// <param name="xmlStrDoc">containing an object of T in Xml format</param>
        /// <returns>An instance of the type given by parameter T that represents the given XML value</returns>
        public static T DeserializeFromXml(string xmlStrDoc)
        {
            try
            {
                var doc = new XmlDocument();
                doc.LoadXml(xmlStrDoc);
                return DeserializeFromXml(doc);
            }
            catch (Exception ex)
            {
                // Both a parse error and a deserialize error come out as this one wrapper
                // exception.
                throw new Exception("Error, parsing object from Xmlstring", ex);
            }
        }

        /// <summary>
        /// Converts a object to an Xml Document. Eg. to send an object over ws without knowing its inherited depth
        /// </summary>
        /// <param name="obj">object of T of any type</param>
        /// <returns>An XmlDocument object representing the input object</returns>
        public static XmlDocument SerializeToXml(T obj)
        {
            // Goes through a string, so a null obj throws ArgumentNullException from
            // SerializeToStringKeepAttributes.
            var str = SerializeToStringKeepAttributes(obj);
            var doc = new XmlDocument();
            doc.LoadXml(str);
            return doc;
        }

        /// <summary>
        /// Takes ownership of the stream: it is disposed when this returns or throws, so callers
        /// must not reuse it.
        /// </summary>
        public static T DeserializeFromStream(Stream stream)
        {
            using (var xr = XmlReader.Create(new StreamReader(stream, Encoding.UTF8, true)))
            {
                using (stream)
                {
                    var xs = new XmlSerializer(typeof(T));
                    return (T)xs.Deserialize(xr);
                }
            }
        }
    }
}
