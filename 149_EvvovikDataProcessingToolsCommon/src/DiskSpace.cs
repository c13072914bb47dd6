using System.IO;
using System.Runtime.InteropServices;

namespace Evvovik.DataProcessing.Tools.CommonUtils
{
    public class DiskSpace
    {
        private class NativeMethods
        {
            [DllImport("kernel32.dll", SetLastError = true, CharSet = CharSet.Unicode)]
            internal static extern int GetDiskFreeSpaceEx(string lpDirectoryName, out ulong lpFreeBytesAvailableToCaller, out
                ulong lpTotalNumberOfBytes, out ulong lpTotalNumberOfFreeBytes);
        }
 
        public static ulong GetDiskFreeSpaceFreeBytesAvailableToCaller(string directoryName)
        {
            ulong freeBytesAvailableToCaller;
            ulong totalNumberOfBytes;
            ulong totalNumberOfFreeBytes;
            
            int result = NativeMethods.GetDiskFreeSpaceEx(directoryName, out freeBytesAvailableToCaller, out totalNumberOfBytes, out totalNumberOfFreeBytes);

            if (result == 0)
            {
                int error = Marshal.GetLastWin32Error();
                throw new IOException(string.Format("GetDiskFreeSpaceEx failed with {0}", error));
            }

            return freeBytesAvailableToCaller;
        }

    }
}
