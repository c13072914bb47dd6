/*
 * Names three interpolation modes, numbered 0, 1 and 2 in order.
 */
namespace Evvovik.DataProcessing.Plugins.FFPanRCUInterop
{
  public enum InterpolationModes
  {
    NearestNeighbour = 0,
    Linear,
    Bilinear
  }
}
