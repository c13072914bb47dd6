/*
 * Pairs incoming projection images by index, so that an image whose index is below IndexOffset is
 * matched with the image at index plus IndexOffset, and the reverse. The first image of a pair
 * waits in a claiming dictionary until its partner arrives. ProcessImage then blends the two
 * through the wrapper, and the result is forwarded. For image stacks, results gather in a list and
 * are repacked into new stacks through a constructor and a generic method found by reflection in
 * InitImageStack. FinishAction flushes the leftovers and logs any images that never found a
 * partner.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.Versioning;
using System.Threading;
using System.Xml.Linq;
using System.Xml.Serialization;

using Evvovik.DataProcessing.Base.ComponentTypes;
using Evvovik.DataProcessing.Base.Definitions;
using Evvovik.DataProcessing.Base.Interfaces;
using Evvovik.DataProcessing.Tools.CommonUtils;
using Evvovik.DataProcessing.Tools.DPMetaDataStorage;
using Evvovik.DataProcessing.Tools.Logging;

namespace Evvovik.DataProcessing.Plugins.ImageBlender
{
	[DPComponent(ComponentType = typeof(ImageBlender), ReqVersion = 1, OverwritesInput = false, AcceptImageStack = true)]
	public class ImageBlender : BasicDPComponentTQ, ICorrector
	{
		#region fields

		private ImageBlenderParameter _parameter;
		/// <summary>
		/// Holds images still waiting for their partner, keyed by their own index.
		/// </summary>
		private ClaimingDictionary<int, IProjectionInfo> _projImgs;
		private ImageBlenderWrapper _wrapper;

		/// <summary>
		/// Blended results from stacks that have not yet been packed into an outgoing stack.
		/// </summary>
		private List<IProjectionInfo> _storage;
		private ConstructorInfo _imageStackCtor;
		/// <summary>
		/// Stays null until a stack has been initialized, so the null-conditional invoke in
		/// FinishAction does nothing when only single images arrived.
		/// </summary>
		private MethodInfo _repackMethod;

		#endregion

		#region initialization

		public override void Initialize(string name, XElement xmlConfig, DPMetaDataStorage globalMetaData)
		{
			base.Initialize(name, xmlConfig, globalMetaData);
			try
			{
				// Only an InvalidOperationException falls back to default parameters; any other
				// exception propagates out of Initialize.
				_parameter = XmlHelper<ImageBlenderParameter>.DeserializeFromXml(xmlConfig);
			}
			catch (InvalidOperationException ex)
			{
				base.Logger.Warn("Error during parameter deserialization ImageBlender: \"{0}\" Using default.", new object[] { ex });
				_parameter = new ImageBlenderParameter();
			}

			_projImgs = new ClaimingDictionary<int, IProjectionInfo>();
			_wrapper = new ImageBlenderWrapper();

			this.OnInitialized();
		}
		protected override BasicDPComponent.FilterDataObjectResultType FilterDataObject(object dataObject)
		{
			// Objects that fail the check pass through unchanged.
			return MiscStaticTools.IsImageOrStack<float, IProjectionImage<float>>(dataObject) ? FilterDataObjectResultType.PROCESSOBJECT : FilterDataObjectResultType.FORWARD;
		}
		protected override bool InitAction(dynamic dataObject)
		{
			// Single images need no setup, while stacks must prepare storage and reflection data
			// before processing.
			return !MiscStaticTools.IsImageStack(dataObject) || InitImageStack(dataObject);
		}
		protected override void ProcessDataObjectAction(dynamic dataObject)
		{
			if (MiscStaticTools.IsImageStack(dataObject))
			{
				HandleImageStack(dataObject);
				return;
			}
			var image = dataObject as IProjectionInfo;

			var index = image.Index;
			// Example with the default offset of 10000: index 3 looks for 10003, and index 10003
			// looks for 3.
			var otherIndex = index < _parameter.IndexOffset ? index + _parameter.IndexOffset : index - _parameter.IndexOffset;
			// we save all read images and wait till the wanted is read. So we can check the roi
			if (!_projImgs.ContainsKey(otherIndex))
			{
				// Nothing is forwarded yet; the image waits until the other index arrives.
				_projImgs.Add(index, image);
				image.Release("ProcessDataObjectAction");
				return;
			}

			// ProcessImage reads the partner from _projImgs, so the partner is removed only after
			// the call.
			var resultImage = ProcessImage((dynamic)image, otherIndex);
			image.Release("ProcessDataObjectAction");
			_projImgs.Remove(otherIndex);
			ForwardDataObject(resultImage);
		}
		protected override void FinishAction()
		{
			try
			{
				// finish=true with a preferred count of 0 packs every remaining result into one
				// final stack.
				_repackMethod?.Invoke(this, new object[] { true, 0 });
				Logger.Info("Checking for unused projections ...");
				// Any key left here never met its partner index.
				foreach (var key in _projImgs.Keys)
					Logger.Error("found unused img with index {0}", key);
				_projImgs.Clear();
			}
			catch (AggregateException e)
			{
				e = MiscStaticTools.GetExceptionsWithoutCancellation(e);
				if (e != null)
				{
					Logger.Error("FinishProcessing: _taskQ.WaitForFinish failed");
					OnError(e, LogLevel.ERROR, GetTranslator().GENERAL_INTERNALERROR);
				}
			}

			MiscStaticTools.SafeDispose(ref _wrapper);
		}

		#endregion

		#region imageStack stuff

		private bool InitImageStack<T, TSliceType>(IImageStack<T, TSliceType> imageStack)
		{
			// reset so needed slices are available and all repacked images are forwarded
			_storage = new List<IProjectionInfo>(imageStack.SliceCount);
			// RepackStack later calls this constructor with width, height and slice count.
			_imageStackCtor = imageStack.GetType().GetConstructor(new Type[] { typeof(int), typeof(int), typeof(int) });
			// A closed generic MethodInfo lets FinishAction call RepackStack without knowing T or
			// TSliceType.
			_repackMethod = GetType().GetMethod("RepackStack", BindingFlags.NonPublic | BindingFlags.Instance)?.MakeGenericMethod(typeof(T), typeof(TSliceType));
			return true;
		}
		private int HandleImageStack<T, TSliceType>(IImageStack<T, TSliceType> imageStack)
		{
			int result = -1;
			foreach (var slice in imageStack.GetSlices())
			{
				var image = slice as IProjectionInfo;

				var index = image.Index;
				var otherIndex = index < _parameter.IndexOffset ? index + _parameter.IndexOffset : index - _parameter.IndexOffset;
				// we save all read images and wait till the wanted is read. So we can check the roi
				if (!_projImgs.ContainsKey(otherIndex))
				{
					// Unmatched slices wait in the same dictionary as single images, so partners
					// can arrive in later stacks or as single images.
					_projImgs.Add(index, image);
					continue;
				}

				var resultImage = ProcessImage((dynamic)image, otherIndex);
				_projImgs.Remove(otherIndex);
				_storage.Add(resultImage);
				// Ends as the lower index of the last pair blended in this stack, or -1 if no pair
				// completed.
				result = Math.Min(image.Index, otherIndex);
			}
			// Passing finish=false keeps at most one stack's worth of results back. With 4 slices
			// and 9 stored, two stacks of 4 are forwarded and 1 result stays.
			RepackStack<T, TSliceType>(false, imageStack.SliceCount);
			imageStack.Release("HandleImageStack");
			return result;
		}
		private void RepackStack<T, TSliceType>(bool finish, int preferredSliceCount)
		{
			if (_storage == null || _storage.Count == 0)
				return;

			// A non-positive count means the whole store forms one stack.
			if (preferredSliceCount <= 0)
				preferredSliceCount = _storage.Count;

			// While not finishing, the loop stops once the store holds no more than
			// preferredSliceCount results, so a full-size batch is kept until more arrive.
			int remSliceCount = finish ? 0 : preferredSliceCount;
			while (_storage.Count > remSliceCount)
			{
				int width = (_storage[0] as IImageInfo).Width;
				int height = (_storage[0] as IImageInfo).Height;
				int sliceCount = finish ? _storage.Count : preferredSliceCount;
				// Width and height come from the first stored result, so every slice is assumed to
				// share that size.
				var imageStack = (IImageStack<T, TSliceType>)_imageStackCtor.Invoke(new object[] { width, height, sliceCount });
				for (int i = 0; i < sliceCount; i++)
				{
					imageStack.SetSlice(i, (TSliceType)(object)_storage[i]);
					// Each slice is released once it has been placed in the new stack.
					_storage[i].Release("RepackStack");
				}

				ForwardDataObject(imageStack);
				// Removing only after forwarding keeps indices 0..sliceCount-1 valid during the
				// copy loop.
				_storage.RemoveRange(0, sliceCount);
			}
			if (finish)
				_storage.Clear();
		}

		#endregion

		#region image handling

		/// <summary>
		/// Do the actual blending calculation
		/// </summary>
		/// <typeparam name="T">float or ushort</typeparam>
		/// <param name="imageIn">The current image</param>
		/// <param name="wantedOtherIndex">The index of the wated other image</param>
		/// <returns>The blenbde image</returns>
		private IProjectionImage<T> ProcessImage<T>(IProjectionImage<T> imageIn, int wantedOtherIndex)
		{
			var otherImageIn = _projImgs[wantedOtherIndex] as IProjectionImage<T>;
			// On a size mismatch the partner is dropped from the dictionary and the current image
			// is returned unblended.
			if (imageIn.Roi.Height != otherImageIn.Roi.Height || imageIn.Roi.Width != otherImageIn.Roi.Width)
			{
				// we cant calculate as roi sizes dont match
				Logger.Error(string.Format("roi sizes do not match: {0}x{1} vs. {2}x{3}", imageIn.Roi.Width, imageIn.Roi.Height, otherImageIn.Roi.Width, otherImageIn.Roi.Height));
				Logger.Error(string.Format("Forwarding original image {0}", imageIn.Index));
				_projImgs.Remove(wantedOtherIndex);
				return imageIn;
			}

			// image1 is the image with the index below the offset and image2 its partner. When
			// MetaDataByOffsetImage is set, the two references are swapped, so the offset image
			// becomes the destination.
			IProjectionImage<T> image1 = imageIn.Index < _parameter.IndexOffset ? imageIn : otherImageIn;
			IProjectionImage<T> image2 = imageIn.Index < _parameter.IndexOffset ? otherImageIn : imageIn;

			// if requested (sry code below looks like shi**, but order of metadata calculation should be same for both modes)
			if (_parameter.MetaDataByOffsetImage)
				image2 = Interlocked.Exchange(ref image1, image2);

			// The blend result is written into the writable instance obtained from image1, and
			// that instance is returned.
			image1 = (IProjectionImage<T>)image1.GetWriteableInstance();
			using (var destPixels = image1.Lock())
			using (var srcPixels = image2.Lock())
				switch (_parameter.Operation)
				{
					case ImageBlenderOperation.Subtract:
						// Element types other than float or ushort skip the blend, so image1 comes
						// back with its pixels unchanged.
						if (typeof(T) == typeof(float))
							_wrapper.Subtract((IPixelAccessor<float>)destPixels, image1.Roi, (IPixelAccessor<float>)srcPixels, image2.Roi, (IPixelAccessor<float>)destPixels, image1.Roi);
						else if (typeof(T) == typeof(ushort))
							_wrapper.Subtract((IPixelAccessor<ushort>)destPixels, image1.Roi, (IPixelAccessor<ushort>)srcPixels, image2.Roi, (IPixelAccessor<ushort>)destPixels, image1.Roi);
						break;
					// Any other operation value leaves the writable copy unblended.
					default:
						break;
				}

			return image1;
		}

		#endregion
	}

	#region parameter definitions

	public enum ImageBlenderOperation
	{
		Subtract
	}

	[Serializable, XmlRoot(ElementName = "Params")]
	public class ImageBlenderParameter
	{
		#region instance management

		public ImageBlenderParameter()
		{
			// These defaults are also used when XML deserialization fails in
			// ImageBlender.Initialize.
			IndexOffset = 10000;
			MeasuredFBPScale = 1.0f;
			Operation = ImageBlenderOperation.Subtract;
			MetaDataByOffsetImage = false;
		}
		public ImageBlenderParameter(bool metaDataByOffsetImage)
			: this()
		{
			MetaDataByOffsetImage = metaDataByOffsetImage;
		}

		#endregion

		#region instance properties

		/// <summary>
		/// Calculate the offset of the index to the matching BGEmpty
		/// (index < IndexOffset) --> index + IndexOffset
		/// (index >= IndexOffset) --> index - IndexOffset
		/// i.e.:
		/// 0 --> 10000, 1 --> 10001, 2 --> 10002, ...
		/// 10000 --> 0, 10001 --> 1, ...
		/// default: 10000</summary>
		public int IndexOffset { get; set; }
		/// <summary>
		/// The FBPScale measured at the image plane.
		/// default: 1.0f</summary>
		public float MeasuredFBPScale { get; set; }
		/// <summary>
		/// Selects the blend in ProcessImage; Subtract is the only value handled there.
		/// </summary>
		public ImageBlenderOperation Operation { get; set; }
		/// <summary>
		/// When true, ProcessImage writes the result onto the higher-index image instead of the
		/// lower-index one.
		/// </summary>
		public bool MetaDataByOffsetImage { get; set; }

		#endregion
	}

	#endregion
}
