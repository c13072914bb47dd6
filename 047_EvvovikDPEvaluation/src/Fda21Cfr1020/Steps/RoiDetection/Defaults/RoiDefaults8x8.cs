/*
 * Supplies fixed region positions and sizes for the 8x8 volume size: two contrast regions of 3.2
 * by 3.2 and an 8 by 8 MTF10 region. It also provides a threshold region derived from the slice's
 * physical size.
 */
using System.Diagnostics.CodeAnalysis;
using Evvovik.DataProcessing.Base.Interfaces;
using Evvovik.DPEvaluation.Shared;
using Evvovik.Phobos.Common;

namespace Evvovik.DPEvaluation.Fda21Cfr1020.Steps.RoiDetection.Defaults
{
	[ExcludeFromCodeCoverage]
	public sealed class RoiDefaults8x8 : IVolumeSizeDependantRois
	{
		public RoiDefaults8x8(IImageSize sliceSize, IPixelSize pixelSize)
		{
			ContrastScale = new ContrastRegionsOfInterest(
				new RoiBaseClass(-32, -14, 3.2, 3.2),
				new RoiBaseClass(11, 3.5, 3.2, 3.2));
			ModulationTransferFunction10 = new RoiBaseClass(2.6,3,8,8);

			float sizeMmX = sliceSize.Width*pixelSize.Width;
			float sizeMmY = sliceSize.Height * pixelSize.Height;
			// For example, 400 by 400 pixels at 0.25 gives 100 by 100, so the region is at x -40,
			// y 0, with width 80 and height 10.
			ThresholdCalculation = new RoiBaseClass(-0.4 * sizeMmX, 0, sizeMmX * 0.8, sizeMmY * 0.1);
		}

		public ContrastRegionsOfInterest ContrastScale { get; }
		public RoiBaseClass ModulationTransferFunction10 { get; }
		/// <summary>
		/// This is the only threshold property with a setter among the defaults classes, so a
		/// holder of this instance can replace the region after construction.
		/// </summary>
		public RoiBaseClass ThresholdCalculation { get; set; }
	}
}
