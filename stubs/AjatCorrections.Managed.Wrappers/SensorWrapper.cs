// Stand-in for the absent native AjatCorrections SensorWrapper (vendor NVRAM decoder): reads the NVRAM blob as the XML form of FFPAjatWrapperSensorParams.
using Evvovik.DataProcessing.Plugins.AjatCorrections.Interop.Parameter;
using Evvovik.DataProcessing.Tools.CommonUtils;

namespace Evvovik.DataProcessing.Plugins.AjatCorrections.Managed.Wrappers
{
    public static class SensorWrapper
    {
        public static FFPAjatWrapperSensorParams DecodeNvramToManaged(byte[] nvram)
        {
            return XmlHelper<FFPAjatWrapperSensorParams>.DeserializeFromBlob(nvram);
        }
    }
}
