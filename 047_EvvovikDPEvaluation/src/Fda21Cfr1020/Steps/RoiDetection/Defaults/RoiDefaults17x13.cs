/*
 * Supplies fixed region positions and sizes for the 17x13 volume size: two contrast regions of 3.2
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
	public sealed class RoiDefaults17x13 : IVolumeSizeDependantRois
	{
		public RoiDefaults17x13(IImageSize sliceSize, IPixelSize pixelSize)
		{
			ContrastScale = new ContrastRegionsOfInterest(
				new RoiBaseClass(-28, -42, 3.2, 3.2),
				new RoiBaseClass(16.6, -25, 3.2, 3.2));
			ModulationTransferFunction10 = new RoiBaseClass(6.5,-25,8,8);

			float sizeMmX = sliceSize.Width * pixelSize.Width;
			float sizeMmY = sliceSize.Height * pixelSize.Height;
			// Unlike the 8x8 and 11x10 defaults, y is shifted by -0.2 of the height. For example,
			// a 100 by 80 physical slice gives x -40, y -16, width 80 and height 8.
			ThresholdCalculation = new RoiBaseClass(-0.4 * sizeMmX, -0.2 * sizeMmY, sizeMmX * 0.8, sizeMmY * 0.1);
		}

		public ContrastRegionsOfInterest ContrastScale { get; }
		public RoiBaseClass ModulationTransferFunction10 { get; }
		public RoiBaseClass ThresholdCalculation { get; }
	}
}
