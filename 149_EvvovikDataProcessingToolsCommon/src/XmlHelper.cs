/*
 * Converts objects of type T to and from XML with XmlSerializer, over byte arrays, files, strings,
 * streams and LINQ to XML nodes. Reading a blob guesses UTF-16 big or little endian from the
 * position of the first zero byte, then hands that encoding to DeserializeFromStream with byte
 * order mark detection switched on. A file read loads the whole file and takes the same path. All
 * writers except SerializeToFile build the serializer from the runtime type of obj instead of
 * typeof(T). They differ in whether the namespace declarations are dropped and in which encoding
 * is written.
 */
using System;
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Linq;
using System.Xml.Serialization;

namespace Evvovik.DataProcessing.Tools.CommonUtils
{
    public class XmlHelper<T>
    {
        public static T DeserializeFromBlob(byte[] blob)
        {
            //Default to XmlReader's encoding detection default (UTF8)
            Encoding encoding = Encoding.UTF8;

            //XML can be presented in UTF-16LE (Unicode), UTF-16BE or UTF8.
            //So find the encoding by looking for the first 0 byte in the first 16 bytes:
            // at an even position it is UTF-16BE, at an odd position UTF-16LE
            for (int i = 0; i < Math.Min(16, blob.Length - 2); ++i)
            {
                // The scan covers at most the first 16 bytes and stops two short of the end, so a
                // blob of two bytes or fewer stays UTF-8.
                if (blob[i] != 0)
                    continue;
                // In UTF-16, ASCII characters have a zero high byte. "<" is 00 3C in big endian,
                // with the zero at even index 0, and 3C 00 in little endian, with the zero at odd
                // index 1. UTF-8 XML has no zero bytes here, so UTF-8 stays.
                if (0 == (i & 1))
                    encoding = Encoding.BigEndianUnicode;
                else
                    encoding = Encoding.Unicode;
                break;
            }

            // Because byte order mark detection is on, a BOM at the start of the data overrides
            // the guessed encoding.
            return DeserializeFromStream(new MemoryStream(blob), encoding, true);
        }

        public static T DeserializeFromFile(string filePath)
        {
            // check if file exists..
            if (!File.Exists(filePath))
            {
                // Unlike BinaryHelper, a missing file is reported as an ArgumentException naming
                // filePath.
                throw new ArgumentException(string.Format("The specified file \"{0}\" does not exist!", filePath), "filePath");
            }

            // The whole file is read into memory so that the encoding scan in DeserializeFromBlob
            // can inspect its first bytes.
            return DeserializeFromBlob(File.ReadAllBytes(filePath));
        }

        public static T DeserializeFromStream(Stream stream, Encoding encoding, bool detectEncodingFromByteOrderMarks)
        {
            T obj;
            using(XmlReader reader = XmlReader.Create(new StreamReader(stream, encoding, detectEncodingFromByteOrderMarks)))
            {
                // This serializer is built from typeof(T), so the root element must match T's XML
                // mapping. A mismatch or malformed XML surfaces as an InvalidOperationException,
                // which is rethrown unchanged.
                XmlSerializer xSer = new XmlSerializer(typeof (T));
                try
                {
                    obj = (T) xSer.Deserialize(reader);
                }
                catch (InvalidOperationException)
                {
                    throw;
                }
            }

            return obj;
        }

        public static T DeserializeFromString(string strXml)
        {
            XmlReaderSettings settings = new XmlReaderSettings();
            // IgnoreWhitespace drops insignificant whitespace between elements before the
            // serializer reads them.
            settings.IgnoreWhitespace = true;

            T obj;
            using (XmlReader reader = XmlReader.Create(new StringReader(strXml), settings))
            {
                XmlSerializer xSer = new XmlSerializer(typeof(T));

                try
                {
                    obj = (T)xSer.Deserialize(reader);
                }
                catch (InvalidOperationException)
                {
                    throw;
                }
            }
            return obj;
        }

        public static T DeserializeFromXml(XNode xmlDoc)
        {
            if(xmlDoc == null)
                throw new ArgumentNullException("xmlDoc");
            XmlSerializer xSer = new XmlSerializer(typeof(T));
            using(XmlReader reader = xmlDoc.CreateReader())
            {
                return (T) xSer.Deserialize(reader);
            }
        }

        public static byte[] SerializeToBlob(T obj)
        {
            if(obj == null)
                throw new ArgumentNullException("obj");

            XmlSerializer xSer;
            try
            {
                // Using the runtime type lets a derived instance serialize with its own members
                // and root name. A type that XmlSerializer cannot map throws
                // InvalidOperationException here.
                xSer = new XmlSerializer(obj.GetType());
            }
            catch (InvalidOperationException)
            {
                throw;
            }

            byte[] blob;

            using (MemoryStream stream = new MemoryStream())
            {
                xSer.Serialize(stream, obj);

                // Truncate unused buffer space
                stream.Capacity = (int)stream.Length;

                // Capacity was cut to Length, so GetBuffer returns exactly the written bytes
                // without copying; SerializeToUtf8Blob copies with ToArray instead.
                blob = stream.GetBuffer();
            }

            return blob;
        }

        public static void SerializeToFile(object obj, string filePath)
        {
            if(obj == null)
                throw new ArgumentNullException("obj");

            // check if file exists..
            if(!File.Exists(filePath))
            {
                // A bare file name has an empty directory part, and then nothing is created.
                string directory = Path.GetDirectoryName(filePath);
                if (!string.IsNullOrEmpty(directory))
                {
                    Directory.CreateDirectory(directory);
                }
            }

            // serialize and write result to file
            using (FileStream fileStream = File.Create(filePath))
            {
                // The parameter is object, not T, so any instance is accepted, and the serializer
                // comes from its runtime type.
                XmlSerializer xSer = new XmlSerializer(obj.GetType());
                xSer.Serialize(fileStream, obj);
            }
        
        }

        public static string SerializeToString(T obj, bool removeAttributes = true)
        {
            if(obj == null)
                throw new ArgumentNullException("obj");
            string strXml;
            XmlSerializer xSer = new XmlSerializer(obj.GetType());
            using (StringWriter stringWriter = new StringWriter())
            {
                XmlSerializerNamespaces ns = new XmlSerializerNamespaces();

                // remove namespace attributes
                if(removeAttributes)
                {
                    // Mapping the empty prefix to the empty namespace stops the serializer from
                    // adding its default xsi and xsd declarations to the root.
                    ns.Add(string.Empty, string.Empty);
                }
                xSer.Serialize(stringWriter, obj, ns);
                // A StringWriter reports UTF-16, so the XML declaration in the returned string
                // says utf-16.
                strXml = stringWriter.ToString();
            }

            return strXml;
        }

        public static byte[] SerializeToUtf8Blob(T obj, bool indent = false)
        {
            if(obj == null)
                throw new ArgumentNullException("obj");
            XmlWriterSettings writerSettings = new XmlWriterSettings();
            // UTF8Encoding(false) writes no byte order mark, so the blob starts directly with the
            // XML declaration.
            writerSettings.Encoding = new UTF8Encoding(false);
            writerSettings.Indent = indent;
            MemoryStream stream = new MemoryStream();

            using (XmlWriter writer = XmlWriter.Create(stream, writerSettings))
            {
                XmlSerializerNamespaces ns = new XmlSerializerNamespaces();

                // remove namespace attributes
                ns.Add(string.Empty, string.Empty);

                XmlSerializer xSer = new XmlSerializer(obj.GetType());

                try
                {
                    xSer.Serialize(writer, obj, ns);
                }
                catch (InvalidOperationException)
                {
                    throw;
                }
            }

            // ToArray runs after the writer is disposed, which flushes all output into the stream,
            // and it returns a copy trimmed to the written length.
            return stream.ToArray();
        }

        public static XDocument SerializeToXml(T obj)
        {
            if(obj == null)
                throw new ArgumentNullException("obj");

            XmlSerializer xSer = new XmlSerializer(obj.GetType());

            XDocument xdoc = new XDocument();
            using (XmlWriter writer = xdoc.CreateWriter())
            {
                xSer.Serialize(writer, obj);
            }
            return xdoc;
        }

        public static XElement SerializeToXmlElement(T obj)
        {
            if (obj == null)
                throw new ArgumentNullException("obj");

            XmlSerializer xSer = new XmlSerializer(obj.GetType());
            
            MemoryStream stream = new MemoryStream();

            try
            {
                xSer.Serialize(stream, obj);
                // Rewinding to 0 lets the XmlReader below parse the bytes that were just written.
                stream.Position = 0;
            }
            catch (Exception)
            {
                // The stream is disposed here only on failure, before the exception is rethrown.
                stream.Dispose();

                throw;
            }

            using (XmlReader reader = XmlReader.Create(stream))
            {
                // XElement.Load reads just the root element, so the result belongs to no document
                // and carries no XML declaration.
                return XElement.Load(reader);
            }
        }
    }
}
