/*
 * Lists the selectable segmentation methods. Its only member is 1, so the default value zero names
 * no method.
 */
namespace Evvovik.DataProcessing.Plugins.Segmentation
{
    public enum SegmentationMethod
    {
        ML_OTSU = 1
    }
}
