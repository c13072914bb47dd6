/*
 * Wraps each 16-bit image or volume slice it receives in an ImageContainer, attaches serialized
 * metadata blobs, and hands the serialized container on through OnDataAvailable, also writing it
 * to a file unless memory-only mode is set. Initialize resolves and creates the target directory,
 * and falls back to memory-only mode if it cannot. InitAction captures the recording-begin data
 * that GetScanDataDTO later reads. ProcessDataObjectAction builds each result with StoreImage,
 * plus one volume metadata result per volume, and passes it to MakeAvailable. A shared counter
 * numbers each result and its output file.
 */
using Evvovik.Acquisition.Common.Defines;
using Evvovik.Acquisition.Common.Defines.DTOs;
using Evvovik.Acquisition.Common.Defines.DTOs.Volume;
using Evvovik.Acquisition.Common.Defines.Media;
using Evvovik.DataProcessing.Base.ComponentTypes;
using Evvovik.DataProcessing.Base.DataTypes;
using Evvovik.DataProcessing.Base.Definitions;
using Evvovik.DataProcessing.Base.Exceptions;
using Evvovik.DataProcessing.Base.Interfaces;
using Evvovik.DataProcessing.Tools.CommonUtils;
using Evvovik.DataProcessing.Tools.DPMetaDataStorage;
using Evvovik.DataProcessing.Tools.RCUCommon;
using System;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Xml.Linq;
using System.Xml.Serialization;

namespace Evvovik.DataProcessing.Plugins.ImageContainerDataSink
{
    [DPComponent(ComponentType = typeof(ImageContainerDataSink), ReqVersion = 1, OverwritesInput = false)]
	public class ImageContainerDataSink : BasicDPComponentTQ, IDataSink
	{
		/// <summary>
		/// Counts every result passed to MakeAvailable. It is incremented before each hand-off, so
		/// the first output file is numbered 1.
		/// </summary>
		private int _outcount;
		private ImageContainerDataSinkParameter _params;
		private RecordingBeginV2 _recordingData;

		public override void Initialize(string name, XElement xmlConfig, DPMetaDataStorage globalMetaData)
		{
			base.Initialize(name, xmlConfig, globalMetaData);

			_params = DeserializeParams<ImageContainerDataSinkParameter>(xmlConfig, true);

			// The directory only matters when files are written, so memory-only mode skips this
			// setup entirely.
			if (!_params.MemoryOnly)
			{
				// setup full target path
				var baseDirectory = GetMetaData<string>("baseDirectory", -1, string.Empty);
				// Makes TargetDir relative to the baseDirectory metadata; with the default empty
				// base, TargetDir stays as configured.
				_params.TargetDir = Path.Combine(baseDirectory, _params.TargetDir);
				if (!Directory.Exists(_params.TargetDir))
				{
					try
					{
						Directory.CreateDirectory(_params.TargetDir);
					}
					catch (Exception ex)
					{
						var msg = string.Format("ImageContainerDataSink: Error while creating Directory \"{0}\" -> using Memory Only Mode: {1}", _params.TargetDir, ex.Message);
						Logger.Warn(msg);
						var dataProcessingException = new DataProcessingException(msg, ex);
						OnError(dataProcessingException, LogLevel.WARN, GetTranslator().GENERAL_INITIALIZATION);
						_params.MemoryOnly = true;
					}
				}
			}

			// Reached on both the success path and the fallback path.
			OnInitialized();
		}

		protected override FilterDataObjectResultType FilterDataObject(object dataObject)
		{
			// store only images
			if (dataObject is IImage<ushort> || dataObject is IVolume<ushort>)
				return FilterDataObjectResultType.PROCESSOBJECT;

			// Anything other than a ushort image or volume is dropped without being processed.
			return FilterDataObjectResultType.OMIT_OBJECT;
		}

		protected override bool InitAction(object dataObject)
		{
			// Captured once here and read for every image; GetScanDataDTO copes if it is null.
			_recordingData = this.GetRecordingBeginV2();
			return true;
		}

		protected override void ProcessDataObjectAction(object dataObject)
		{
			if (dataObject is IImage<ushort>)
			{
				var result = StoreImage(dataObject as IImage<ushort>, DataObjectResultType.IMAGE_CONTAINER);
				MakeAvailable(result);
			}
			else if (dataObject is IVolume<ushort>)
			{
				var volume = dataObject as IVolume<ushort>;
				// Each slice becomes its own container result. The volume metadata result follows
				// all slices, so it gets the highest counter value.
				foreach (var volumeSlice in volume.GetSlices())
				{
					var result = StoreImage(volumeSlice, DataObjectResultType.VOLUME_SLICE);
					MakeAvailable(result);
				}

				var metaData = StoreVolumeMetaData(dataObject as IVolume<ushort>);
				MakeAvailable(metaData);
			}
		}

		protected void MakeAvailable(BasicResult entry)
		{
			// write the image to inform the data consument
			Interlocked.Increment(ref _outcount);
			// Consumers are notified before the file write, so a failed write never withholds the
			// data from them.
			OnDataAvailable(entry.Data, entry.Type, entry.Prefix);

			// write the image to store the image as image file.
			if (!_params.MemoryOnly)
			{
				// ImageBaseName is a format string for the counter; with the default
				// "ImgContainer_{0:D4}", count 7 gives "ImgContainer_0007", with no extension.
				var imgFullName = Path.Combine(_params.TargetDir, string.Format(_params.ImageBaseName, _outcount));
				try
				{
					// Write errors are only logged and reported as warnings, so processing of
					// later objects continues.
					File.WriteAllBytes(imgFullName, entry.Data);
				}
				catch (Exception ex)
				{
					var msg = string.Format("Error during writing to local file - {0} ", ex.Message);
					Logger.Warn(msg);
					OnError(new Exception(msg), LogLevel.WARN, GetTranslator().GENERAL_INTERNALERROR);
				}
			}
		}

		/// <summary>
		/// Returns Void for null input, for XML without exactly one preproresult/taketype pair, and
		/// for unknown take types.
		/// </summary>
		private MediaClassification ConvertCephMediaClass(String ngpreproXml)
		{
			// Null means the image carried no ngprepro metadata.
			if (ngpreproXml == null) // image not ceph
			{
				return MediaClassification.Void;
			}

			// Ceph media class lookup table
			// ngpreproxml   <taketype> value    MediaClassification (should be copied from CephProc.h)
			// -------------------------------------------------------------
			// <Pano>        "01XC"              ExtraoralXRayOPG
			// <AP>          "02XC"              ExtraoralXRayCephAP
			// <LT>          "03XC"              ExtraoralXRayCephLateral
			// <Ceph>        "04XC"              ExtraoralXRayCeph
			var mediaClassificationDoc = XDocument.Parse(ngpreproXml);
			// Elements on the document yields the root element only if it is named preproresult,
			// so this count is 0 or 1; taketype must be its direct child.
			var preproresult = mediaClassificationDoc.Elements("preproresult");
			var takeTypeElems = preproresult.Elements("taketype");
			if (preproresult.Count() != 1 || takeTypeElems.Count() != 1) // invalid xml
			{
				var msg = "TranslateCephMediaClassification: Unexpected number of <preproresult> or <taketype> elements in xml: " + ngpreproXml.ToString() + " ";
				Logger.Warn(msg);
				OnError(new DataProcessingException(msg), LogLevel.WARN, GetTranslator().GENERAL_INTERNALERROR);
				return MediaClassification.Void;
			}

			// The value is compared exactly, so surrounding whitespace or an unlisted code falls
			// to the Void default.
			var taketype = takeTypeElems.Single().Value;

			switch (taketype)
			{
			case "04XC":
				return MediaClassification.ExtraoralXRayCeph;

			case "03XC":
				return MediaClassification.ExtraoralXRayCephLateral;

			case "02XC":
				return MediaClassification.ExtraoralXRayCephAP;

			case "01XC":
				return MediaClassification.ExtraoralXRayOPG;

			default: // unknown
				return MediaClassification.Void;
			}
		}

		private byte[] GetDataProcessingDTO()
		{
			// A configured RCUVersion string takes precedence over the assembly version. A
			// two-part string such as "5.2" leaves Build and Revision at -1.
			var strVersion = GetMetaData("RCUVersion", -1) as string;
			var version = strVersion == null
				? Assembly.GetExecutingAssembly().GetName().Version
				: new Version(strVersion);

			DataProcessingDTO contentDto = new DataProcessingDTO
			{
				VersionMajor = version.Major,
				VersionMinor = version.Minor,
				VersionBuild = version.Build,
				VersionRevision = version.Revision
			};
			return XmlHelper<DataProcessingDTO>.SerializeToBlob(contentDto);
		}

		private byte[] GetScanDataDTO<T>(IImage<T> imageIn)
		{
			var contentDto = new ScanDataDTO();

			// Without recording-begin data, voltage and current are written as 0 instead of
			// failing.
			if (_recordingData == null || _recordingData.Image == null)
			{
				Logger.Warn("GetScanDataDTO RecordingBeginV2 invalid: {0}",
					_recordingData == null
					? "_recordingData is null"
					: "_recordingData.Image is null");
				contentDto.VoltageKV = 0;
				contentDto.ElectricCurrentMA = 0;
			}
			else
			{
				// Source values are in hundredths, e.g. KV 8500 becomes 85.0.
				contentDto.VoltageKV = _recordingData.Image.KV / 100f; // / 100 to correct hundreds
				contentDto.ElectricCurrentMA = _recordingData.Image.MA / 100f; // / 100 to correct hundreds
			}

			var recEnd = this.GetRecordingEnd();
			// -1 marks a missing recording end.
			contentDto.DoseAreaProduct = recEnd != null
				? recEnd.Dose.DoseAreaProduct
				: -1;

			// Only reconstructed images yield scan data. Any other type throws
			// NotImplementedException, which StoreImage catches, so the container is stored
			// without a ScanData entry.
			if (imageIn is IReconstructedImage<T>)
			{
				var image = imageIn as IReconstructedImage<T>;
				contentDto.Trackgen = this.GetTrackDataBlob();
				contentDto.SensorParameters = GetMetaData("NVRAMBlob", -1) as byte[];
				contentDto.IsRecoDataComplete = image.ReconstructionComplete;
				// a false "xraycountvalid" metadata field overrides IsRecoDataComplete
				var isRecoDataComplete = GetMetaData<bool>("xraycountvalid", -1, true);
				if (!isRecoDataComplete)
					contentDto.IsRecoDataComplete = isRecoDataComplete;
			}
			else
			{
				throw new NotImplementedException(string.Format("Invalid image type to determine scandata: {0}",
					                                  imageIn.GetType().FullName));
			}

			return XmlHelper<ScanDataDTO>.SerializeToBlob(contentDto);
		}

		private BasicResult StoreImage(IImage<ushort> imagein, DataObjectResultType dort)
		{
			// Null or zero sizes become null. Converting through decimal keeps the float's short
			// decimal form: 0.1f becomes 0.1 rather than 0.100000001490116.
			double? GetSafePixelSize(float? size)
			{
				if (!size.HasValue || size.Value == 0f)
					return null;

				return (double)(decimal)size.Value;
			}

			var ic = new ImageContainer();

			// extract image meta data
			var imgMetaData = new ImageMetaData();
			imgMetaData.BitsPerPixel = imagein.BitDepth;
			imgMetaData.PhysicalPixelSizeX = GetSafePixelSize(imagein.PixelSize?.Width);
			imgMetaData.PhysicalPixelSizeY = GetSafePixelSize(imagein.PixelSize?.Height);
			imgMetaData.PixelFormat = PixelFormat.Format16bppGrayScale;
			imgMetaData.PixelHeight = imagein.Height;
			imgMetaData.PixelWidth = imagein.Width;
			// Two bytes per 16-bit pixel, so a 1000-pixel-wide image has a 2000-byte stride.
			imgMetaData.Stride = imagein.Width * 2;
			imgMetaData.LeftRightDescription = new LeftRightDescriptionType
			{
				Position = LeftRightDescriptionType.PositionType.UNKNOWN,
				Letter = LeftRightDescriptionType.LetterType.UNKNOWN
			};

			// The checks run in order OPG, volume slice, ceph, so an image matching several types
			// is handled by the first match.
			if (imagein is IOPGImage<ushort>)
			{
				var olpgim = imagein as IOPGImage<ushort>;
				// optional extended meta data
				imgMetaData.LeftRightDescription = LRConverter.ConvertLRDescription(olpgim.LRDescription);
				// Negative correction factors are treated as absent and stored as null.
				imgMetaData.AutoCorrFactorX = olpgim.AutoCorrFactorX >= 0 ? olpgim.AutoCorrFactorX : (double?)null;
				imgMetaData.AutoCorrFactorY = olpgim.AutoCorrFactorY >= 0 ? olpgim.AutoCorrFactorY : (double?)null;
				imgMetaData.MediaClassification = MediaClassification.ExtraoralXRayOPG;

				// add score meta data
				try
				{
					GenericMetaData metaData = new GenericMetaData()
					{
						Key = MetaDataKind.ScanData,
						Value = GetScanDataDTO(imagein)
					};
					ic.AddMetaData(metaData);
				} catch (System.NotImplementedException e) {
					var msg = string.Format("Cannot build scan metadata - {0} ", e.Message);
					Logger.Warn(msg);
					OnError(new NotImplementedException(msg), LogLevel.WARN, GetTranslator().GENERAL_INTERNALERROR);
				}
			}
			else if (imagein is IVolumeSlice<ushort>)
			{
				imgMetaData.MediaClassification = MediaClassification.ExtraoralXRayVolume;

				// add volume slice meta data
				var volumeSliceMetaData = new VolumeSliceMetaData();
				var vp = (imagein as IVolumeSlice<ushort>).VolumeParameter;
				volumeSliceMetaData.VoxelCountX = vp.VolSizeX;
				volumeSliceMetaData.VoxelCountY = vp.VolSizeY;
				volumeSliceMetaData.VoxelCountZ = vp.VolSizeZ;
				volumeSliceMetaData.VoxelSizeX = vp.VoxelSizeX;
				volumeSliceMetaData.VoxelSizeY = vp.VoxelSizeY;
				volumeSliceMetaData.VoxelSizeZ = vp.VoxelSizeZ;
				volumeSliceMetaData.VolumeSliceNumber = (imagein as IVolumeSlice<ushort>).SliceNr;
				volumeSliceMetaData.DataBitsPerVoxel = imagein.BitDepth;
				// Storage is always 16 bits per voxel, while DataBitsPerVoxel carries the image's
				// actual bit depth, e.g. 12.
				volumeSliceMetaData.BitsPerVoxel = 16;
				ic.AddMetaData(new GenericMetaData()
				{
					Key = MetaDataKind.VolumeSliceMetaData,
					Value = XmlHelper<VolumeSliceMetaData>.SerializeToBlob(volumeSliceMetaData)
				});
			}
			else if (imagein is ICephImage<ushort>)
			{
				var cephImage = imagein as ICephImage<ushort>;
				// optional extended meta data
				imgMetaData.LeftRightDescription = LRConverter.ConvertLRDescription(cephImage.LRDescription);

				// Ceph media classification
				var ngPreProXml = default(String);
				// The index is looked up on the image and then used to read the component
				// metadata. An index of -1 leaves the XML null, which yields Void.
				var ngPreProMdIndex = cephImage.GetMetaDataIndex("ngprepro");
				if (ngPreProMdIndex != -1)
				{
					ngPreProXml = (string)this.GetMetaData("ngprepro", ngPreProMdIndex);
				}
				imgMetaData.MediaClassification = ConvertCephMediaClass(ngPreProXml);

				// add score meta data
				try
				{
					var metaData = new GenericMetaData()
					{
						Key = MetaDataKind.ScanData,
						Value = GetScanDataDTO(imagein)
					};
					ic.AddMetaData(metaData);
				}
				catch (System.NotImplementedException e)
				{
					var msg = string.Format("ICephImage: Cannot build scan metadata - {0} ", e.Message);
					Logger.Warn(msg);
					OnError(new NotImplementedException(msg), LogLevel.WARN, GetTranslator().GENERAL_INTERNALERROR);
				}
			}
			else
			{
				// Images of any other type get no extra metadata, only the log line and a Void
				// classification.
				if (imagein.GetMetaDataIndex("ngprepro") != -1) // image with ngprepro results are ceph images (or failed ceph images)
					Logger.Info("StoreImage: Unknown MediaClassification (NGPreProImage)"); // most likely Ceph image (failed or not sent to NGPreProMeasure)
				else
					Logger.Info("StoreImage: Unknown MediaClassification");

				// don't set media classification for all other image types
				imgMetaData.MediaClassification = MediaClassification.Void;
			}
			// Serialized only after every branch has settled the classification and left/right
			// description.
			var imgMetaBlob = XmlHelper<ImageMetaData>.SerializeToBlob(imgMetaData);
			// include all meta data
			ic.AddMetaData(new GenericMetaData()
			{
				Key = MetaDataKind.GeneralImageMetaData,
				Value = imgMetaBlob
			});
			ic.PixelData = imagein.GetDataAsByteArray();
			ic.AddMetaData(new GenericMetaData()
			{
				Key = MetaDataKind.DataProcessing,
				Value = GetDataProcessingDTO()
			});
			// The whole container, including pixel data and every metadata blob, becomes the
			// single byte array that consumers and the output file receive.
			var data = XmlHelper<ImageContainer>.SerializeToBlob(ic);
			return new BasicResult(data, dort);
		}

		private BasicResult StoreVolumeMetaData<T>(IVolume<T> volume)
		{
			var metaDataDto = new VolumeMetaDataDTO();
			var data = XmlHelper<VolumeMetaDataDTO>.SerializeToBlob(metaDataDto);
			// Tagged VOLUME_META_DATA so consumers can tell it apart from the VOLUME_SLICE results
			// that come before it.
			return new BasicResult(data, DataObjectResultType.VOLUME_META_DATA);
		}
    }
}
