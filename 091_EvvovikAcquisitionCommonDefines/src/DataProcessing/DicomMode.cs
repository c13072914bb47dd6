/*
 * DICOM output mode with explicit values; MultiPart is 5 and Both 6, so listing order differs from
 * numbering.
 */
namespace Evvovik.Acquisition.Common.Defines.DataProcessing
{
    public enum DicomMode
    {
        Default = 0,
        On = 1,
        Off = 2,
        
        DICOMDIR = 3,
        SingleFile = 4,
        Both = 6,
        DicomPixel_16_ByteFmt = 7,
        MultiPart = 5
    }
}
