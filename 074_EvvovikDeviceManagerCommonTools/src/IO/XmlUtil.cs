using System;
using System.IO;
using System.Xml.Serialization;

namespace Evvovik.DeviceManager.Common.Tools.IO
{
    /// <summary>
    /// XmlSerializer round trip of objects to files and from streams.
    /// </summary>
    public static class XmlUtil
    {
        public static T ReadFromXmlFile<T>(string filePath)
        {
            using (var stream = File.OpenRead(filePath))
            {
                return (T)new XmlSerializer(typeof(T)).Deserialize(stream);
            }
        }

        /// <summary>
        /// Serializes the object by its runtime type; the folder is created when missing and an
        /// existing file is replaced.
        /// </summary>
        public static void WriteToXmlFile<T>(string filePath, T objectToWrite)
        {
            var directory = Path.GetDirectoryName(filePath);
            if (!string.IsNullOrEmpty(directory))
                Directory.CreateDirectory(directory);

            using (var stream = File.Create(filePath))
            {
                new XmlSerializer(objectToWrite.GetType()).Serialize(stream, objectToWrite);
            }
        }

        /// <summary>
        /// Returns default(T) for a null stream; with defaultOnError also for content that is not
        /// a valid T, instead of throwing.
        /// </summary>
        public static T FromStreamOrDefault<T>(Stream stream, bool defaultOnError = false)
        {
            if (stream == null)
                return default(T);

            try
            {
                return (T)new XmlSerializer(typeof(T)).Deserialize(stream);
            }
            catch (InvalidOperationException) when (defaultOnError)
            {
                return default(T);
            }
        }
    }
}
