/*
 * Writes images and volume slices into SIM-format temporary files, either one frame per file or
 * several frames gathered into one package. StoreImage and StoreVolume build a per-frame header
 * and XML metadata through StoreImageMeta, then hand each frame to ToSIMFormat. The open temporary
 * file, the frame offset table and the package frame count live in fields and carry over between
 * calls. A package starts with a provisional header and table, and each frame is appended as
 * header, metadata and pixel bytes. Once the frame count is reached, the header and table are
 * rewritten at the start and the closed file is returned, so frames of one package must come in
 * order on one instance.
 */
using Evvovik.Acquisition.Common.Defines;
using Evvovik.Acquisition.Common.Defines.DTOs;
using Evvovik.Acquisition.Common.Defines.Media;
using Evvovik.DataProcessing.Base.Exceptions;
using Evvovik.DataProcessing.Base.Interfaces;
using Evvovik.DataProcessing.Tools.CommonUtils;
using Evvovik.DataProcessing.Tools.HalfLib;
using Evvovik.DataProcessing.Tools.Logging;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Xml.Linq;

namespace Evvovik.DataProcessing.Tools.SIMHandler
{
	public partial class SIMWriter
	{
		/// <summary>
		/// Bytes kept before the offset table: the table starts here and frame data follows the
		/// table.
		/// </summary>
		private const int SIMHeaderReservedSize = 128;

		private readonly Logger _logger;
		/// <summary>
		/// Scratch buffer for raw pixel bytes, reallocated only when a frame needs more bytes than
		/// it holds.
		/// </summary>
		private byte[] _databuffer;
		/// <summary>
		/// Frames written into the current package so far; set to 1 when a file is started and
		/// compared with the header frame count to decide when to close it.
		/// </summary>
		private int _framesInPkg;
		/// <summary>
		/// Package currently being filled; null between packages, otherwise the next frame is
		/// appended to it.
		/// </summary>
		private DPTempFile _outTmpFile;
		/// <summary>
		/// Stream offset of each frame in the current package, indexed by frame number minus one
		/// and written as 8-byte values after the header.
		/// </summary>
		private long[] _table;

		public SIMWriter(Logger logger = null)
		{
			_logger = logger;
		}

		/// <summary>
		/// Returns the closed file, or null while a multi-frame package is still being filled.
		/// </summary>
		public DPTempFile StoreImage<T>(IImage<T> imageIn, SIMWriterParameter parameters, ref int pkgCounter,
			bool legacyProjectionMode, string callerVersion = null, RecordingBeginV2.DeviceType recordingDataDevice = null,
			IEnumerable<KeyValuePair<string, object>> globalMetaData = null,
			IEnumerable<KeyValuePair<string, object>> localMetaData = null, bool finalize = false)
		{
			if (imageIn == null)
				throw new ArgumentNullException("imageIn");
			if (parameters == null)
				throw new ArgumentNullException("parameters");
			if (callerVersion == null)
				callerVersion = AssemblyInfoHelper.AssemblyVersion(Assembly.GetCallingAssembly());

			SIMFrameHeader frameHeader;
			XElement metaData;
			StoreImageMeta(imageIn, parameters.Use16BitFloat, recordingDataDevice, out frameHeader, out metaData, callerVersion,
				localMetaData);

			//Merge Global Meta Data
			XElement gmeta = OutputMetaData.ConvertMetaData(globalMetaData, "GlobalMetaData");

			// In single-frame mode the value passed on is true either way, so global metadata
			// lands in every file; finalize forces a package to close with the frames written so
			// far.
			bool storeImmediatly = parameters.StorageMode == ImageStorageMode.SINGLEFRAME && !finalize;
			return ToSIMFormat(frameHeader, metaData, gmeta, imageIn.DataView, parameters.StorageMode,
				parameters.FrameCount, ref pkgCounter, storeImmediatly || finalize);
		}

		/// <summary>
		/// Returns only the files closed during this call: one per slice in single-frame mode, or
		/// each full package plus the one forced closed at the last slice.
		/// </summary>
		public List<DPTempFile> StoreVolume<T>(IVolume<T> volumeIn, SIMWriterParameter parameters, ref int pkgCounter,
			RecordingBeginV2 recordingData, RecordingEnd recordingDataEnd, byte[] trackgen,
			IEnumerable<KeyValuePair<string, object>> globalMetaData, IEnumerable<KeyValuePair<string, object>> sliceMetaData,
			bool xraycountvalid = true, bool legacyDataMode = false)
		{
			if (volumeIn == null)
				throw new ArgumentNullException("volumeIn");
			if (parameters == null)
				throw new ArgumentNullException("parameters");

			XElement gmeta = OutputMetaData.ConvertMetaData(globalMetaData, "GlobalMetaData");

			if (gmeta == null)
				gmeta = new XElement("GlobalMetaData");

			IVolumeSlice<T> firstSlice = volumeIn.GetSlice(0);

			// A missing first slice or missing volume parameters count as incomplete.
			bool isVolumeComplete = firstSlice?.VolumeParameter != null && firstSlice.VolumeParameter.Complete > 0;

			// Scan data is added only when both dose and image recording data are present.
			if (recordingDataEnd != null && recordingDataEnd.Dose != null && recordingData != null && recordingData.Image != null)
			{
				// Current and voltage are divided by 100, so a stored 12000 becomes 120.
				ScanDataDTO myScanData = new ScanDataDTO
				{
					Trackgen = trackgen,
					SensorParameters = null,
					IsRecoDataComplete =
						(recordingDataEnd.Dose.TerminationState ==
						 P2K_TAKE_TERMINATION_STATE.P2K_TERMINATION_OK) &&
						isVolumeComplete,
					DoseAreaProduct = recordingDataEnd.Dose.DoseAreaProduct,
					ElectricCurrentMA = recordingData.Image.MA/100F,
					VoltageKV = recordingData.Image.KV/100F
				};

				// A false xraycountvalid forces incompleteness; true leaves the computed value.
				if (!xraycountvalid)
					myScanData.IsRecoDataComplete = xraycountvalid;

				XElement scanData = XmlHelper<ScanDataDTO>.SerializeToXmlElement(myScanData);
				OutputMetaData.AddMetaData(ref gmeta, "ScanData", scanData);
			}

			string callerVersion = AssemblyInfoHelper.AssemblyVersion(Assembly.GetCallingAssembly());

			//store to TMP
			List<DPTempFile> dataList = new List<DPTempFile>();
			foreach (IVolumeSlice<T> slice in volumeIn.GetSlices())
			{
				SIMFrameHeader frameHeader;
				XElement metaData;
				StoreImageMeta(slice, parameters.Use16BitFloat, recordingData?.Device, out frameHeader, out metaData, callerVersion, sliceMetaData);
				bool storeImmediatly;
				if (parameters.StorageMode == ImageStorageMode.SINGLEFRAME)
				{
					storeImmediatly = true;
					DPTempFile data = ToSIMFormat(frameHeader, metaData, gmeta, slice.DataView, parameters.StorageMode, parameters.FrameCount,
						ref pkgCounter, storeImmediatly);

					int curSlice = slice.SliceNr;
					// Each slice yields one file here, so the list length must equal the slice
					// number; slices out of order, or not starting at 0, throw.
					if (curSlice != dataList.Count)
					{
						string message = $"Unexpected SliceNr in volumeIn. Found: {curSlice} Expected: {dataList.Count}";
						throw new DataProcessingException();
					}
					AddIfNotNull(dataList, data);
				}
				else
				{
					// E.g. 10 slices with FrameCount 4 close packages after slices 3 and 7 by
					// count, and slice 9 forces a 2-frame package; only that forced one gets
					// global metadata.
					storeImmediatly = slice.SliceNr == volumeIn.SliceCount - 1;
					if (storeImmediatly)
					{
						_logger?.Debug("StoreVolume: lastSlice");
					}
					DPTempFile data = ToSIMFormat(frameHeader, metaData, gmeta, slice.DataView, parameters.StorageMode, parameters.FrameCount,
						ref pkgCounter, storeImmediatly);
					AddIfNotNull(dataList, data);
				}
			}

			return dataList;
		}

		private static void StoreImageMeta<T>(IImage<T> imageIn, bool use16BitFloat, RecordingBeginV2.DeviceType device,
			out SIMFrameHeader frameHeader, out XElement metaData, string callerVersion, IEnumerable<KeyValuePair<string, object>> frameMetaData = null)
		{
			frameHeader = new SIMFrameHeader(imageIn.Width, imageIn.Height);
			metaData = new XElement("MetaData");

			// ushort pixels take 2 bytes each, with bit depth 12 changing only the format tag;
			// 512x512 gives DataLength 524288.
			if (typeof (T) == typeof (ushort))
			{
				if (imageIn.BitDepth == 12)
					frameHeader.BitDepth = SIMFormat.BIT_12;
				else
					frameHeader.BitDepth = SIMFormat.BIT_16;
				frameHeader.DataLength = imageIn.Width*imageIn.Height*2;
			}
			else if (typeof (T) == typeof (float))
			{
				// Floats are stored as 2-byte half floats or 4-byte floats; any other pixel type
				// throws.
				if (use16BitFloat)
				{
					frameHeader.BitDepth = SIMFormat.HALF_FLOAT;
					frameHeader.DataLength = imageIn.Width*imageIn.Height*2;
				}
				else
				{
					frameHeader.BitDepth = SIMFormat.FLOAT_FORMAT;
					frameHeader.DataLength = imageIn.Width*imageIn.Height*4;
				}
			}
			else
			{
				throw new ArgumentOutOfRangeException("T", typeof (T), "StoreImageMeta: Unknown IImage Datatype");
			}

			OutputMetaData.AddMetaData(ref metaData, "ObjectType", imageIn.GetType().AssemblyQualifiedName);
			OutputMetaData.ConvertMetaData(imageIn.GetOutputInformation(), metaData);
			OutputMetaData.ConvertMetaData(MiscStaticTools.GetVersionList(callerVersion), metaData);

			if (device != null)
				OutputMetaData.ConvertMetaData(MiscStaticTools.GetDeviceMetaDataList(device), metaData);
			if (frameMetaData != null)
				OutputMetaData.ConvertMetaData(frameMetaData, metaData);
		}


		/// <summary>
		/// The error flag makes calls to this overload fail to compile; it wraps the whole array as
		/// a segment.
		/// </summary>
		[Obsolete("Use DataView method instead", true)]
		public DPTempFile ToSIMFormat<T>(SIMFrameHeader frameHead, XElement entryMetaData, XElement globalMetaData, T[] dataIn,
			ImageStorageMode storeMode, int frameCount, ref int pkgCounter, bool finalize = false)
		{
			return ToSIMFormat(frameHead, entryMetaData, globalMetaData, new ArraySegment<T>(dataIn), storeMode, frameCount, ref pkgCounter, finalize);
		}

		public DPTempFile ToSIMFormat<T>(SIMFrameHeader frameHead, 
			XElement entryMetaData, XElement globalMetaData, ArraySegment<T> dataIn,
			ImageStorageMode storeMode, int frameCount, ref int pkgCounter, bool finalize = false)
		{
			// Provisional layout: FrameCount 4 gives TablePos 128, TableByteSize 32 and
			// FirstFramePos 160.
			SIMHeader header = new SIMHeader(storeMode);
			header.TablePos = SIMHeaderReservedSize;
			header.NumberOfFramesInFile = frameCount;
			header.TableByteSize = header.NumberOfFramesInFile*8;
			header.FirstFramePos = header.TablePos + header.TableByteSize;

			switch (storeMode)
			{
				case ImageStorageMode.SINGLEFRAME:
					header.NumberOfFramesInFile = 1;
					break;

				case ImageStorageMode.MULTIFRAME:
				case ImageStorageMode.PACKAGE:
					// Counting happens only when appending to an open file, because a new file
					// sets the count to 1 below; an empty array is not counted.
					if (_outTmpFile != null && dataIn.Array.Any())
						_framesInPkg++;

					// Lowering the expected count to the frames already written makes the check
					// below close the file now; with no open file the new file closes after one
					// frame.
					if (finalize)
						header.NumberOfFramesInFile = _outTmpFile != null ? _framesInPkg : 1;
					break;

				default:
					throw new ArgumentOutOfRangeException("StorageMode", storeMode, "Invalid Storage Mode");
			}

			// Finalizing with no open file and no data produces no file.
			if (_outTmpFile == null && !dataIn.Array.Any() && finalize)
				return null;

			if (_outTmpFile == null)
			{
				// A new package bumps the shared counter atomically and writes the provisional
				// header and table.
				_framesInPkg = 1;
				Interlocked.Increment(ref pkgCounter);
				_outTmpFile = ToSIMFormatCreateTmpFile(header, out _table);
			}

			ToSIMFormatCopyDataToStream(frameHead, entryMetaData, dataIn, ref header.MetaDataOffset);

			if (_framesInPkg == header.NumberOfFramesInFile)
			{
				DPTempFile data = ToSIMFormatFinalize(header, globalMetaData, finalize);
				// Clearing the field makes the next frame start a new package.
				_outTmpFile = null;
				return data;
			}

			return null;
		}

		private static byte[] ToHalfFloatByteArray(float[] dataIn)
		{
			byte[] dataHalfFloat = new byte[dataIn.Length*2];
			Buffer.BlockCopy(HalfLib.HalfLib.FloatToHalfArray(dataIn), 0, dataHalfFloat, 0, dataIn.Length*2);
			return dataHalfFloat;
		}

		/// <summary>
		/// Zero frames is raised to 1 so the table has an entry; the first entry is the first frame
		/// position (128 + 4*8 = 160 for four frames) and the rest stay 0 until frames are written.
		/// </summary>
		private static DPTempFile ToSIMFormatCreateTmpFile(SIMHeader header, out long[] table)
		{
			DPTempFile tmpFile = new DPTempFile(true);

			if (header.NumberOfFramesInFile == 0)
				header.NumberOfFramesInFile = 1;

			table = new long[header.NumberOfFramesInFile];
			header.TableByteSize = header.NumberOfFramesInFile * 8;

			table.Initialize();
			table[0] = SIMHeaderReservedSize + header.TableByteSize;
			header.FirstFramePos = table[0];
			header.MetaDataOffset = 0;
			header.MetaDataLen = 0;

			header.Write(tmpFile.Stream);

			foreach (long offset in table)
				tmpFile.Stream.Write(BitConverter.GetBytes(offset), 0, sizeof (long));

			return tmpFile;
		}

		private void AddIfNotNull(List<byte[]> arrayList, byte[] data)
		{
			if (data != null)
				arrayList.Add(data);
		}

		private void AddIfNotNull(List<DPTempFile> arrayList, DPTempFile dataFile)
		{
			if (dataFile != null)
				arrayList.Add(dataFile);
		}

		/// <summary>
		/// Appends one frame at the stream end and records its start in the offset table; an empty
		/// array writes nothing.
		/// </summary>
		private void ToSIMFormatCopyDataToStream<T>(SIMFrameHeader frameHead, XElement entryMetaData, ArraySegment<T> dataIn, ref long headerMetaDataOffset)
		{
			if (dataIn == null || !dataIn.Array.Any())
				return;

			_table[_framesInPkg - 1] = _outTmpFile.Stream.Position;
			byte[] floatData = null;
			// Half-float frames copy the segment out and convert it; other formats copy raw bytes.
			if (frameHead.BitDepth == SIMFormat.HALF_FLOAT)
			{
				float[] dataCopy = new float[dataIn.Count];
				Array.Copy(dataIn.Array, dataIn.Offset, dataCopy, 0, dataCopy.Length);
				floatData = ToHalfFloatByteArray(dataCopy);
			}

			_table[_framesInPkg - 1] = _outTmpFile.Stream.Position;

			byte[] metaData = Encoding.UTF8.GetBytes(entryMetaData.ToString());
			frameHead.MetaDataLength = metaData.Length;
			// E.g. 300 bytes of metadata give DataPos 428.
			frameHead.DataPos = SIMHeaderReservedSize + frameHead.MetaDataLength;

			frameHead.Write(_outTmpFile.Stream);
			_outTmpFile.Stream.Write(metaData, 0, (int) frameHead.MetaDataLength);

			if (floatData != null)
			{
				_outTmpFile.Stream.Write(floatData, 0, (int) frameHead.DataLength);
			}
			else
			{
				if (_databuffer == null || _databuffer.Length < frameHead.DataLength)
					_databuffer = new byte[frameHead.DataLength];
				// The segment offset is scaled by element size (array byte length over element
				// count), so offset 10 in a ushort array starts at byte 20.
				Buffer.BlockCopy(dataIn.Array, dataIn.Offset * (Buffer.ByteLength(dataIn.Array) / dataIn.Array.Length), _databuffer, 0, (int)frameHead.DataLength);
				_outTmpFile.Stream.Write(_databuffer, 0, (int) frameHead.DataLength);
			}

			// Leaves the header's metadata offset at the end of this frame.
			headerMetaDataOffset = _outTmpFile.Stream.Position;
		}

		/// <summary>
		/// Besides closing, clears all package state so the next frame starts a new package.
		/// </summary>
		private byte[] ToSIMFormatFinalizeByte(SIMHeader header, XElement globalMetaData, bool finalize)
		{
			byte[] data = ToSIMFormatFinalize(header, globalMetaData, finalize).ReadAllBytesAndRemove();

			_outTmpFile.Dispose();
			_outTmpFile = null;
			_framesInPkg = 0;
			_table = null;

			return data;
		}

		private DPTempFile ToSIMFormatFinalize(SIMHeader header, XElement globalMetaData, bool finalize)
		{
			// Global metadata, if written, starts right after the last frame.
			header.MetaDataOffset = _outTmpFile.Stream.Position;

			if ((globalMetaData != null) & finalize)
			{
				byte[] metaData = Encoding.UTF8.GetBytes(globalMetaData.ToString());
				header.MetaDataLen = metaData.Length;
				_outTmpFile.Stream.Write(metaData, 0, metaData.Length);
			}

			// The final header and offset table overwrite the provisional ones at the start of the
			// file.
			_outTmpFile.Stream.Seek(0, SeekOrigin.Begin);
			header.Write(_outTmpFile.Stream);

			foreach (long offset in _table)
				_outTmpFile.Stream.Write(BitConverter.GetBytes(offset), 0, sizeof (long));

			_outTmpFile.Close();

			return _outTmpFile;
		}
	}
}
