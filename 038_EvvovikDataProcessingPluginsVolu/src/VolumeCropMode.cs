/*
 * Crop modes as fixed integer values, with 4 through 9 left unassigned between the two groups.
 */
namespace Evvovik.DataProcessing.Plugins.VolumeCropPostFilter
{
    public enum VolumeCropMode
    {
        CROP_NONE = 0, 
        CROP_CYL = 1, 
        CROP_MASK = 2, 
        CROP_COUNT = 3, 
        CROP360_CYL_AND_ROOF = 10, 
        CROP360_ROOF = 11
    }
}
