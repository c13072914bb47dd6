/*
 * Converts a calibration record to and from one byte layout. The layout is a 32-byte header
 * followed by UTF-8 XML describing the record and then the raw calibration bytes. The header holds
 * a two-byte magic number, version and XML length, each passed through ByteSwap.Swap, then a
 * 20-byte SHA-1 hash and six reserved bytes. ConvertToByteArray and ConvertFromByteArray handle
 * the header fields in the same order, and the hash covers the XML and calibration bytes together,
 * not the header.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using Evvovik.Acquisition.Common.Defines;
using Evvovik.DataProcessing.Base.Exceptions;
using Evvovik.DataProcessing.Base.Interfaces;
using Evvovik.DataProcessing.Tools.CommonUtils;

namespace Evvovik.DataProcessing.Base.DataTypes
{
    public class DeviceCalibrationFile : IDeviceCalibrationFile
    {
        private static readonly ushort MAGICNUMBER = 0xAFFE;

        /// <summary>
        /// Six bytes written after the hash to fill the header to 32 bytes; when reading, only
        /// their count is compared, not their content.
        /// </summary>
        private static readonly byte[] RESERVEDBYTES = new byte[6];

        /// <summary>
        /// Input whose version field differs from this value is rejected by ConvertFromByteArray.
        /// </summary>
        private static readonly ushort VERSION = 1;

        public DeviceCalibrationFile(XMLInfo info, byte[] calibData)
        {
            Info = info;
            CalibData = calibData;
        }

        public byte[] CalibData { get; set; }

        public XMLInfo Info { get; set; }

        /// <summary>
        /// Parses the layout written by ConvertToByteArray; passing false for checkSha1Hash skips
        /// only the hash comparison, while the magic number, version and reserved-byte length are
        /// still enforced.
        /// </summary>
        public static DeviceCalibrationFile ConvertFromByteArray(byte[] data, bool checkSha1Hash = true)
        {
            byte[] xmlData = null;
            byte[] hBytes = new byte[20];
            ushort xmlDataSize = 0;
            int calibDataSize = 0;
            using (MemoryStream ms = new MemoryStream(data, false))
            {
                // readUInt16 returns ushort and does a byte swap
                var tmpMagicNumber = ReadUInt16(ms);
                AreEqual(MAGICNUMBER, tmpMagicNumber, "MagicNumber");

                // readUInt16 returns ushort and does a byte swap
                var tmpVersion = ReadUInt16(ms);
                AreEqual(VERSION, tmpVersion, "Version");

                // n Bytes
                xmlDataSize = ReadUInt16(ms);

                // 20 bytes without Bytes SwapUInt16() or similiar, because a hash value has no order like the ushorts above
                ms.Read(hBytes, 0, 20);

                // A short read here means the input ended inside the header, which is reported
                // before any payload is read.
                var tmpReservedBytes = new byte[RESERVEDBYTES.Length];
                var bytesRead = ms.Read(tmpReservedBytes, 0, tmpReservedBytes.Length);
                if (RESERVEDBYTES.Length != bytesRead)
                {
                    throw new FileFormatException($"Incorrect length of reserved bytes: {bytesRead}");
                }
                AreEqual(RESERVEDBYTES, tmpReservedBytes, "Incorrect content of reserved bytes", false);

                // Everything after the 32-byte header is taken as the payload of XML followed by
                // calibration data; for example, 1032 input bytes give 1000 here.
                calibDataSize = (int)(ms.Length - ms.Position);
                xmlData = new byte[calibDataSize];
                // without SwapUInt16 or similiar because the calibration data has no byte order
                ms.Read(xmlData, 0, calibDataSize);
            }
            // The hash is computed over the whole payload, matching the writer, which hashes the
            // joined XML and calibration bytes.
            byte[] hash = new SHA1CryptoServiceProvider().ComputeHash(xmlData);
            if (checkSha1Hash)
            {
                AreEqual(hBytes, hash, "Incorrect hash code", true);
            }

            // Rejects a payload shorter than the XML length given in the header, since the copies
            // below would otherwise run past the end of the array.
            if (xmlData.Length < xmlDataSize)
            {
                throw new FileFormatException("Could not load XML, file too short");
            }

            // size might be larger than necessary. The XML file might contain trailing nulls for an unknown reason
            // if we want to deserialized the Xml we have to use just the right part of the bytearray
            var xmlDataCopy = new byte[xmlDataSize];
            Buffer.BlockCopy(xmlData, 0, xmlDataCopy, 0, xmlDataSize);
            var info = XmlHelper<XMLInfo>.DeserializeFromBlob(xmlDataCopy);
            // The calibration part is whatever follows the XML: with 1000 payload bytes and
            // xmlDataSize 300, it receives the 700 bytes starting at offset 300.
            var calibDatafile = new byte[calibDataSize - xmlDataSize];

            Buffer.BlockCopy(xmlData, xmlDataSize, calibDatafile, 0, calibDatafile.Length);
            return new DeviceCalibrationFile(info, calibDatafile);
        }

        /// <summary>
        /// Builds a lookup key by joining the ToString text of both enum values with an underscore.
        /// </summary>
        public static string GetMetadataKey(CALIB_MAIN_TYPE mainType, CALIB_SUB_TYPE subType)
        {
            var key = $"{mainType}_{ subType}";

            return key;
        }

        public byte[] ConvertToByteArray()
        {
            if (Info == null || CalibData == null)
            {
                throw new InvalidOperationException("Info and CalibData must not be null");
            }

            var xmlData = GetBytes(Info);
            // The length has to fit the ushort size field in the header; without this check, a
            // 70000-byte XML would be silently truncated by the cast below.
            if (xmlData.Length > 0xffff)
            {
                throw new FileFormatException(
                    $"The XML File is too long ({xmlData.Length}). Maximum {ushort.MaxValue} bytes are allowed");
            }
            var xmlDataSize = (ushort)xmlData.Length;

            // this block copy operation can be slow, it anyway mierely creates a copy of the byte arrays to safely wrap them with a container
            var completeData = new byte[xmlDataSize + CalibData.Length];
            // The hash in the header must cover exactly the bytes that follow it, so the XML and
            // calibration data are first joined into one array and hashed together.
            Buffer.BlockCopy(xmlData, 0, completeData, 0, xmlDataSize);
            Buffer.BlockCopy(CalibData, 0, completeData, xmlDataSize, CalibData.Length);
            using (var ms = new MemoryStream(32 + completeData.Length))
            {
                WriteByteArray(GetBytes(MAGICNUMBER), ms);
                WriteByteArray(GetBytes(VERSION), ms);
                WriteByteArray(GetBytes(xmlDataSize), ms);
                WriteByteArray(new SHA1CryptoServiceProvider().ComputeHash(completeData), ms);
                WriteByteArray(RESERVEDBYTES, ms);
                // Checks that the five header fields add up to the 32 bytes (2+2+2+20+6) that the
                // reader consumes before the payload.
                if (ms.Length != 32)
                {
                    throw new DataProcessingException(
                        $"ConvertToByteArray header size mismatch expected={32} found={ms.Length}");
                }
                WriteByteArray(xmlData, ms);
                WriteByteArray(CalibData, ms);
                // Shrinking the capacity to the written length makes GetBuffer return exactly the
                // serialized bytes, with no unused space at the end.
                ms.Capacity = (int)ms.Length;
                return ms.GetBuffer();
            }
        }

        /// <summary>
        /// Requires Info and its CalibType, then delegates to the static overload.
        /// </summary>
        public string GetMetadataKey()
        {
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
                throw new FileFormatException($"Wrong value for field '{value}', {expected} expected but {actual} found.");
            }
        }

        /// <summary>
        /// Lengths are always compared; individual bytes are compared only when checkContent is
        /// true.
        /// </summary>
        private static void AreEqual(byte[] expected, byte[] actual, string message, bool checkContent = true)
        {
            if (expected.Length != actual.Length)
            {
                throw new FileFormatException(message);
            }
            if (checkContent)
            {
                for (var i = 0; i < expected.Length; ++i)
                {
                    if (expected[i] != actual[i])
                    {
                        throw new FileFormatException(message);
                    }
                }
            }
        }

        /// <summary>
        /// Reads two bytes and passes them through ByteSwap.Swap; GetBytes(ushort) applies the same
        /// swap when writing, so values read back unchanged. Fewer than two remaining bytes raise
        /// FileFormatException.
        /// </summary>
        private static ushort ReadUInt16(MemoryStream ms)
        {
            var uint16Bytes = new byte[2];
            var bytesRead = ms.Read(uint16Bytes, 0, 2);
            if (2 != bytesRead)
            {
                throw new FileFormatException($"DeviceCalibrationFile.ReadUInt16: End of file bytesRead={bytesRead}");
            }
            return ByteSwap.Swap(BitConverter.ToUInt16(uint16Bytes, 0));
        }

        private byte[] GetBytes(ushort item)
        {
            return BitConverter.GetBytes(ByteSwap.Swap(item));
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
