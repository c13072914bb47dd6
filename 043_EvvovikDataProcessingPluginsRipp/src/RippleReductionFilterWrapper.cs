/*
 * ProcessDataObject locks one image and passes its single offset. ProcessImageStack works slice by
 * slice, using offset[s] for slice s, so the array needs an entry for every slice. For each slice
 * it first averages every row over the window, then rescales each row about the offset by the
 * ratio of the mean of all row means to that row's own mean.
 */
using System;
using Evvovik.DataProcessing.Base.Interfaces;

namespace Evvovik.DataProcessing.Plugins.RippleReductionFilter
{
	/// <summary>
	/// Ripple row filter: every row is scaled so that its mean over the sampling window
	/// (columns SamplingPointLocation to SamplingPointLocation + WindowWidth - 1, value offset removed)
	/// equals the mean of all rows over that window.
	/// </summary>
	public class RippleReductionFilterWrapper : IDisposable
	{
		private readonly int _samplingPointLocation;
		private readonly int _windowWidth;

		public RippleReductionFilterWrapper(int samplingPointLocation, int windowWidth)
		{
			_samplingPointLocation = samplingPointLocation;
			_windowWidth = windowWidth;
		}

		public void ProcessDataObject(IImage<float> image)
		{
			using (var access = image.Lock())
			{
				ProcessImageStack(access, new[] { image.Offset });
			}
		}

		public unsafe void ProcessImageStack(IPixelAccessor<float> access, float[] offset)
		{
			int width = access.Width, height = access.Height;
			// The window is clipped to the image: location -2 and width 5 on a width of 100 give
			// columns 0 to 2, and an empty result throws.
			var first = Math.Max(_samplingPointLocation, 0);
			var end = Math.Min(_samplingPointLocation + _windowWidth, width);
			if (first >= end || height == 0)
				throw new ArgumentException(string.Format(
					"Sampling window {0}+{1} lies outside the image width {2}", _samplingPointLocation, _windowWidth, width));

			var rowMeans = new double[height];
			for (int s = 0; s < access.SliceCount; s++)
			{
				var pixels = (float*) access.GetSlicePointer(s);
				double total = 0;
				for (int y = 0; y < height; y++)
				{
					double sum = 0;
					for (int x = first; x < end; x++)
						sum += pixels[y * width + x] - offset[s];
					rowMeans[y] = sum / (end - first);
					total += rowMeans[y];
				}

				var target = total / height;
				for (int y = 0; y < height; y++)
				{
					// A row whose mean is zero or negative is left unchanged, which avoids
					// dividing by zero or flipping its sign; it still counts toward the target.
					if (rowMeans[y] <= 0)
						continue;
					// Example: with a row mean of 50, a target of 100 and an offset of 10, the
					// factor is 2, so a pixel of 60 becomes (60 - 10) * 2 + 10 = 110.
					var factor = target / rowMeans[y];
					for (int x = 0; x < width; x++)
					{
						var p = pixels + y * width + x;
						*p = (float) ((*p - offset[s]) * factor + offset[s]);
					}
				}
			}
		}

		public void Dispose()
		{
		}
	}
}
