using System;
using System.Xml.Linq;
using Evvovik.DataProcessing.Base.ComponentTypes;
using Evvovik.DataProcessing.Base.DataTypes;
using Evvovik.DataProcessing.Base.Interfaces;
using Evvovik.DataProcessing.Tools.CommonUtils;
using Evvovik.DataProcessing.Tools.DPMetaDataStorage;

namespace Evvovik.DataProcessing.Plugins.RippleReductionFilter
{
	/// <summary>
	/// A filter for the ripple reduction algorithm
	/// </summary>
	[DPComponent(ComponentType = typeof(RippleReductionFilter), ReqVersion = 1, OverwritesInput = true, AcceptImageStack = true)]
	public class RippleReductionFilter : BasicDPComponentTQ, ICorrector
	{
		#region Fields

		private RippleReductionFilterParameter _parameter;
		private RippleReductionFilterWrapper _wrapper;

		#endregion

		#region BasicDPComponentTQ Overrides

		/// <summary>
		/// Initialize metadata and store parameter metadata
		/// </summary>
		/// <param name="name">name of the component</param>
		/// <param name="xmlConfig">configuration of the component in an <see cref="XElement"/></param>
		/// <param name="globalMetaData"><see cref="DPMetaDataStorage"/></param>
		public override void Initialize(string name, XElement xmlConfig, DPMetaDataStorage globalMetaData)
		{
			base.Initialize(name, xmlConfig, globalMetaData);

			_parameter = DeserializeParams<RippleReductionFilterParameter>(xmlConfig, true);
			_wrapper = new RippleReductionFilterWrapper(_parameter.SamplingPointLocation, _parameter.WindowWidth);

			OnInitialized();
		}


		/// <summary>
		/// Decides whether a data object is processed by this component or passed on
		/// </summary>
		/// <param name="dataObject">Data object</param>
		protected override BasicDPComponent.FilterDataObjectResultType FilterDataObject(object dataObject)
		{
			// ushort data is accepted only so it can be converted to float first. Everything else
			// is forwarded untouched.
			if (dataObject is IImage<float> || dataObject is IImage<ushort> || MiscStaticTools.IsImageStack<float>(dataObject) || MiscStaticTools.IsImageStack<ushort>(dataObject))
			{
				return BasicDPComponent.FilterDataObjectResultType.PROCESSOBJECT;
			}
			return BasicDPComponent.FilterDataObjectResultType.FORWARD;
		}

		/// <summary>
		/// Processes an accepted data object and forwards the result
		/// </summary>
		/// <param name="dataObject">Data object</param>
		protected override void ProcessDataObjectAction(object dataObject)
		{
			if (dataObject is IImageInfo image)
			{
				var corrected = ProcessImage(image);
				ForwardDataObject(corrected);
				return;
			}

			// A data object that is not an IImageInfo can only be a float or ushort image stack
			// here. The dynamic cast lets the runtime infer T and TSliceType for the generic call.
			ProcessImageStack((dynamic) dataObject);
		}

		private void ProcessImageStack<T, TSliceType>(IImageStack<T, TSliceType> imageStack)
		{
			var firstImage = MiscStaticTools.ExtractFirstSliceFromStack(imageStack);
			if (firstImage is IImage<float>)
			{
				using (var access = (IPixelAccessor<float>)imageStack.Lock())
				{
					// The wrapper receives each slice's Offset separately from the locked
					// pixel data, one entry per slice in slice order.
					float[] offset = new float[imageStack.SliceCount];
					for (int i = 0; i < imageStack.SliceCount; i++)
					{
						var image = imageStack.GetSlice(i) as IImage<float>;
						offset[i] = image.Offset;
					}
					_wrapper.ProcessImageStack(access, offset);
				}

				ForwardDataObject(imageStack);
			}
			else if (firstImage is IImage<ushort>)
			{
				// The stack's kind is read from the first slice only, and its concrete generic
				// image type is reused for the float version.
				var imageType = firstImage.GetType().GetGenericTypeDefinition();
				// The interface name is formed from the type name, so "Image`1" gives "IImage`1".
				// A slice type without a matching interface makes this lookup fail.
				var imageInterface = imageType.GetInterface("I" + imageType.Name).GetGenericTypeDefinition();

				Type imageTypeFloat = imageType.MakeGenericType(typeof(float));
				Type interfaceTypeFloat = imageInterface.MakeGenericType(typeof(float));

				// This builds the same generic stack type with float slices and calls its static
				// CreateFromOtherType, closed over the source T and TSliceType, to copy the ushort
				// stack into a new float stack.
				var floatStack = imageStack.GetType().GetGenericTypeDefinition().MakeGenericType(typeof(float), imageTypeFloat, interfaceTypeFloat).GetMethod("CreateFromOtherType", System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Static).GetGenericMethodDefinition().MakeGenericMethod(typeof(T), typeof(TSliceType)).Invoke(null, new object[] { imageStack });
				// The converted stack takes the float branch, which corrects and forwards it. The
				// ushort original is then released because only the copy travels on.
				ProcessImageStack((dynamic)floatStack);
				((IDPDataObject)imageStack).Release(nameof(ProcessImageStack));
			}
		}

		private IImageInfo ProcessImage(IImageInfo image)
		{
			IImageInfo correctedImage;
			if (image is IImage<float>)
			{
				// A float image is corrected in place and the same object is forwarded, as
				// OverwritesInput declares.
				correctedImage = image;
			}
			else if (image is IImage<ushort>)
			{
				// The conversion yields a new float image, so the ushort source is released and
				// not forwarded.
				correctedImage = ImageGenericConverter.ConvertImage<ushort, float>(image as IImage<ushort>);
				((IDPDataObject)image).Release(nameof(ProcessImage));
			}
			else
			{
				Logger.Warn("Unknown image format, passing uncorrected image on");
				return image;
			}

			_wrapper.ProcessDataObject(correctedImage as IImage<float>);
			return correctedImage;
		}

		#endregion

		#region Disposable

		/// <summary>
		/// Disposable pattern
		/// </summary>
		/// <param name="disposing"></param>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				DisposeMembers();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Dispose members
		/// </summary>
		private void DisposeMembers()
		{
			MiscStaticTools.SafeDispose(ref _wrapper);
		}

		#endregion

		protected override void FinishAction()
		{
			MiscStaticTools.SafeDispose(ref _wrapper);
		}
	}
}
