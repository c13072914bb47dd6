using System.Net;
using System.Net.Sockets;
using Evvovik.Acquisition.Common.Defines;

namespace Evvovik.Acquisition.Common.Utils
{
    // ReSharper disable once InconsistentNaming
    public static class Utils
    {
        /// <summary>
        /// Returns the first IPv4 address DNS lists for this host name, or an empty string when
        /// there is none. IPv6 entries are skipped, so the result depends on the order of the DNS
        /// address list.
        /// </summary>
        public static string GetLocalIpAddress()
        {
            var localAddr = "";
            var host = Dns.GetHostEntry(Dns.GetHostName());
            foreach (var ip in host.AddressList)
            {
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
        /// not Undefined, in a fixed order: binning, recording kind, scan speed, kV increase,
        /// resolution, filter, anomaly, rotation center, jaw region, shape, size.
        /// </summary>
        public static DeviceProgram ConvertImageBeginToDeviceProgram(RecordingBeginV2 recordingBegin)
            {
                var prog = new DeviceProgram
                {
                    Program = recordingBegin.Image.ProgramNr
                };
                if (recordingBegin.Image.PixelBinning != PixelBinning.Undefined)
                {
                    prog.OptionList.Add(recordingBegin.Image.PixelBinning);
                }
                if (recordingBegin.Image.RecordingKind != ImageRecordingKind.Undefined)
                {
                    prog.OptionList.Add(recordingBegin.Image.RecordingKind);
                }
                if (recordingBegin.Image.ScanSpeed != ScanSpeed.Undefined)
                {
                    prog.OptionList.Add(recordingBegin.Image.ScanSpeed);
                }
                if (recordingBegin.Image.KvIncrease != KvIncrease.Undefined)
                {
                    prog.OptionList.Add(recordingBegin.Image.KvIncrease);
                }
                if (recordingBegin.Image.ResolutionMode != ResolutionMode.Undefined)
                {
                    prog.OptionList.Add(recordingBegin.Image.ResolutionMode);
                }
                if (recordingBegin.Diaphragm.FilterType != FilterType.Undefined)
                {
                    prog.OptionList.Add(recordingBegin.Diaphragm.FilterType);
                }
                if (recordingBegin.Position.Anomaly != Anomaly.Undefined)
                {
                    prog.OptionList.Add(recordingBegin.Position.Anomaly);
                }
                if (recordingBegin.Position.RotationCenter != RotationCenter.Undefined)
                {
                    prog.OptionList.Add(recordingBegin.Position.RotationCenter);
                }
                if (recordingBegin.Position.JawRegion != JawRegion.Undefined)
                {
                    prog.OptionList.Add(recordingBegin.Position.JawRegion);
                }
                if (recordingBegin.Position.JawShape != JawShape.Undefined)
                {
                    prog.OptionList.Add(recordingBegin.Position.JawShape);
                }
                if (recordingBegin.Position.JawSize != JawSize.Undefined)
                {
                    prog.OptionList.Add(recordingBegin.Position.JawSize);
                }
                if (recordingBegin.Image.Technology != XRayTechnology.Undefined)
                {
                    // Technology is passed as its integer enum value.
                    prog.AddPreselectionParam(new PreselectionParam { Key = P2K_EO_FCTID_TYPE.MSP_FCT_TECHNOLOGY, Value = System.Convert.ToInt32(recordingBegin.Image.Technology) });
                }
                // KV and MA are always sent as preselection values, even when they are zero; only
                // Technology is skipped when Undefined.
                prog.AddPreselectionParam(new PreselectionParam { Key = P2K_EO_FCTID_TYPE.MSP_FCT_KV_REAL, Value = System.Convert.ToInt32(recordingBegin.Image.KV) });
                prog.AddPreselectionParam(new PreselectionParam { Key = P2K_EO_FCTID_TYPE.MSP_FCT_MA_REAL, Value = System.Convert.ToInt32(recordingBegin.Image.MA) });
                return prog;
            }
    }
}
