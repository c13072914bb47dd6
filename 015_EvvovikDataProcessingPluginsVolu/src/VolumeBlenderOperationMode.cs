/*
 * Two selectable modes, radial blending and addition, each with an explicit integer value.
 */
namespace Evvovik.DataProcessing.Plugins.VolumeBlender
{
    public enum VolumeBlenderOperationMode
    {
        RadialBlending = 0,
        Addition = 1,
    }
}
