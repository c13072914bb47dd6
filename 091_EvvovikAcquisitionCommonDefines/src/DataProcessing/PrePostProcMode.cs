/*
 * Pre- and post-processing variant; Default is zero and Off is one.
 */
namespace Evvovik.Acquisition.Common.Defines.DataProcessing
{
    public enum PrePostProcMode
    {
        Default,
        Off,
        PlainReconstruction,
        FileIn_FileOut,
        PreProcWriteFileOut,
        PreFinalPostProc
    }
}
