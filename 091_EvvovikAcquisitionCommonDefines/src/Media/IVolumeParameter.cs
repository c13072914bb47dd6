/*
 * Volume geometry contract: integer sizes and float voxel sizes per axis, a double Origin array,
 * and an integer Complete value.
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
