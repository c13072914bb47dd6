/*
 * Slice plane: Axial, Coronal, Sagittal or Custom, numbered zero to three.
 */
namespace Evvovik.Acquisition.Common.Defines.Media
{
    public enum VolumeSliceOrientation
    {
        Axial,
        Coronal,
        Sagittal,
        Custom
    }
}
