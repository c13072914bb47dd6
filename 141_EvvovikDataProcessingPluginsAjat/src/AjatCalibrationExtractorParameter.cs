using System;
using System.Xml.Serialization;
using Evvovik.DataProcessing.Base.Definitions;
using Evvovik.DataProcessing.Plugins.AjatCorrections.Interop.Parameter;

using FFPAjatWrapperDefinitions = Evvovik.DataProcessing.Base.Definitions.FFPAjatWrapperDefinitions;

namespace Evvovik.DataProcessing.Plugins.AjatCalibrationExtractor
{
    [Serializable]
    [XmlRoot(ElementName = "Params")]
    public class AjatCalibrationExtractorParameter
    {
        public AjatCalibrationExtractorParameter()
        {
            // Seven exposures; the kV, mA, filter and expected mA arrays below hold one entry per
            // exposure and must match this count.
            CalibrationParams = new FFPAjatWrapperCalibrationParams(7u, 2u, 10u);
            CalibrationParams.Time0InMsec = 2000;
            CalibrationParams.Time1InMsec = 22000;

            CalibrationParams.RefDarkExposureIndex = 0;
            CalibrationParams.SaturationSignalLevel = 0f;

            //calib02.m1 and calib02.m2
            CalibrationParams.Lambdas = new float[10]{
                1e-9f,
                1e-9f,
                1e-9f,
                1e3f,
                1e3f,
                1e-9f,
                1e6f,
                1e6f,
                1e6f,
                1e6f};

            //With DC and Point.
            CalibrationParams.AjatCaliMethod = FFPAjatWrapperDefinitions.AjatCalibrationMethodWrapper.POINT | FFPAjatWrapperDefinitions.AjatCalibrationMethodWrapper.IMAGE | FFPAjatWrapperDefinitions.AjatCalibrationMethodWrapper.TEMPERATURE;

            StartDCFrames = 150;

            // Values for the exposures from Ajat-calib-script
            var kV_Value = new double[7] { 60, 71, 71, 71, 80, 80, 90 };
            var mA_Value = new double[7] { 1, 1, 1, 1, 1, 1, 1 };
            // Compared with the recorded mA for each exposure, unlike mA_Value, which is written
            // into the subexposure parameters.
            Expected_mAValue = new double[7] { 5, 10, 4, 5, 6, 7, 5 };
            var Filter_Value = new double[7] { 0.3, 2.6, 0.5, 1.8, 0.8, 1.8, 2.6 };

            var SignalLevelTarget = 0f;

            // The loop index is int while NumExposures comes from the constructor, so the arrays
            // must have at least NumExposures entries.
            for (int i = 0; i < CalibrationParams.NumExposures; ++i)
            {
                CalibrationParams.Exposure[i].NumTimeBins = 12;
                CalibrationParams.Exposure[i].SignalLevelTarget = SignalLevelTarget;

                for (int j = 0; j < CalibrationParams.Exposure[i].NumSubExposures; ++j)
                {
                    CalibrationParams.Exposure[i].Subexposure[j].AjatXRayParameters.Voltage_kVValue = (float)kV_Value[i];
                    CalibrationParams.Exposure[i].Subexposure[j].AjatXRayParameters.Current_mAValue = (float)mA_Value[i];
                    CalibrationParams.Exposure[i].Subexposure[j].AjatXRayParameters.Filter_mmCu = (float)Filter_Value[i];

                }
            }

            //by default the check is performed

            CheckVendorSerialNumber = true;

        }

        /// <summary>
        /// Parameter for ajat calibration, containing, temporary system parameters (t1, t2), number of 
        /// exposures to be loaded and calibration method to be applied on image data.
        /// Note that t1 is 2000msec and t2 is 22000msec after X-ray source has been switched off. 
        /// These parameters include time intervals for DC correction and Teika calibration module.
        /// </summary>
        public FFPAjatWrapperCalibrationParams CalibrationParams { get; set; }

        /// <summary>
        /// Dark current data are independently read at the beginning. StartDCFrames contains value of read image.
        /// </summary>
        public int StartDCFrames { get; set; }

        /// <summary>
        /// Passed to the calibration file handler when the factory sensor file is read.
        /// </summary>
        public bool CheckVendorSerialNumber { get; set; }

        /// <summary>
        /// Indexed by the exposure index, so it needs at least NumExposures entries.
        /// </summary>
        public double[] Expected_mAValue { get; set; }
    }
}
