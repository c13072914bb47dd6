using System;

namespace Evvovik.DataProcessing.Plugins.DICOMDataSink
{
    /// <summary>
    /// Recording class flags; calibration and agenda-definition scans together carry no track data.
    /// </summary>
    [Flags]
    public enum RecordingClass
    {
        RCF_CALIBRATION = 0x10000000,
        RCF_AGENDA_DEFINITION = 0x20000000,
    }
}
