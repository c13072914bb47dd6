/*
 * Picks the region defaults class that matches the volume size and passes on the slice size in
 * pixels and the pixel size. Unused, and any value not listed, throws NotSupportedException, which
 * RoiDetectionStep catches and returns as an invalid detection result.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using Evvovik.DataProcessing.Base.Interfaces;
using Evvovik.DPEvaluation.Common.Interop;
using Evvovik.Phobos.Common.DefinitionTypes;

namespace Evvovik.DPEvaluation.Fda21Cfr1020.Steps.RoiDetection.Defaults
{
	[ExcludeFromCodeCoverage]
	public sealed class RoiDefaultsFactory : IRoiDefaultsFactory
	{
		public IVolumeSizeDependantRois LoadDefaultsFor(
			VolumeSize volumeSize,
			IImageSize sliceSize, 
			IPixelSize pixelSize
			)
		{
			switch (volumeSize)
			{
				case VolumeSize.Unused:
					throw new NotSupportedException();
				case VolumeSize.Vol_8x8:
					return new RoiDefaults8x8(sliceSize, pixelSize);
				case VolumeSize.Vol_11x10:
					return new RoiDefaults11x10(sliceSize, pixelSize);
				case VolumeSize.Vol_17x13:
					return new RoiDefaults17x13(sliceSize,pixelSize);

				default:
					throw new NotSupportedException();
			}
		}
	}
}
