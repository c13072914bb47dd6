using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Linq;
using Evvovik.Acquisition.Common.Defines;
using Evvovik.Acquisition.Common.Defines.DataProcessing;
using Evvovik.DataProcessing.Base.Exceptions;
using Evvovik.DataProcessing.Server.DPManager;
using Xunit;

namespace DataProcessing.Server.Tests
{
    public class OrderPickerTests
    {
        private static OrderPicker Picker(P2K_EO_FCTID_TYPE program, params P2K_EO_FCTID_TYPE[] options)
        {
            return new OrderPicker(new DeviceProgram(program, new List<P2K_EO_FCTID_TYPE>(options)))
            {
                // Recipes are read from the ConfigFiles directory copied next to the test
                // binaries.
                XmlDir = Path.Combine(AppContext.BaseDirectory, "ConfigFiles")
            };
        }

        private static string ChainName(string xml)
        {
            return XElement.Parse(xml).Attribute("ChainName").Value;
        }

        [Fact]
        public void OrderPicker_PicksARecipeByDeviceProgram()
        {
            var ceph = Picker(P2K_EO_FCTID_TYPE.P2K_EO_FCTID_PRG_C1).GetOrder(null);
            Assert.Equal("Ceph", ceph.ConfigurationName);
            Assert.Equal("Ceph", ChainName(ceph.XMLConfiguration));

            var pan = Picker(P2K_EO_FCTID_TYPE.P2K_EO_FCTID_PRG_P1, P2K_EO_FCTID_TYPE.P2K_EO_FCTID_TECHN_PAN_FP_HAMAMATSU_TYPE1)
                .GetOrder(new DataProcessingConfiguration { CreateDICOM = DicomMode.On });
            Assert.Equal("Pan_FP_FFPAN_DCM", ChainName(pan.XMLConfiguration));

            var cone = Picker(P2K_EO_FCTID_TYPE.P2K_FCTID_CONE_BASE, P2K_EO_FCTID_TYPE.P2K_EO_FCTID_OP3D_RES_MODE_HR1,
                P2K_EO_FCTID_TYPE.P2K_EO_FCTID_3D_AREA_5X5, P2K_EO_FCTID_TYPE.P2K_EO_FCTID_BINNING_2X2).GetOrder(null);
            // For cone beam, the configuration name and the chain name differ.
            Assert.Equal("ConeBeam-HD-5x5-_B1x1", cone.ConfigurationName);
            Assert.Equal("ConeBeam_FBPFast_HD_5x5_B1x1", ChainName(cone.XMLConfiguration));
        }

        [Fact]
        public void OrderPicker_RejectsTwoPanSensorsAndUnknownPrograms()
        {
            // Two pan sensors are refused by the constructor itself, before GetOrder runs.
            Assert.Throws<DataProcessingException>(() => Picker(P2K_EO_FCTID_TYPE.P2K_EO_FCTID_PRG_P1,
                P2K_EO_FCTID_TYPE.P2K_EO_FCTID_TECHN_PAN_AJAT_TYPE1, P2K_EO_FCTID_TYPE.P2K_EO_FCTID_TECHN_PAN_SPCS_TYPE1));
            // A service-function program has no recipe, so GetOrder throws.
            Assert.Throws<DataProcessingException>(() => Picker(P2K_EO_FCTID_TYPE.P2K_EO_FCTID_SRVFCT_ADJUST_PAN_SENSOR_COARSE).GetOrder(null));
        }
    }
}
