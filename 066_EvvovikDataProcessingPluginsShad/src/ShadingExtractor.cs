/*
 * Builds a shading matrix from X-ray frames, which arrive as single images or as slices of image
 * stacks. The incoming stream is filtered so that a received BlemishMap replaces the stored map
 * and is kept out of processing. Projection images that are not X-ray frames are also held back,
 * and unrecognised objects are forwarded unchanged. InitAction creates the wrapper and reads frame
 * size and pixel size from the first object. Each later frame is then counted against the drop and
 * use budgets, and only frames in the use window reach the wrapper. On finish the accumulated
 * matrix is read into an image, tagged with acquisition metadata and forwarded, and then the
 * wrapper is disposed.
 */
using System;
using System.Threading;
using System.Xml.Linq;

using Evvovik.Acquisition.Common.Defines;
using Evvovik.DataProcessing.Base.ComponentTypes;
using Evvovik.DataProcessing.Base.DataTypes;
using Evvovik.DataProcessing.Base.Definitions;
using Evvovik.DataProcessing.Base.Interfaces;
using Evvovik.DataProcessing.Tools.CommonUtils;
using Evvovik.DataProcessing.Tools.DPMetaDataStorage;
using Evvovik.DataProcessing.Tools.RCUCommon;

namespace Evvovik.DataProcessing.Plugins.ShadingExtractor
{
	[DPComponent(ComponentType = typeof(Evvovik.DataProcessing.Plugins.ShadingExtractor.ShadingExtractor), ReqVersion = 1, OverwritesInput = false, AcceptImageStack = true)]
	public class ShadingExtractor : BasicDPComponentTQ, IExtractor, IDPComponent
	{
		private const int SHADING_VERSION = 2;

		private BlemishMap _blemishMap;

		/// <summary>
		/// Frames still to skip before accumulation starts; for example, with DropFrames 2 and
		/// UseFrames 3, frames 1–2 are skipped, frames 3–5 are used and frame 6 onward is ignored.
		/// </summary>
		private int _dropcount;

		private int _height;

		private int _width;

		private ShadingExtractorParameter _parameter;

		private float _pixelSizeX;

		private float _pixelSizeY;

		/// <summary>
		/// Frames still to feed to the wrapper once the drop count reaches zero; after both counts
		/// reach zero, further frames have no effect.
		/// </summary>
		private int _usecount;

		private ShadingExtractorWrapper _wrapper;

		public override void Initialize(string name, XElement xmlConfig, Tools.DPMetaDataStorage.DPMetaDataStorage globalMetaData)
		{
			base.Initialize(name, xmlConfig, globalMetaData, 1, 1000);
			_parameter = DeserializeParams<ShadingExtractorParameter>(xmlConfig, true);
			// Clears any stored map, so only a map received after initialization affects the
			// blemish offsets.
			_blemishMap = null;
			_dropcount = _parameter.DropFrames;
			_usecount = _parameter.UseFrames;
			OnInitialized();
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				DisposeMembers();
			}
			base.Dispose(disposing);
		}

		protected override FilterDataObjectResultType FilterDataObject(object dataObject)
		{
			if (dataObject is BlemishMap value)
			{
				// The map is swapped atomically, and the latest one received before finishing is
				// the one used.
				Interlocked.Exchange(ref _blemishMap, value);
				return FilterDataObjectResultType.OMIT_OBJECT;
			}
			if (dataObject is IProjectionImage<float> || dataObject is IProjectionImage<ushort>)
			{
				if ((dataObject as IProjectionInfo).FrameTypeSi != FRAME_TYPE.FT_XRAY)
				{
					return FilterDataObjectResultType.OMIT_OBJECT;
				}
				return FilterDataObjectResultType.PROCESSOBJECT;
			}
			if (MiscStaticTools.IsImageStack(dataObject))
			{
				return FilterDataObjectResultType.PROCESSOBJECT;
			}
			return FilterDataObjectResultType.FORWARD;
		}

		protected override void FinishAction()
		{
			base.Logger.Debug("FinishAction started");
			ExtractFinalData();
			DisposeMembers();
		}

		protected override bool InitAction(object dataObject)
		{
			try
			{
				if (_wrapper == null)
				{
					_wrapper = new ShadingExtractorWrapper();
				}
				// Size and pixel size come from the object itself or from the first slice of a
				// stack; the final matrix image is allocated with these values.
				dynamic val = (dataObject is IImageInfo) ? dataObject : MiscStaticTools.ExtractFirstSliceFromStack((dynamic)dataObject);
				_width = val.Width;
				_height = val.Height;
				_pixelSizeX = val.PixelSize.Width;
				_pixelSizeY = val.PixelSize.Height;
				return true;
			}
			catch (Exception ex)
			{
				// Returning false reports that initialization failed.
				OnError(ex, LogLevel.FATAL, GetTranslator().GENERAL_INITIALIZATION);
				return false;
			}
		}

		protected override void ProcessDataObjectAction(object dataObject)
		{
			if (MiscStaticTools.IsImageStack(dataObject))
			{
				ProcessImageStack((dynamic)dataObject);
			}
			else
			{
				IImage<float> image = null;
				if (dataObject is IImage<float>)
				{
					image = dataObject as IImage<float>;
				}
				else if (dataObject is IImage<ushort>)
				{
					// The wrapper receives only float images, so 16-bit frames are converted
					// first.
					image = ImageGenericConverter.ConvertImage<ushort, float>(dataObject as IImage<ushort>);
				}
				ProcessImage(image);
			}
			(dataObject as IDPDataObject).Release("ProcessDataObjectAction");
		}

		private void ProcessImageStack<T, TSliceType>(IImageStack<T, TSliceType> imageStack)
		{
			TSliceType firstSlice = MiscStaticTools.ExtractFirstSliceFromStack<T, TSliceType>(imageStack);
			if (firstSlice is IImage<float>)
			{
				foreach (dynamic slice in imageStack.GetSlices())
				{
					ProcessImage(slice);
				}
			}
			else
			{
				// A stack whose slices are neither float nor 16-bit contributes no frames.
				if (!(firstSlice is IImage<ushort>))
				{
					return;
				}
				foreach (dynamic slice in imageStack.GetSlices())
				{
					IImage<float> image = ImageGenericConverter.ConvertImage<ushort, float>(slice as IImage<ushort>);
					ProcessImage(image);
				}
			}
		}

		private void ProcessImage(IImage<float> image)
		{
			// Skipping is checked first, so no frame is used until the drop count is exhausted.
			if (_dropcount > 0)
			{
				Interlocked.Decrement(ref _dropcount);
			}
			else if (_usecount > 0)
			{
				Interlocked.Decrement(ref _usecount);
				_wrapper.ProcessDataObject(image);
			}
		}

		private void DisposeMembers()
		{
			MiscStaticTools.SafeDispose(ref _wrapper);
		}

		private void ExtractFinalData()
		{
			if (_blemishMap != null)
			{
				int paddingX = GetMetaData("FramePaddingX", -1, 0);
				int paddingY = GetMetaData("FramePaddingY", -1, 0);
				// The map is turned into offsets within a frame of the initial size, adjusted by
				// the padding values from metadata; the offsets are passed on only if the result
				// is not empty.
				BlemishMap.BuildBlemishOffsets(out int[] blemishOffsets, _blemishMap, _width, _height, paddingY, paddingX);
				if (blemishOffsets.Length != 0)
				{
					_wrapper.SetBlemishOffsets(blemishOffsets);
				}
			}
			IImage<float> image = new BasicImage<float>(_width, _height);
			_wrapper.GetShadingMatrix(image);
			image.PixelSize = new PixelSize(_pixelSizeX, _pixelSizeY);
			// Both values are fetched by blocking on the asynchronous calls through Result.
			RecordingBeginV2 recordingBegin = this.GetRecordingBeginV2Async(GetCancellationToken(), 500).Result;
			float framesPerSecond = GetMetaDataAsync<float>("FramesPerSecond", GetCancellationToken(), 500).Result;
			SetMetaData("ShadingMatrix", image.Data, persistent: false);
			SetMetaData("ShadingWidth", image.Width, persistent: false);
			SetMetaData("ShadingHeight", image.Height, persistent: false);
			// Each SetMetaData call returns an index, and that index is stored on the image so the
			// entry can be found from the forwarded object.
			int index = SetMetaData("ShadingVersion", 2, persistent: false);
			image.SetMetaDataIndex("ShadingVersion", index);
			image.SetMetaDataIndex("ShadingAcqKV", SetMetaData("ShadingAcqKV", (int)recordingBegin.Image.KV, persistent: false));
			image.SetMetaDataIndex("ShadingAcqMA", SetMetaData("ShadingAcqMA", (int)recordingBegin.Image.MA, persistent: false));
			image.SetMetaDataIndex("ShadingAcqPW", SetMetaData("ShadingAcqPW", (int)recordingBegin.Image.Pulsewidth, persistent: false));
			image.SetMetaDataIndex("ShadingAcqCu", SetMetaData("ShadingAcqCu", recordingBegin.Diaphragm.FilterType, persistent: false));
			// Frames per second are scaled by 100 and truncated, so 29.97 is stored as 2997.
			image.SetMetaDataIndex("ShadingFPS", SetMetaData("ShadingFPS", (int)(framesPerSecond * 100f), persistent: false));
			ForwardDataObject(image);
		}
	}
}
