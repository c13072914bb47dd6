/*
 * Smooths float volumes in place with a Gaussian kernel, then, if the high-pass option is set,
 * replaces each slice with its original values minus the smoothed ones. Initialize must run first,
 * because it loads the parameters that processing reads. Objects that are not float volumes are
 * forwarded unchanged.
 */
using System;
using System.Xml.Linq;
using Evvovik.DataProcessing.Base.ComponentTypes;
using Evvovik.DataProcessing.Base.Interfaces;
using Evvovik.DataProcessing.Tools.DPMetaDataStorage;
using Evvovik.DataProcessing.Tools.Logging;
using Evvovik.DataProcessing.Plugins.GaussianHighLowPassPostFilter.Wrapper;
using System.Linq;

namespace Evvovik.DataProcessing.Plugins.GaussianHighLowPassPostFilter
{
	[DPComponent(ComponentType = typeof(GaussianHighLowPassPostFilter), ReqVersion = 1)]
	public class GaussianHighLowPassPostFilter : BasicDPComponentTQ, IPostFilter
	{
		GaussianHighLowPassPostFilterParameter _parameter;

		public override void Initialize(string name, XElement xmlConfig, DPMetaDataStorage globalMetaData)
		{
			base.Initialize(name, xmlConfig, globalMetaData);

			_parameter = DeserializeParams<GaussianHighLowPassPostFilterParameter>(xmlConfig, true);

			OnInitialized();
		}

		protected override FilterDataObjectResultType FilterDataObject(object dataObject)
		{
			// Only float volumes are filtered; everything else passes through.
			if (dataObject is IVolume<float>)
				return FilterDataObjectResultType.PROCESSOBJECT;
			else
				return FilterDataObjectResultType.FORWARD;
		}

		/// <summary>
		///     Process the volume.
		/// </summary>
		protected override void ProcessDataObjectAction(object dataObject)
		{
			IVolume<float> volume = dataObject as IVolume<float>;

			IVolume<float> volumeCopy = null;
			if (_parameter.HighPass)
			{
				Logger.Debug("Copying image for later use");
				// The copy must be made before smoothing, which overwrites the volume in place.
				volumeCopy = Activator.CreateInstance(dataObject.GetType(), dataObject) as IVolume<float>;
			}

			// The cast truncates before doubling, so the size is odd for non-negative sigma: sigma
			// 2.5 gives 3.75, truncated to 3, then 3*2+1 = 7.
			int kernelsize = (int) (3f*_parameter.Sigma/2f)*2 + 1;
			Logger.Info($"Sigma => Kernelsize {_parameter.Sigma} => {kernelsize}");

			using (IPixelAccessor<float> volumeAccessor = volume.Lock())
				GaussianHighLowPassPostFilterWrapper.ProcessVolume(volumeAccessor, _parameter.Sigma, kernelsize);

			if(_parameter.HighPass)
			{
				Logger.Debug("Calculating high pass image");
				for (int i = 0; i < volume.SliceCount; i++)
				{
					IVolumeSlice<float> sliceCopy = volumeCopy.GetSlice(i);
					IVolumeSlice<float> slice = volume.GetSlice(i);

					float[] oImg = slice.Data;
					float[] oImgCopy = sliceCopy.Data;
					// High pass = unsmoothed copy minus smoothed slice. Zip stops at the shorter
					// array, so the slice shrinks if the copy's slice holds fewer values.
					slice.Data = oImg.Zip(oImgCopy, (x, y) => y - x).ToArray();
					
				}

			}

			// The copy is null when high pass is off, and once the subtraction is done it is no
			// longer needed.
			if (volumeCopy != null) volumeCopy.Release("ProcessDataObjectAction");

			ForwardDataObject(volume);
		}
	}
}
