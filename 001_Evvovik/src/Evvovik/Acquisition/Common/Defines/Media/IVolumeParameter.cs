/*
 * Volume geometry contract: int sizes per axis, float voxel sizes per axis, a double Origin array
 * and an int Complete.
 */
namespace Evvovik.Acquisition.Common.Defines.Media
{
  public interface IVolumeParameter
  {
    int VolSizeX { get; set; }
    int VolSizeY { get; set; }
    int VolSizeZ { get; set; }
    float VoxelSizeX { get; set; }
    float VoxelSizeY { get; set; }
    float VoxelSizeZ { get; set; }
    double[] Origin { get; set; }
    int Complete { get; set; }
  }
}
