/*
 * Stores a metadata object through the API client and reads XML or JSON back into objects. The
 * whole object is stored as an XML document at the given path. Then each public property that is
 * exactly byte[] or List<byte[]> and carries XmlIgnore is stored as its own blob under a sub-path
 * built from the property name and an index. Reflection finds those properties and hands each
 * non-null value to a callback that does the storing. The deserialization helpers return
 * default(T) for null input instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using System.Xml.Serialization;
using Newtonsoft.Json;
using Evvovik.Api.AppServices.CommonTypes;

namespace Evvovik.Acquisition.SidexisDriver.Common
{
    public static class SerializationExtensions
    {
        #region metadata

        /// <summary>
        /// The XML document is stored first, then the byte[] properties, then the
        /// List&lt;byte[]&gt; properties, each awaited in turn. Only XmlIgnore-marked properties
        /// are stored separately, because XmlIgnore leaves them out of the XML document.
        /// </summary>
        public static async Task StoreMetadataAsync(this EvvovikClient.EvvovikApiClient serviceFacade, object metadata, Guid anchorGuid, string metadataNamespace, string metadataPath)
        {

            await serviceFacade.StoreFileAsync(metadata.ToStream(),
                anchorGuid,
                metadataNamespace,
                metadataPath);

            //invoke props which are byte arrays
            await InvokeOnPropertyOfTypeAsync<byte[]>(metadata, async (byteArrayValue, propertyInfo) =>
            {
                if (byteArrayValue == null)
                    return; // no data 

                //store
                await StoreByteArrayAsync(
                    serviceFacade,
                    byteArrayValue,
                    anchorGuid,
                    metadataNamespace,
                    metadataPath,
                    propertyInfo.Name);

            });
            //invoke props which are byte arrays list
            await InvokeOnPropertyOfTypeAsync<List<byte[]>>(metadata, async (byteArrayList, propertyInfo) =>
            {
                if (byteArrayList == null) return;

                // Counts every entry in the list, so the first array goes to "path/Name/0", the
                // second to "path/Name/1", and so on.
                var byteArrayIndexInList = 0;

                foreach (var byteArray in byteArrayList)
                {
                    await StoreByteArrayAsync(
                        serviceFacade,
                        byteArray,
                        anchorGuid,
                        metadataNamespace,
                        metadataPath,
                        propertyInfo.Name,
                        byteArrayIndexInList++);
                }
                    
            });
        }
        #endregion

        #region blob

        /// <summary>
        /// A single byte[] property keeps the default index 0, so it lands at "path/Name/0", the
        /// same shape as the first entry of a list.
        /// </summary>
        private static async Task StoreByteArrayAsync(EvvovikClient.EvvovikApiClient serviceFacade,
            byte[] byteArrayValue,
            Guid anchorGuid,
            string metadataNamespace,
            string metadataPath,
            string propertyName,
            int byteArrayIndexInList = 0)
        {
            using (var stream = new MemoryStream(byteArrayValue))
            {
                await serviceFacade.StoreFileAsync(stream,
                    anchorGuid,
                    metadataNamespace,
                    GetMetadataPathForBlob(metadataPath, propertyName, byteArrayIndexInList));
            }
        }

        private static string GetMetadataPathForBlob(string metadataPath, string propertyName, int byteArrayIndexInList)
        {
            // The int goes through the object overload of Join. For example, "scan", "Thumbnail"
            // and 2 give "scan/Thumbnail/2".
            return string.Join("/", metadataPath, propertyName, byteArrayIndexInList);
        }

        #endregion

        #region serialization

        /// <summary>
        /// Serialized the given object
        /// </summary>
        public static Stream ToStream(this object that)
        {

            // Declared outside the try so the catch can dispose it if serialization fails. On
            // success the caller owns the returned stream.
            MemoryStream stream = null;
            try
            {
                // The serializer is built from the runtime type, so a derived object is written
                // with its own public members. A null argument throws NullReferenceException here,
                // before any stream exists.
                var xmlserializer = new XmlSerializer(that.GetType());

                stream = new MemoryStream();

                xmlserializer.Serialize(stream, that);

                // Rewinds so readers start at the beginning of the XML rather than at its end.
                stream.Position = 0;

                return stream;
            }
            catch (Exception)
            {
                stream?.Dispose();

                throw;
            }
        }
        /// <summary>
        /// Deserializes the given input stream and returns the desired object. Returns the default value if input stream is null
        /// </summary>
        /// <typeparam name="T">Type of expected object</typeparam>
        /// <param name="that">Input data</param>
        public static T FromStreamOrDefault<T>(this byte[] that)
        {
            if (that == null)
                return default(T);

            var xmlserializer = new XmlSerializer(typeof(T));

            using (var stream = new MemoryStream(that))
            {
                return (T)xmlserializer.Deserialize(stream);
            }
        }
        /// <summary>
        /// Deserializes the given input stream and returns the desired object. Returns the default value if input stream is null
        /// </summary>
        /// <typeparam name="T">Type of expected object</typeparam>
        /// <param name="that">Input data</param>
        public static T FromStreamOrDefault<T>(this Stream that)
        {
            if (that == null)
                return default(T);

            var xmlserializer = new XmlSerializer(typeof(T));

            var result = (T)xmlserializer.Deserialize(that);

            // The stream is disposed only after a successful read. If Deserialize throws, the
            // stream stays open for the caller.
            that.Dispose();

            return result;
        }

        /// <summary>
        /// Uses default JsonSerializer settings. Disposing the StreamReader also closes the passed
        /// stream, so the caller cannot reuse it afterwards.
        /// </summary>
        public static T JsonFromStreamOrDefault<T>(this Stream stream)
        {
            if (stream == null)
                return default(T);

            var serializer = new JsonSerializer();

            using (var sr = new StreamReader(stream))
            {
                using (var reader = new JsonTextReader(sr))
                {
                    var result = serializer.Deserialize<T>(reader);

                    return result;
                }
            }
        }

        /// <summary>
        /// Wraps the array in a MemoryStream and reads it the same way as the Stream overload.
        /// </summary>
        public static T JsonFromStreamOrDefault<T>(this byte[] input)
        {
            if (input == null)
                return default(T);

            var serializer = new JsonSerializer();

            using (var inputStream = new MemoryStream(input))
            {
                using (var sr = new StreamReader(inputStream))
                {
                    using (var reader = new JsonTextReader(sr))
                    {
                        var result = serializer.Deserialize<T>(reader);

                        return result;
                    }
                }
            }
        }


        #endregion

        #region reflection

        /// <summary>
        /// Matching uses exact type equality, so a property declared as a subtype or an interface
        /// of T is not picked up. GetProperties returns only public instance properties.
        /// </summary>
        private static async Task InvokeOnPropertyOfTypeAsync<T>(object metadata, Func<T, PropertyInfo, Task> del) where T : class
        {
            //check what infos we have to handle
            var relevantPropertyInfos = metadata.GetType().GetProperties()
                .Where(it => it.PropertyType == typeof(T))
                .Where(it => it.GetCustomAttributes<XmlIgnoreAttribute>().Any()).ToList();

            //handle them
            foreach (var propertyInfo in relevantPropertyInfos)
            {
                // The "as T" cast turns a null value into null, and such values are skipped, so
                // the callback only ever receives non-null values.
                var value = propertyInfo.GetValue(metadata, new object[] { }) as T;
                if (value != null)
                    await del(value, propertyInfo);
            }
        }

        #endregion
    }
}
