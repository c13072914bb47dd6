/*
 * Describes a calibration run as an array of exposures, each with its own sub-exposures, plus a
 * lambda array, excluded margins, and timing and level settings. The parameterless constructor
 * chains to 50 exposures of 24 sub-exposures each and 10 lambdas, so a default instance holds 1200
 * sub-exposure objects. NumExposures is computed from the array rather than stored, so replacing
 * Exposure changes it.
 */
using System;
using System.Xml.Serialization;
using Evvovik.DataProcessing.Base.Definitions;

using FFPAjatWrapperDefinitions = Evvovik.DataProcessing.Base.Definitions.FFPAjatWrapperDefinitions;

namespace Evvovik.DataProcessing.Plugins.AjatCorrections.Interop.Parameter
{
    [XmlRoot(ElementName = "FFPAjatWrapperCalibrationParams")]
    [Serializable]
    public class FFPAjatWrapperCalibrationParams
    {
        public FFPAjatWrapperCalibrationParams()
           : this(50, 24, 10)
        {

        }

        public FFPAjatWrapperCalibrationParams(
            uint iNumExposures,
            uint iNumSubExposures,
            uint iNumLambdas)
        {
            MarginsToBeExcluded = new FFPAjatWrapperMargins();

            Exposure = new FFPAjatWrapperExposure[iNumExposures];
            for (int i = 0; i < iNumExposures; i++)
            {
                Exposure[i] = new FFPAjatWrapperExposure(iNumSubExposures);
            }

            Lambdas = new float[iNumLambdas];

            for (int i = 0; i < iNumLambdas; i++)
            {
                // A new float array already holds zeros, so this loop only makes the starting
                // value explicit.
                Lambdas[i] = 0;
            }
        }

        public FFPAjatWrapperDefinitions.AjatCalibrationMethodWrapper AjatCaliMethod { get; set; }
        public FFPAjatWrapperExposure[] Exposure { get; set; }
        public float[] Lambdas { get; set; }
        public FFPAjatWrapperMargins MarginsToBeExcluded { get; set; }
        /// <summary>
        /// This property is read-only, so XmlSerializer does not write it, and it throws if
        /// Exposure is set to null.
        /// </summary>
        public uint NumExposures { get { return (uint)Exposure.Length; } }
        public int RefDarkExposureIndex { get; set; }
        public float SaturationSignalLevel { get; set; }
        public int Time0InMsec { get; set; }
        public int Time1InMsec { get; set; }
    }
}
