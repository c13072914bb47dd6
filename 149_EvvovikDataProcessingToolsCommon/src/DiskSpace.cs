using System.IO;

namespace Evvovik.DataProcessing.Tools.CommonUtils
{
    public class DiskSpace
    {
        public static ulong GetDiskFreeSpaceFreeBytesAvailableToCaller(string directoryName)
        {
            // The drive (mount) holding the directory; AvailableFreeSpace honours quotas of the caller.
            var drive = new DriveInfo(Path.GetFullPath(directoryName));
            // A relative directory resolves against the current directory. A drive that is not
            // ready throws rather than reporting zero.
            if (!drive.IsReady)
            {
                throw new IOException(string.Format("Drive of {0} is not ready", directoryName));
            }

            return (ulong)drive.AvailableFreeSpace;
        }

    }
}
