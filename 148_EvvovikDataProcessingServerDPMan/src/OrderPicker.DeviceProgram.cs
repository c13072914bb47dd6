/*
 * Fills the order picker's device settings from a device program and builds the chain-file order
 * for pan justage programs. HandleDeviceProgram copies the program, settles the sensor technology,
 * then scans the option list for resolution mode, volume area and binning. GetPanJustageOrder
 * wraps a chain file path, chosen from the configuration, in a DPFileOrder.
 */
using System.Collections.Generic;
using Evvovik.Acquisition.Common.Defines;
using Evvovik.Acquisition.Common.Defines.DataProcessing;
using Evvovik.DataProcessing.Tools.ChainConfigInterfaces;

namespace Evvovik.DataProcessing.Server.DPManager
{
    public partial class OrderPicker
    {
        /// <summary>
        /// Takes the program and reads sensor, resolution, volume area and binning from the option list;
        /// the sensor named in the option list wins over the Technology field.
        /// </summary>
        private void HandleDeviceProgram(DeviceProgram deviceProgram)
        {
            Program = deviceProgram.Program;

            // A null option list counts as empty, so the technology falls back to the Technology
            // field and the three option properties keep their earlier values.
            List<P2K_EO_FCTID_TYPE> optionList = deviceProgram.OptionList ?? new List<P2K_EO_FCTID_TYPE>();
            SensorTechnology = GetDeprecatedSensorTechnologyFromOptionList(optionList);
            // NONE means the option list named no sensor.
            if (SensorTechnology == DEVICE_TECHNOLOGY_DESCRIPTION.P2K_DEVICE_TECHNOLOGY_NONE)
            {
                SensorTechnology = deviceProgram.Technology;
            }

            // If several options of one group appear, the last one wins; options outside these
            // groups are ignored, and a group with no option keeps its previous value.
            foreach (P2K_EO_FCTID_TYPE option in optionList)
            {
                switch (option)
                {
                    case P2K_EO_FCTID_TYPE.P2K_EO_FCTID_OP3D_RES_MODE_STD:
                    case P2K_EO_FCTID_TYPE.P2K_EO_FCTID_OP3D_RES_MODE_HR1:
                    case P2K_EO_FCTID_TYPE.P2K_EO_FCTID_OP3D_RES_MODE_STD_LOW_DOSE:
                        ResolutionMode = option;
                        break;
                    case P2K_EO_FCTID_TYPE.P2K_EO_FCTID_3D_AREA_5X5:
                    case P2K_EO_FCTID_TYPE.P2K_EO_FCTID_3D_AREA_8X8:
                    case P2K_EO_FCTID_TYPE.P2K_EO_FCTID_3D_AREA_11X10:
                        VolumeArea = option;
                        break;
                    case P2K_EO_FCTID_TYPE.P2K_EO_FCTID_BINNING_1X1:
                    case P2K_EO_FCTID_TYPE.P2K_EO_FCTID_BINNING_2X2:
                        BinningMode = option;
                        break;
                }
            }
        }

        /// <summary>
        /// The pan justage programs use the plain FFPAN chain of the sensor (see GetPanFileName).
        /// </summary>
        private IDPOrder GetPanJustageOrder(P2K_EO_FCTID_TYPE program, DataProcessingConfiguration dpconfig)
        {
            string xmlFilePath = PrependXMLDir(GetPanFileName(dpconfig));
            // The full path is logged so the chain used for the program can be traced.
            _logger.Info("Using chain file {0} for program {1}", xmlFilePath, program);
            return new DPFileOrder("PanJustage", xmlFilePath);
        }
    }
}
