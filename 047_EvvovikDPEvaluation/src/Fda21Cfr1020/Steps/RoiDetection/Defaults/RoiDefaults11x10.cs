/*
 * Supplies fixed region positions and sizes for the 11x10 volume size: two contrast regions of 3.2
 * by 3.2 and an 8 by 8 MTF10 region. It also provides a threshold region scaled from the slice's
 * physical size.
 */
using System.Diagnostics.CodeAnalysis;
using Evvovik.DataProcessing.Base.Interfaces;
using Evvovik.DPEvaluation.Shared;
using Evvovik.Phobos.Common;

namespace Evvovik.DPEvaluation.Fda21Cfr1020.Steps.RoiDetection.Defaults
{
	[ExcludeFromCodeCoverage]
	public sealed class RoiDefaults11x10 : IVolumeSizeDependantRois
	{
		public RoiDefaults11x10(IImageSize sliceSize, IPixelSize pixelSize)
		{
			ContrastScale = new ContrastRegionsOfInterest(
				new RoiBaseClass(-33, -28, 3.2, 3.2),
				new RoiBaseClass(11, -8, 3.2, 3.2));
			ModulationTransferFunction10 = new RoiBaseClass(2, -9, 8, 8);

			float sizeMmX = sliceSize.Width * pixelSize.Width;
			float sizeMmY = sliceSize.Height * pixelSize.Height;
			// The physical size is pixel count times pixel size. For example, 500 by 400 pixels at
			// 0.2 gives 100 by 80, so the region starts at x -40, y 0 and measures 80 wide by 8
			// high.
			ThresholdCalculation = new RoiBaseClass(-0.4 * sizeMmX, 0, sizeMmX * 0.8, sizeMmY * 0.1);
		}

		public ContrastRegionsOfInterest ContrastScale { get; }
		public RoiBaseClass ModulationTransferFunction10 { get; }
		public RoiBaseClass ThresholdCalculation { get; }
	}
}
