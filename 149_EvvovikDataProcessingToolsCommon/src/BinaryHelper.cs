/*
 * Round-trips objects of type T through BinaryFormatter, to and from byte arrays, files and
 * streams. Blob and file reads both end in DeserializeFromStream. It attaches an
 * AppDomain.AssemblyResolve handler for a single Deserialize call, so any assembly lookup the
 * runtime cannot satisfy on its own is answered with T's assembly. The finally block detaches the
 * handler even when deserialization throws. Writes go either into a MemoryStream, whose trimmed
 * buffer is returned, or into a file, whose missing directory is created first.
 */
using System;
using System.IO;
using System.Reflection;
using System.Runtime.Serialization.Formatters.Binary;

namespace Evvovik.DataProcessing.Tools.CommonUtils
{
    public class BinaryHelper<T>
    {
        public static T DeserializeFromBlob(byte[] blob)
        {
            using (MemoryStream memStream = new MemoryStream(blob))
            {
                return DeserializeFromStream(memStream);
            }
        }

        public static T DeserializeFromFile(string filePath)
        {
            // check if file exists..
            if (!File.Exists(filePath))
            {
                throw new FileNotFoundException(string.Format("The specified file \"{0}\" does not exist!", filePath));
            }

            // read file content
            using (FileStream fileStream = File.OpenRead(filePath))
            {
                return DeserializeFromStream(fileStream);
            }
        }

        public static T DeserializeFromStream(Stream stream)
        {
            // add assembly resolver to find the assembly of the deserialized type
            ResolveEventHandler handler = new ResolveEventHandler(MyResolveEventHandler);
            // The handler applies to the whole AppDomain while it is attached, so resolve requests
            // raised by other threads during this call reach it too.
            AppDomain.CurrentDomain.AssemblyResolve += handler;
            
            T obj = default(T);

            try
            {
                // deserialize object from stream...
                BinaryFormatter formatter = new BinaryFormatter();
                obj = (T)formatter.Deserialize(stream);
            }
            catch (Exception)
            {
                throw;
            }
            finally
            {
                AppDomain.CurrentDomain.AssemblyResolve -= handler;
            }

            return obj;
        }

        private static Assembly MyResolveEventHandler(object sender, ResolveEventArgs args)
        {
            // The requested assembly name in args is ignored; every request gets T's assembly.
            return typeof(T).Assembly;
        }

        public static byte[] SerializeToBlob(T obj)
        {
            byte[] blob;

            BinaryFormatter formatter = new BinaryFormatter();

            using (MemoryStream stream = new MemoryStream())
            {
                formatter.Serialize(stream, obj);

                // Truncate unused buffer space
                stream.Capacity = (int)stream.Length;

                // Capacity was cut to Length just above, so GetBuffer hands back the internal
                // array holding exactly the serialized bytes, without a copy.
                blob = stream.GetBuffer();
            }

            return blob;
        }

        public static void SerializeToFile(T obj, string filePath)
        {
            // check if file exists..
            if (!File.Exists(filePath))
            {
                // A bare file name has an empty directory part; then nothing is created and the
                // file is written relative to the current directory.
                string directory = Path.GetDirectoryName(filePath);
                if (!string.IsNullOrEmpty(directory))
                {
                    Directory.CreateDirectory(directory);
                }
            }

            // serialize and write result to file
            BinaryFormatter ser = new BinaryFormatter();
            using (FileStream fileStream = File.Create(filePath))
            {
                ser.Serialize(fileStream, obj);
            }
        }
    }
}
