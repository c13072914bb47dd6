using System;
using System.Collections.Generic;
using System.Linq;
using Evvovik.Acquisition.Common.Defines;
using Evvovik.Phobos.Common;
using Evvovik.Phobos.Common.DefinitionTypes;
using Evvovik.Phobos.DPInformation;
using Xunit;

namespace DPEvaluation.Common.Tests
{
    public class InformationalModuleTests
    {
        /// <summary>
        /// The device offers a panoramic and a 3D flat-panel technology. The 3D exposure is
        /// expected to pick the Hamamatsu 3D one.
        /// </summary>
        private static Device Device(DEVICE_TYPE type)
        {
            return new Device
            {
                DeviceType = type,
                DeviceCaps = new DeviceCaps
                {
                    TechnologyList = new List<DeviceTechnology>
                    {
                        new DeviceTechnology { TechnologyDesc = DEVICE_TECHNOLOGY_DESCRIPTION.P2K_PAN_TECHNOLOGY_SPCS_TYPE1 },
                        new DeviceTechnology { TechnologyDesc = DEVICE_TECHNOLOGY_DESCRIPTION.P2K_VOL3D_TECHNOLOGY_FP_HAMAMATSU_TYPE2 }
                    }
                }
            };
        }

        /// <summary>
        /// An Evvovik QA collimator check for the 3D modality. Only the volume size varies between
        /// tests.
        /// </summary>
        private static QualityCheckDefinition Collimator3D(VolumeSize size)
        {
            return new QualityCheckDefinition
            {
                AcquisitionType = AcquisitionType.Collimator,
                Modality = ModalityType.THREEDEE,
                QADefinition = QADefinition.QA_EVVOVIK,
                VolumeSize = size
            };
        }

        [Fact]
        public void GetExposureInformationBuildsTheCollimatorShotForTheDevice()
        {
            var config = new InformationalModule().GetExposureInformation(Collimator3D(VolumeSize.FullSize), Device(DEVICE_TYPE.DEVICE_TYPE_OP_SL));

            // These are fixed expectations for a full-size collimator shot on DEVICE_TYPE_OP_SL:
            // program, technology, options, the preselection values 8500 and 600, and projection
            // index 920.
            Assert.Equal(P2K_EO_FCTID_TYPE.P2K_EO_FCTID_PROGRAM_CENTRAL, config.DeviceProgram.Program);
            Assert.Equal(DEVICE_TECHNOLOGY_DESCRIPTION.P2K_VOL3D_TECHNOLOGY_FP_HAMAMATSU_TYPE2, config.DeviceProgram.Technology);
            Assert.Contains(P2K_EO_FCTID_TYPE.P2K_EO_FCTID_SLIT_MODE_Signo, config.DeviceProgram.OptionList);
            Assert.Contains(P2K_EO_FCTID_TYPE.P2K_EO_FCTID_XRAY_COPPER_FILTER1, config.DeviceProgram.OptionList);
            Assert.Equal(8500, config.DeviceProgram.PreselectionParamList.Single(p => p.Key == P2K_EO_FCTID_TYPE.P2K_EO_FCTID_XRAY_HIGH).Value);
            Assert.Equal(600, config.DeviceProgram.PreselectionParamList.Single(p => p.Key == P2K_EO_FCTID_TYPE.P2K_EO_FCTID_XRAY_CURRENT).Value);
            Assert.Equal(920, config.DPConfig.ProjectionOutput.Single().Index);
            // The shot yields one projection and no volume; data processing runs but DP evaluation
            // does not.
            Assert.Empty(config.DPConfig.VolumeOutput);
            Assert.True(config.DoDataProcessing);
            Assert.False(config.DoDPEval);
        }

        [Fact]
        public void GetExposureInformationRejectsVolumeSizeTheDeviceCannotCollimate()
        {
            // The same full-size definition is refused for DEVICE_TYPE.XIO, so the volume sizes a
            // collimator check accepts depend on the device type.
            Assert.Throws<ArgumentOutOfRangeException>(() =>
                new InformationalModule().GetExposureInformation(Collimator3D(VolumeSize.FullSize), Device(DEVICE_TYPE.XIO)));
        }
    }
}
