/*
 * Static helpers for the acquisition side: finding the machine's IPv4 address, turning a recording
 * request into a device program, waiting until a file can be opened exclusively, computing
 * relative paths and reading a file into bytes. Each method stands alone; they share no state and
 * need no call order.
 */
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Evvovik.Acquisition.Common.Defines;

namespace Evvovik.Acquisition.Common.Utils
{
    // ReSharper disable once InconsistentNaming
    public static class Utils
    {
        /// <summary>
        /// Resolves the local host name through DNS and returns the first IPv4 address in the order
        /// the resolver lists them, or an empty string when the host has no IPv4 address.
        /// </summary>
        public static string GetLocalIpAddress()
        {
            var localAddr = "";
            var host = Dns.GetHostEntry(Dns.GetHostName());
            foreach (var ip in host.AddressList)
            {
                // IPv6 and other address families are skipped, so a host with only IPv6 addresses
                // yields the empty string.
                if (ip.AddressFamily != AddressFamily.InterNetwork)
                {
                    continue;
                }
                localAddr = ip.ToString();
                break;
            }
            return localAddr;
        }

        /// <summary>
        /// Builds the device program from a recording request. Each option is added only when it is
        /// not INVALID (unset), in a fixed order: binning, recording kind, scan speed, kV increase,
        /// resolution, filter, anomaly, rotation center, jaw region, shape, size.
        /// </summary>
        public static DeviceProgram ConvertImageBeginToDeviceProgram(RecordingBeginV2 recordingBegin)
            {
                // The program number is copied as is; only the options and preselection values
                // below are filtered.
                var prog = new DeviceProgram
                {
                    Program = recordingBegin.Image.ProgramNr
                };
                if (recordingBegin.Image.PixelBinning != P2K_EO_FCTID_TYPE.P2K_EO_FCTID_INVALID)
                {
                    prog.OptionList.Add(recordingBegin.Image.PixelBinning);
                }
                if (recordingBegin.Image.RecordingKind != P2K_EO_FCTID_TYPE.P2K_EO_FCTID_INVALID)
                {
                    prog.OptionList.Add(recordingBegin.Image.RecordingKind);
                }
                if (recordingBegin.Image.ScanSpeed != P2K_EO_FCTID_TYPE.P2K_EO_FCTID_INVALID)
                {
                    prog.OptionList.Add(recordingBegin.Image.ScanSpeed);
                }
                if (recordingBegin.Image.KvIncrease != P2K_EO_FCTID_TYPE.P2K_EO_FCTID_INVALID)
                {
                    prog.OptionList.Add(recordingBegin.Image.KvIncrease);
                }
                if (recordingBegin.Image.ResolutionMode != P2K_EO_FCTID_TYPE.P2K_EO_FCTID_INVALID)
                {
                    prog.OptionList.Add(recordingBegin.Image.ResolutionMode);
                }
                if (recordingBegin.Diaphragm.FilterType != P2K_EO_FCTID_TYPE.P2K_EO_FCTID_INVALID)
                {
                    prog.OptionList.Add(recordingBegin.Diaphragm.FilterType);
                }
                if (recordingBegin.Position.Anomaly != P2K_EO_FCTID_TYPE.P2K_EO_FCTID_INVALID)
                {
                    prog.OptionList.Add(recordingBegin.Position.Anomaly);
                }
                if (recordingBegin.Position.RotationCenter != P2K_EO_FCTID_TYPE.P2K_EO_FCTID_INVALID)
                {
                    prog.OptionList.Add(recordingBegin.Position.RotationCenter);
                }
                if (recordingBegin.Position.JawRegion != P2K_EO_FCTID_TYPE.P2K_EO_FCTID_INVALID)
                {
                    prog.OptionList.Add(recordingBegin.Position.JawRegion);
                }
                if (recordingBegin.Position.JawShape != P2K_EO_FCTID_TYPE.P2K_EO_FCTID_INVALID)
                {
                    prog.OptionList.Add(recordingBegin.Position.JawShape);
                }
                if (recordingBegin.Position.JawSize != P2K_EO_FCTID_TYPE.P2K_EO_FCTID_INVALID)
                {
                    prog.OptionList.Add(recordingBegin.Position.JawSize);
                }
                // Technology uses its own enum with its own INVALID value; when set, it is sent as
                // an integer preselection keyed by the TECHNOLOGY function id rather than as an
                // option.
                if (recordingBegin.Image.Technology != DEVICE_TECHNOLOGY_DESCRIPTION.P2K_DEVICE_TECHNOLOGY_INVALID)
                {
                    prog.AddPreselectionParam(new PreselectionParam { Key = P2K_EO_FCTID_TYPE.P2K_EO_FCTID_TECHNOLOGY, Value = System.Convert.ToInt32(recordingBegin.Image.Technology) });
                }
                // KV and MA are always sent as preselection values, even when they are zero; only
                // Technology is skipped when INVALID.
                prog.AddPreselectionParam(new PreselectionParam { Key = P2K_EO_FCTID_TYPE.P2K_EO_FCTID_KV_VALUE_BASE, Value = System.Convert.ToInt32(recordingBegin.Image.KV) });
                // Order of preselection entries is Technology (if set), then KV, then MA.
                prog.AddPreselectionParam(new PreselectionParam { Key = P2K_EO_FCTID_TYPE.P2K_EO_FCTID_MA_VALUE_BASE, Value = System.Convert.ToInt32(recordingBegin.Image.MA) });
                return prog;
            }

        /// <summary>
        /// Waits until no other process holds the file open, trying for about ten seconds.
        /// </summary>
        public static void WaitForFileAccessible(string fileName)
        {
            // Makes at most 100 attempts with 100 ms pauses, so about ten seconds; if every
            // attempt fails the method simply returns without throwing, and the caller cannot tell
            // the file is still locked.
            for (int i = 0; i < 100; i++)
            {
                try
                {
                    // ReadWrite with FileShare.None succeeds only when no other handle is open;
                    // the handle is closed again at once by the using block. A missing file raises
                    // FileNotFoundException, which is an IOException, so it is retried for the
                    // full time as well.
                    using (File.Open(fileName, FileMode.Open, FileAccess.ReadWrite, FileShare.None))
                    {
                        return;
                    }
                }
                catch (IOException)
                {
                    Thread.Sleep(100);
                }
            }
        }

        /// <summary>
        /// Returns path relative to basePath.
        /// </summary>
        public static string GetRelativePath(string path, string basePath)
        {
            // Path.GetRelativePath takes the base first, hence the swapped arguments; for path
            // "C:\data\img\a.raw" and base "C:\data" the result is "img\a.raw", and on a different
            // root the path comes back unchanged.
            return Path.GetRelativePath(basePath, path);
        }

        /// <summary>
        /// Reads the whole file into one new array; missing or locked files surface as the
        /// exceptions of File.ReadAllBytes.
        /// </summary>
        public static byte[] LoadDataIntoBlob(string fileName)
        {
            return File.ReadAllBytes(fileName);
        }
    }
}
