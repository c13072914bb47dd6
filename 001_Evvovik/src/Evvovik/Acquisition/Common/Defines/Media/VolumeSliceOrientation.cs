/*
 * Axial is pinned to 0; Coronal, Sagittal and Custom follow as 1, 2 and 3.
 */
namespace Evvovik.Acquisition.Common.Defines.Media
{
  public enum VolumeSliceOrientation
  {
    Axial = 0,
    Coronal,
    Sagittal,
    Custom
  }
}
