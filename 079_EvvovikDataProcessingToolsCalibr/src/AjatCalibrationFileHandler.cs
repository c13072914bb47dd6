/*
 * Reads and writes the header-wrapped on-site Ajat calibration format, and checks that the sensor
 * serial number matches across a device calibration file, the calib.xml inside the AFC zip blob,
 * and the NVRAM file. The constructor reads the device file's serial number first. It then unwraps
 * on-site data with ReadAjatCalibration to get the AFC blob; factory data is used as it is. If
 * asked, it then runs CheckSensorVendorSerialNumber, which loads calib.xml through CalibXML.
 * WriteAjatCalibration produces the layout that ReadAjatCalibration parses: the ASCII magic word,
 * ushort version 1, uint parameter length, uint data length, UTF-16 parameter text with preamble,
 * and then the data bytes.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Xml.Serialization;

using Evvovik.DataProcessing.Base.Definitions;
using Evvovik.DataProcessing.Base.Exceptions;
using Evvovik.DataProcessing.Base.DataTypes;
using Evvovik.DataProcessing.Base.Interfaces;

using Evvovik.DataProcessing.Tools.CommonUtils;
using Evvovik.DataProcessing.Tools.Logging;


namespace Evvovik.DataProcessing.Tools.CalibrationFileHandler
{
	public class AjatCalibrationFileHandler
	{
		/// <summary>
		/// Set only for ON_SITE origin and left null for factory data, which is why AjatCalib
		/// throws for factory data.
		/// </summary>
		private AjatCalibration _ajatCalib;

		public AjatCalibrationFileHandler(DeviceCalibrationFile deviceCalibFile,
			CalibrationOrigin calibrationOrigin, bool checkSensorVendorSerialNumber,
			IDeviceCalibrationFile nvRamFile)
		{
			DeviceCalibFile = deviceCalibFile;

			CalibrationOrigin = calibrationOrigin;
			// This runs before CalibData is read, so a null deviceCalibFile surfaces as a
			// DataProcessingException naming the origin rather than as a NullReferenceException.
			DeviceAjatSensorVendorSerialNumber = ExtractVendorSerialNumber(calibrationOrigin, DeviceCalibFile);

			// On-site files carry the header layout, so the AFC blob is their unwrapped data part;
			// factory files are the AFC blob itself.
			if (CalibrationOrigin == CalibrationOrigin.ON_SITE)
			{
				AjatCalibrationFileHandler.ReadAjatCalibration(deviceCalibFile.CalibData, out _ajatCalib);
				AFCBlob = _ajatCalib.CalibrationData;
			}
			else
			{
				AFCBlob = deviceCalibFile.CalibData;
			}

			if (checkSensorVendorSerialNumber)
			{
				// nvRamFile and its nested properties are dereferenced inside the try, so a null
				// there is wrapped the same way as a zip or XML failure; -2 in the message marks a
				// null AFCBlob.
				try
				{
					CheckSensorVendorSerialNumber(calibrationOrigin, nvRamFile.Info.DevInfo.Sensor.VendorSerialNumber);
				}
				catch (DataProcessingException)
				{
					throw;
				}
				catch (Exception e)
				{
					throw new DataProcessingException($"Exception parsing AFCBlob (size={(AFCBlob == null ? -2 : AFCBlob.Length)})", e);
				}
			}
		}

		public byte[] AFCBlob { get; private set; }

		public AjatCalibration AjatCalib
		{
			get
			{
				if (CalibrationOrigin == CalibrationOrigin.ON_SITE)
				{
					return _ajatCalib;
				}
				throw new InvalidOperationException("No AjatCalibration available for Factory Calibration");
			}
		}

		public DeviceCalibrationFile DeviceCalibFile { get; private set; }

		public string DeviceAjatSensorVendorSerialNumber { get; private set; }

		public CalibrationOrigin CalibrationOrigin { get; private set; }
		
		public static void ReadAjatCalibration(string filename, out AjatCalibration ajatCalibration)
		{
			AjatCalibrationFileHandler.ReadAjatCalibration(File.ReadAllBytes(filename), out ajatCalibration);
		}

		public static void ReadAjatCalibration(byte[] buffer, out AjatCalibration ajatCalibration)
		{
			int readIndex = 0;
			string magicWord = "AJATCALIBRATION";
			byte[] magicWordBytes = System.Text.Encoding.ASCII.GetBytes(magicWord);
			bool isOldVersionFormat = true;
			// The header is detected by an exact match of the 15 magic bytes; a shorter buffer or
			// any mismatch leads to the headerless branch.
			isOldVersionFormat = buffer.Length >= magicWordBytes.Length;
			// The comparison is assigned in the iterator before the condition is rechecked, so the
			// loop stops at the first mismatch and the flag ends true only if every byte matched.
			for (int i = 0; i < magicWordBytes.Length && isOldVersionFormat; isOldVersionFormat = (magicWordBytes[i] == buffer[i]), i++) ;

			ajatCalibration = new AjatCalibration();
			if (isOldVersionFormat)
			{
				readIndex += magicWordBytes.Length;

				// read and check version
				ushort version = BitConverter.ToUInt16(buffer, readIndex);
				readIndex += sizeof(ushort);
				if (version != 0x0001)
				{
					throw new FileFormatException($"Invalid version: {0x0001} expected but {version} found");
				}

				// Header offsets are: magic word at 0–14, version at 15–16, parameter length at
				// 17–20 and data length at 21–24, so the preamble starts at 25. BitConverter uses
				// the machine's byte order on both the read and the write side.
				int parameterLength = (int)BitConverter.ToUInt32(buffer, readIndex);
				readIndex += sizeof(uint);
				int dataLength = (int)BitConverter.ToUInt32(buffer, readIndex);
				readIndex += sizeof(uint);

				System.Text.Encoding utf16Encoding = System.Text.Encoding.Unicode;

				// check preamble for big and little endian
				foreach (byte b in utf16Encoding.GetPreamble())
				{
					if (b != buffer[readIndex])
					{
						throw new FileFormatException("Invalid unicode preamble for parameter part");
					}
					readIndex++;
					// The stored parameter length includes the preamble, so it is reduced once per
					// preamble byte. For example, Parameter "AB" is written as 2 + 4 = 6 bytes and
					// decoded from the remaining 4.
					parameterLength--;
				}

				ajatCalibration.Parameter = utf16Encoding.GetString(buffer, readIndex, parameterLength);
				readIndex += parameterLength;

				// The data part is copied into a new array; fewer than dataLength bytes after the
				// parameter text make Array.Copy throw.
				ajatCalibration.CalibrationData = new byte[dataLength];
				Array.Copy(buffer, readIndex, ajatCalibration.CalibrationData, 0, ajatCalibration.CalibrationData.Length);
			}
			else
			{
				ajatCalibration.Parameter = null;
				// A buffer without the header is taken whole as calibration data, with no
				// parameter text.
				ajatCalibration.CalibrationData = buffer;
			}
		}
		
		public static void WriteAjatCalibration(AjatCalibration ajatCalibration, out byte[] buffer)
		{
			// Both parts must be set because their lengths go into the header.
			if (ajatCalibration.Parameter == null || ajatCalibration.CalibrationData == null)
			{
				throw new ArgumentException("Parameter or CalibrationData is null", nameof(ajatCalibration));
			}

			System.Text.Encoding utf16Encoding = System.Text.Encoding.Unicode;
			byte[] preamble = utf16Encoding.GetPreamble();
			byte[] parameterData = utf16Encoding.GetBytes(ajatCalibration.Parameter);

			byte[] parameter = preamble.Concat(parameterData).ToArray();

			using (MemoryStream outputBuffer = new MemoryStream())
			{
				byte[] textHeader = System.Text.Encoding.ASCII.GetBytes("AJATCALIBRATION");

				outputBuffer.Write(textHeader, 0, textHeader.Length);
				outputBuffer.Write(BitConverter.GetBytes((ushort)1), 0, sizeof(ushort));
				outputBuffer.Write(BitConverter.GetBytes((uint)parameter.Length), 0, sizeof(uint));
				outputBuffer.Write(BitConverter.GetBytes((uint)ajatCalibration.CalibrationData.Length), 0, sizeof(uint));
				outputBuffer.Write(parameter, 0, parameter.Length);
				outputBuffer.Write(ajatCalibration.CalibrationData, 0, ajatCalibration.CalibrationData.Length);
				// GetBuffer returns the internal array, which can be longer than the written data;
				// trimming Capacity to Length makes the returned array exactly the serialized
				// bytes.
				outputBuffer.Capacity = (int)outputBuffer.Length;

				buffer = outputBuffer.GetBuffer();
			}
		}

		private void CheckSensorVendorSerialNumber(CalibrationOrigin calibrationOrigin,
                                                   string nvramBlobSensorSerialNumber)
		{
			string afcFileVendorSerialNumber = CalibXML.LoadFromAFC(AFCBlob).SensorInfo.SerialNumber;

			// The first check compares the device file serial with the calib.xml serial; a null on
			// either side counts as a mismatch.
			if (DeviceAjatSensorVendorSerialNumber == null || afcFileVendorSerialNumber == null
				|| !DeviceAjatSensorVendorSerialNumber.Equals(afcFileVendorSerialNumber))
			{
				string origin = ToString(calibrationOrigin);
				throw new DataProcessingException("Sensor serial number does not match to " + origin + " calib file " +
					"('" + DeviceAjatSensorVendorSerialNumber + "' not equal to AFCFile '" + afcFileVendorSerialNumber + "')");
			}

			// This check runs only after the first has passed, so
			// DeviceAjatSensorVendorSerialNumber is non-null here. The NVRAM serial must match it
			// as an ordinal, case-sensitive string.
			if (nvramBlobSensorSerialNumber == null || !DeviceAjatSensorVendorSerialNumber.Equals(nvramBlobSensorSerialNumber))
			{
				string origin = calibrationOrigin == CalibrationOrigin.ON_SITE ? "On-Site" : "Ajat Factory";
				throw new DataProcessingException("Sensor serial number does not match to " + origin + " calib file " +
					"('" + DeviceAjatSensorVendorSerialNumber + "' not equal to NVRam '" + nvramBlobSensorSerialNumber + "')");
			}
		}

		private static string ToString(CalibrationOrigin calibrationOrigin)
		{
			return calibrationOrigin == CalibrationOrigin.ON_SITE ? "On-Site" : "Ajat Factory";
		}

		private static string ExtractVendorSerialNumber(CalibrationOrigin calibrationOrigin,
                                                         IDeviceCalibrationFile calibrationFile)
		{
			try
			{
				// A null file or a null anywhere in the Info, DevInfo, Sensor chain throws
				// NullReferenceException, which is mapped to a DataProcessingException; a null
				// VendorSerialNumber itself is returned as null.
				return calibrationFile.Info.DevInfo.Sensor.VendorSerialNumber;
			}
			catch (NullReferenceException)
			{
				throw new DataProcessingException(calibrationOrigin == CalibrationOrigin.ON_SITE 
					? "On-site calibration file is Null" : "Ajat factory calibration file is Null");
			}
		}
		#region CalibXML reads the sensor information of the calib.xml in the AJAT-Factory-Calibration (AFC)
		/// <summary>
		/// Maps a root Calibration element with a sensorInfo/serialNumber child; XmlSerializer
		/// skips other elements.
		/// </summary>
		[XmlRoot(ElementName = "Calibration")]
		public class CalibXML
		{
			private const string CalibFilename = "calib.xml";

			[XmlElement(ElementName = "sensorInfo")]
			public CSensorInfo SensorInfo
			{
				get;
				set;
			}

			public static CalibXML LoadFromAFC(byte[] blob)
			{
				byte[] calibXmlBuffer;
                using (MemoryStream stream = new MemoryStream(blob))
				{
					using (ZipArchive archive = new ZipArchive(stream))
					{
						MemoryStream outStream = new MemoryStream();
						// GetEntry returns null when calib.xml is absent, and the Open call then
						// throws.
						archive.GetEntry(CalibFilename).Open().CopyTo(outStream);

						// GetBuffer hands back the whole internal array, including unused
						// capacity, which is why GetDataLength trims trailing zeros below.
						calibXmlBuffer = outStream.GetBuffer();
					}
				}
				// because of the RAW-Array extention, our int-arraylength-value is in the middle of the data buffer
				int realDataLenght = GetDataLength(calibXmlBuffer);

				// beware: use the correct length to eliminate zeros, a[5] is a null-value in a number array and crashes the deserializer
				using (MemoryStream stream = new MemoryStream(calibXmlBuffer, 0, realDataLenght))
				{
					return XmlHelper<CalibXML>.DeserializeFromBlob(stream.ToArray());
				}
			}

			public static CalibXML LoadFromAFC(string path)
			{
				return LoadFromAFC(File.ReadAllBytes(path));
			}

			/// <summary>
			/// This scans backwards in 2-byte steps while both bytes are zero and returns the length
			/// up to and including the last non-zero byte. For a buffer of length 10 whose bytes 6 to
			/// 9 are zero, it returns 6, or 5 if byte 5 is zero too. The loop has no lower bound, so an all-zero
			/// buffer runs past index 0.
			/// </summary>
			private static int GetDataLength(byte[] input)
			{
				int idx = input.Length - 2;
				while (input[idx] == 0x00 && input[idx + 1] == 0x00)
				{
					idx = idx - 2;
				}
				return input[idx + 1] == 0x00 ? idx + 1 : idx + 2;
			}

			public class CSensorInfo
			{
				[XmlElement(ElementName = "serialNumber")]
				public string SerialNumber
				{
					get;
					set;
				}
			}
		}
		#endregion
	}
}
