/*
 * Lists the projector choices; NONE is first, so it is the zero value.
 */
namespace Evvovik.DataProcessing.Plugins.ForwardProjector
{
  public enum ForwardProjectorType
  {
    NONE,
    JOSEPH_CPU,
    JOSEPH_AMP,
    JOSEPH_OPENCL,
  }
}
