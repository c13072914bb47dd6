using Evvovik.Acquisition.Common.Defines;
using System;
using System.IO;
using System.Security.Cryptography;

namespace Evvovik.Acquisition.Common.Utils
{
    /// <summary>
    /// Convert/parse a calibration file, including the XML information and the calibration data
    /// Binary format of the calibration file:
    /// 0-1     (fix)   MAGICNUMBER                ushort        MSB first
    /// 2-3     (fix)   FILEVERSION                ushort        MSB first READ ONLY returns this libs version
    /// 4-5     (99.9)  Size of XMLFileData        ushort        MSB first
    /// 6-25    (99.9)  SHA1 of data bytes         byte[]
    /// 26-31   (fix)   reserved                   byte[]
    /// 32-...  XMLFileData
    /// ...     [CalibData] Free format (e.g. see calibration file specification)
    /// </summary>
    public class DeviceCalibrationFile
    {
        private static readonly ushort MAGICNUMBER = 0xAFFE;
        private static readonly byte[] RESERVEDBYTES = new byte[6];
        private static readonly ushort VERSION = 0x0001;

        /// <summary>
        /// public contructor
        /// </summary>
        /// <param name="info"></param>
        /// <param name="calibData"></param>
        public DeviceCalibrationFile(XMLInfo info, byte[] calibData)
        {
            this.Info = info;
            this.CalibData = calibData;
        }

        /// <summary>
        /// calibration data e.g. the Image information
        /// </summary>
        public byte[] CalibData { get; set; }

        /// <summary>
        /// XML information about the calibration file.
        /// The XML information can be stored in any type of encoding
        /// but with a maximum byte size off 65535
        /// </summary>
        public XMLInfo Info { get; set; }

        /// <summary>
        /// Converts byte array data to a DeviceCalibrationFile
        /// </summary>
        /// <param name="data">the file data</param>
        /// <param name="checkSha1Hash">whether sha1 hash is verified</param>
        /// <returns>the calibration file object</returns>
        public static DeviceCalibrationFile ConvertFromByteArray(byte[] data, bool checkSha1Hash = true)
        {
            byte[] xmlData = null;
            byte[] hashCode = new byte[20];
            ushort xmlLength = 0;
            var calibDataLength = 0;
            using (var ms = new MemoryStream(data, false))
            {
                var magicNumber1 = ReadUInt16(ms);
                AreEqual(MAGICNUMBER, magicNumber1, $"MagicNumber");

                var fileVersion = ReadUInt16(ms);
                AreEqual(VERSION, fileVersion, $"Version");

                xmlLength = ReadUInt16(ms); // XMLData
                // The return value is not checked, so a short read leaves the rest of the hash as
                // zeros and the hash compare then fails.
                ms.Read(hashCode, 0, 20);   // hash code

                byte[] rb = new byte[RESERVEDBYTES.Length];
                var bytesRead = ms.Read(rb, 0, rb.Length);
                if (RESERVEDBYTES.Length != bytesRead)
                {
                    throw new FileFormatException(string.Format($"Incorrect length of reserved bytes: {bytesRead}"));
                }
                // Only the length of the reserved block is enforced; its content is not compared.
                AreEqual(RESERVEDBYTES, rb, "Incorrect content of reserved bytes", false);

                // Everything after the 32-byte header is read as one block, XML followed by
                // calibration data, because the stored hash covers both together.
                calibDataLength = (int)(ms.Length - ms.Position);
                xmlData = new byte[calibDataLength];
                var xmlLength2 = ms.Read(xmlData, 0, calibDataLength);
            }

            // The hash is always computed; when checkSha1Hash is false the header hash is read but
            // never compared.
            var datahash = new SHA1CryptoServiceProvider().ComputeHash(xmlData);
            if (checkSha1Hash)
            {
                // Both arrays are 20 bytes long, so only a content difference can fail here.
                AreEqual(hashCode, datahash, "Incorrect hash code", true);
            }

            // The XML length comes from the header, so a truncated file is rejected before copying
            // rather than failing inside BlockCopy.
            if (xmlData.Length < xmlLength)
            {
                throw new FileFormatException("Could not load XML, file too short");
            }

            byte[] xmlBlob = new byte[xmlLength];
            Buffer.BlockCopy(xmlData, 0, xmlBlob, 0, xmlLength);
            var info = XmlHelper<XMLInfo>.DeserializeFromBlob(xmlBlob);

            // The calibration data is whatever follows the XML; if the file ends exactly after the
            // XML this is an empty array.
            var calibData = new byte[calibDataLength - xmlLength];
            Buffer.BlockCopy(xmlData, xmlLength, calibData, 0, calibData.Length);

            return new DeviceCalibrationFile(info, calibData);
        }

        /// <summary>
        /// Returns the key for usage in metadata calib table
        /// </summary>
        public static string GetMetadataKey(CALIB_MAIN_TYPE mainType, CALIB_SUB_TYPE subType) => string.Format("{0}_{1}", mainType.ToString(), subType.ToString());
        /// <summary>
        /// Converts a DeviceCalibrationFile to an byte array
        /// </summary>
        /// <returns>the file data binary</returns>
        public byte[] ConvertToByteArray()
        {
            // Both parts are required because their lengths go into the header and the hash.
            if (Info == null || CalibData == null)
            {
                throw new InvalidOperationException("Info and CalibData must not be null");
            }

            // read XML Data
            var xmlBytes = GetBytes(Info);

            // max length 65535
            if (xmlBytes.Length > ushort.MaxValue)
            {
                throw new FileFormatException($"The XML File is too long ({xmlBytes.Length}). Maximum {ushort.MaxValue} bytes are allowed");
            }

            var xmlLength = (ushort)xmlBytes.Length;

            // The hash covers the XML bytes followed by the calibration data in one buffer, which
            // matches what ConvertFromByteArray recomputes.
            byte[] xmlContent = new byte[xmlLength + CalibData.Length];
            System.Buffer.BlockCopy(xmlBytes, 0, xmlContent, 0, xmlLength);
            System.Buffer.BlockCopy(CalibData, 0, xmlContent, xmlLength, CalibData.Length);

            // 32 is the header size: 2 magic + 2 version + 2 length + 20 SHA1 + 6 reserved.
            using (var ms = new MemoryStream(32 + xmlContent.Length))
            {
                this.WriteByteArray(GetBytes(MAGICNUMBER), ms);              // magicnumber, fix
                this.WriteByteArray(GetBytes(VERSION), ms);                  // file version, fix
                this.WriteByteArray(GetBytes(xmlLength), ms);                // xml length
                this.WriteByteArray(new SHA1CryptoServiceProvider().ComputeHash(xmlContent), ms);   // sha1 over xml bytes
                this.WriteByteArray(RESERVEDBYTES, ms);

                // Guards the layout: every field after this is located by the fixed 32-byte
                // offset.
                if (ms.Length != 32)
                {
                    string.Format("ConvertToByteArray header size mismatch expected={0} found={1}", 32, ms.Length);
                    throw new Exception();
                }

                this.WriteByteArray(xmlBytes, ms);
                this.WriteByteArray(CalibData, ms);

                // Trimming the capacity makes GetBuffer return exactly the written bytes with no
                // trailing slack.
                ms.Capacity = (int)ms.Length;
                return ms.GetBuffer();
            }
        }
        /// <summary>
        /// Returns the key for using as metadata calibtableXML key value
        /// </summary>
        /// <returns></returns>
        public string GetMetadataKey()
        {
            // The key is built from the main and sub type, so both Info and its CalibType must be
            // set.
            if (Info == null || Info.CalibType == null)
            {
                throw new InvalidOperationException("Info.CalibType must not be null");
            }
            return GetMetadataKey(Info.CalibType.MainType, Info.CalibType.SubType);
        }

        private static void AreEqual(ushort expected, ushort actual, string value)
        {
            if (expected != actual)
            {
                throw new FileFormatException(string.Format($"Wrong value for field '{value}', {expected} expected but {actual} found."));
            }
        }

        private static void AreEqual(byte[] expected, byte[] actual, string message, bool checkContent = true)
        {
            // both array are set

            if (expected.Length != actual.Length)
            {
                throw new FileFormatException(message);
            }

            if (checkContent)
            {
                for (int i = 0; i < expected.Length; i++)
                {
                    if (expected[i] != actual[i])
                    {
                        throw new FileFormatException(message);
                    }
                }
            }
        }

        /// <summary>
        /// Header fields are stored most significant byte first, so the two bytes are swapped after
        /// BitConverter reads them in host order.
        /// </summary>
        private static ushort ReadUInt16(MemoryStream ms)
        {
            var buffer = new byte[2];
            var bytesRead = ms.Read(buffer, 0, 2);
            if (2 != bytesRead)
            {
                throw new FileFormatException(string.Format($"DeviceCalibrationFile.ReadUInt16: End of file bytesRead={bytesRead}"));
            }
            var i16 = BitConverter.ToUInt16(buffer, 0);
            return ByteSwap.Swap<ushort>(i16);
        }

        /// <summary>
        /// Counterpart of ReadUInt16: swaps before writing so the file holds the value with its
        /// most significant byte first.
        /// </summary>
        private byte[] GetBytes(ushort item)
        {
            return BitConverter.GetBytes(ByteSwap.Swap<ushort>(item));
        }

        private byte[] GetBytes(XMLInfo xmlInfo)
        {
            return XmlHelper<XMLInfo>.SerializeToUtf8Blob(xmlInfo, false);
        }

        private void WriteByteArray(byte[] data, MemoryStream ms)
        {
            ms.Write(data, 0, data.Length);
        }
    }
}
