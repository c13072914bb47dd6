/*
 * Maps a data package to its relative storage path, made of a subfolder chosen by origin plus the
 * file name, and reads the session id back from such a folder name.
 */
using System;
using System.Globalization;
using System.IO;
using Evvovik.Acquisition.Common.Defines;

namespace Evvovik.Acquisition.Common.DataStorage.Internal
{
    internal class DataPackageDestination
    {
        public static string GetDestinationPath(DataPackage dataPackage)
        {
            return Path.Combine(GetSubFolderPath(dataPackage), dataPackage.FileName);
        }

        private static string GetSubFolderPath(DataPackage dataPackage)
        {
            switch (dataPackage.Origin)
            {
                case DataPackageOrigin.NetApi:
                case DataPackageOrigin.DeviceApi:
                    // Formats the session id as 16 upper-case hex digits: SessionId 26 with origin
                    // DeviceApi and file a.bin gives 000000000000001A_raw combined with a.bin.
                    return String.Format("{0:X16}_raw", dataPackage.SessionId);
                case DataPackageOrigin.DataProcessing:
                    return String.Format("{0:X16}_corr", dataPackage.SessionId);
                case DataPackageOrigin.DataProcessingEvaluation:
                    return "qualityCheckResult";
                default:
                    return "Other";
            }
        }

        public static long GetSessionIdFromFolderName(string folderName)
        {
            if (folderName.Contains("_raw"))
            {
                // Reverses the format above: 000000000000001A_raw parses back to 26.
                return Int64.Parse(folderName.Replace("_raw", String.Empty), NumberStyles.HexNumber);
            }

            if (folderName.Contains("_corr"))
            {
                return Int64.Parse(folderName.Replace("_corr", String.Empty), NumberStyles.HexNumber);
            }
            // Folders without either suffix, such as qualityCheckResult or Other, yield 0.
            return 0;
        }
    }
}
