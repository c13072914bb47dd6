using Evvovik.Acquisition.Common.Defines;

namespace Evvovik.DataProcessing.Plugins.DICOMDataSink
{
    public partial class DICOMDataSinkInternalParameter
    {
        /// <summary>
        /// True for the quality and dose test service functions of pan, ceph and 3D.
        /// </summary>
        private static bool CheckIsQualityControl(P2K_EO_FCTID_TYPE programNr)
        {
            // Both the ST0 and ST1 variant of each 3D test are listed. Any id not named here,
            // including other service functions, counts as not quality control.
            switch (programNr)
            {
                case P2K_EO_FCTID_TYPE.P2K_EO_FCTID_SRVFCT_QUALITY:
                case P2K_EO_FCTID_TYPE.P2K_EO_FCTID_SRVFCT_QUALITY_PAN:
                case P2K_EO_FCTID_TYPE.P2K_EO_FCTID_SRVFCT_QUALITY_CHECK_PAN:
                case P2K_EO_FCTID_TYPE.P2K_EO_FCTID_SRVFCT_QUALITY_DOSE_PAN:
                case P2K_EO_FCTID_TYPE.P2K_EO_FCTID_SRVFCT_QUALITY_CEPH:
                case P2K_EO_FCTID_TYPE.P2K_EO_FCTID_SRVFCT_QUALITY_CHECK_CEPH:
                case P2K_EO_FCTID_TYPE.P2K_EO_FCTID_SRVFCT_QUALITY_DOSE_CEPH:
                case P2K_EO_FCTID_TYPE.P2K_EO_FCTID_SRVFCT_3D_QUALITY_ST0:
                case P2K_EO_FCTID_TYPE.P2K_EO_FCTID_SRVFCT_3D_QUALITY_ST1:
                case P2K_EO_FCTID_TYPE.P2K_EO_FCTID_SRVFCT_3D_DOSE_ST0:
                case P2K_EO_FCTID_TYPE.P2K_EO_FCTID_SRVFCT_3D_DOSE_ST1:
                case P2K_EO_FCTID_TYPE.P2K_EO_FCTID_SRVFCT_3D_QUALITY_CHECK_ST0:
                case P2K_EO_FCTID_TYPE.P2K_EO_FCTID_SRVFCT_3D_QUALITY_CHECK_ST1:
                    return true;
                default:
                    return false;
            }
        }
    }
}
