/*
 * Wraps a single settable byte array with no parsing or validation.
 */
namespace Evvovik.DataProcessing.Plugins.MetalArtifactReduction.Common
{
	public class VoxelMaskData
	{
		public byte[] Data { get; set; }
	}
}
