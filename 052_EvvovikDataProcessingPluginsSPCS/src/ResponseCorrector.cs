/*
 * Corrects the response of float projection images and image stacks in place, using factory
 * calibration data and a blemish map read from the metadata storage. Initialize creates a
 * correction wrapper, and FilterDataObject sends only float images or stacks to processing while
 * forwarding everything else. InitAction reads both calibration inputs and rebuilds the wrapper
 * for the size of the first processed object. If either input is missing or the wrapper fails to
 * initialize, fallback mode forwards objects unchanged. Otherwise each object is locked, corrected
 * through the wrapper and forwarded, and FinishAction disposes the wrapper.
 */
using System;
using System.Globalization;
using System.Xml.Linq;
using Evvovik.Acquisition.Common.Defines;
using Evvovik.Acquisition.Common.Defines.Exceptions;
using Evvovik.DataProcessing.Base.ComponentTypes;
using Evvovik.DataProcessing.Base.DataTypes;
using Evvovik.DataProcessing.Base.Interfaces;
using Evvovik.DataProcessing.Plugins.SPCSFrameCorrections.Wrappers;
using Evvovik.DataProcessing.Tools.CommonUtils;
using Evvovik.DataProcessing.Tools.DPMetaDataStorage;

namespace Evvovik.DataProcessing.Plugins.SPCSFrameCorrections
{
	[DPComponent(ComponentType = typeof(ResponseCorrector),
	             ReqVersion = 1,
	             OverwritesInput = true,
	             AcceptImageStack = true)]
	public class ResponseCorrector : BasicDPComponentTQ, ICorrector
	{
		private ResponseCorrectionWrapper _responseCorrWrapper;
		/// <summary>
		/// Set by each InitAction; while true, ProcessDataObjectAction forwards objects without
		/// touching their pixels.
		/// </summary>
		private bool _fallBackMode;

		public override void Initialize(string name, XElement xmlConfig, DPMetaDataStorage globalMetaData)
		{
			base.Initialize(name, xmlConfig, globalMetaData);
			// InitAction replaces this instance when both calibration inputs are present.
			_responseCorrWrapper = new ResponseCorrectionWrapper();
			OnInitialized();
		}

		protected override FilterDataObjectResultType FilterDataObject(object dataObject)
		{
			if (MiscStaticTools.IsImageOrStack<float, IProjectionImage<float>>(dataObject))
			{
				return FilterDataObjectResultType.PROCESSOBJECT;
			}

			return FilterDataObjectResultType.FORWARD;
		}

		/// <summary>
		/// init processing
		/// </summary>
		protected override bool InitAction(object dataObject)
		{
			// Reset first so that fallback mode from a previous run does not carry over.
			_fallBackMode = false;
			var nuproGenRetCalibData = ReadFactoryCalibData();
			var blemishMap = ReadBlemishMap();
			if (nuproGenRetCalibData != null && blemishMap != null)
			{
				// The accessor is disposed as soon as the wrapper's Initialize returns.
				using (var blobAccessor = new BlobAccessor(nuproGenRetCalibData))
				{
					_responseCorrWrapper = new ResponseCorrectionWrapper();
					var success = _responseCorrWrapper.Initialize(blobAccessor, blemishMap, GetImageSize(dataObject));
					// A failed initialization switches to pass-through instead of stopping the
					// pipeline.
					_fallBackMode = !success;
				}
			}
			else
			{
				if (nuproGenRetCalibData == null)
				{
					Logger.Warn("Missing Factory Calibration Data. Switching to fallback mode");
				}
				if (blemishMap == null)
				{
					Logger.Warn("Missing BlemishMap. Switching to fallback mode");
				}
				_fallBackMode = true;
			}

			// Returns true even in fallback mode, so objects still flow through and are forwarded
			// unchanged.
			return true;
		}

		/// <summary>
		/// do final processing
		/// </summary>
		protected override void FinishAction()
		{
			MiscStaticTools.SafeDispose(ref _responseCorrWrapper);
			base.FinishAction();
		}

		/// <summary>
		/// Determines the size of an image
		/// </summary>
		private IImageSize GetImageSize(object dataObject)
		{
			var imageStack = dataObject as IImageStack<float, IProjectionImage<float>>;
			var image = dataObject as IImage<float>;
			if (imageStack != null)
				return imageStack.Size;
			if (image != null)
				return new ImageSize(image.Width, image.Height);

			// Reached only for objects that are neither a float stack nor a float image; a stack
			// is checked first, so it takes its size from Size.
			throw new InvalidArgumentException(string.Format(CultureInfo.InvariantCulture, "Cannot Process Object of type '{0}'", dataObject.GetType()));
		}

		private BlemishMap ReadBlemishMap()
		{
			var key = DeviceCalibrationFile.GetMetadataKey(CALIB_MAIN_TYPE.CM_GEN,
				CALIB_SUB_TYPE.CS_TILE_MAP);

			// A missing tile map file yields the null default, which makes ReadBlemishMap return
			// null and triggers fallback.
			var tileMapFile = GetMetaData(key, -1, (DeviceCalibrationFile)null);
			if (tileMapFile == null)
			{
				return null;
			}
			return BlemishMap.ReadBlemishMap(tileMapFile);
		}

		private byte[] ReadFactoryCalibData()
		{
			var nuproCalibKey = DeviceCalibrationFile.GetMetadataKey(CALIB_MAIN_TYPE.CM_GEN,
				CALIB_SUB_TYPE.LSQG_CALIB_FILES);

			var nuproCalibFile = GetMetaData(nuproCalibKey, -1, (DeviceCalibrationFile)null);

			// A missing calibration file gives null here instead of an exception.
			return nuproCalibFile?.CalibData;
		}

		/// <summary>
		/// process data object
		/// </summary>
		protected override void ProcessDataObjectAction(object dataObject)
		{
			// run only if not in fallback mode
			// by pass processing otherwise 
			if (!_fallBackMode)
			{
				var image = dataObject as IProjectionImage<float>;
				var imageStack = dataObject as IImageStack<float, IProjectionImage<float>>;

				// The single image is checked before the stack; any other type is rejected with an
				// exception.
				if (image != null)
					ProcessImage(image);
				else if (imageStack != null)
					ProcessImageStack(imageStack);
				else
					throw new InvalidArgumentException(string.Format(CultureInfo.InvariantCulture, "Cannot Process Object of type '{0}'", dataObject.GetType()));
			}
			else
			{
				ForwardDataObject(dataObject);
			}
		}

		private int ProcessImageStack(IImageStack<float, IProjectionImage<float>> imageStack)
		{
			using (var pixelAccessor = imageStack.Lock())
			{
				if (!_responseCorrWrapper.CorrectStack(pixelAccessor))
				{
					throw new InvalidOperationException("NY Response Correction failed");
				}
			}
			// The slice count is read before the stack is handed on downstream.
			var retValue = imageStack.SliceCount;
			ForwardDataObject(imageStack);
			return retValue;
		}

		private int ProcessImage(IProjectionImage<float> image)
		{
			using (var pixelAccessor = image.Lock())
			{
				if (!_responseCorrWrapper.CorrectStack(pixelAccessor))
				{
					throw new InvalidOperationException("NY Response Correction failed");
				}
				// Unlike the stack path, the image is forwarded while its pixel lock is still
				// held.
				ForwardDataObject(image);
				return 1;
			}
		}
	}
}
