using System;
using System.Runtime.InteropServices;

namespace Evvovik.DeviceManager.Shell
{
    /// <summary>
    /// Win32 WINDOWPLACEMENT; public fields in the native order, so it marshals to user32 and
    /// serializes with XmlSerializer.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    [Serializable]
    public struct WINDOWPLACEMENT
    {
        public int length;
        public int flags;
        public int showCmd;
        public POINT minPosition;
        public POINT maxPosition;
        public RECT normalPosition;
    }
}
