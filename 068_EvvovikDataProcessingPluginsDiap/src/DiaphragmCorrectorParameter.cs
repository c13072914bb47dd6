/*
 * Holds the settings for a diaphragm correction step, serialized to XML under the root element
 * "Params". The parameterless constructor fills in defaults. The constructor taking a
 * RecordingBeginV2 starts from those defaults and then overrides groups of values based on the
 * recording's kind and program numbers. When both checks match, the later SetBWPlus call decides
 * the outcome.
 */
using Evvovik.Acquisition.Common.Defines;
using Evvovik.DataProcessing.Base.Definitions;
using System;
using System.Xml.Serialization;

namespace Evvovik.DataProcessing.Plugins.DiaphragmCorrector
{
    [Serializable]
    [XmlRoot(ElementName = "Params")]
    public class DiaphragmCorrectorParameter
    {
        /// <summary>
        /// XmlSerializer needs this public parameterless constructor, and it also supplies the
        /// baseline values that the other constructor builds on.
        /// </summary>
        public DiaphragmCorrectorParameter()
        {
            DecayLength = 15;
            PaddingMode = ProjectionPaddingMode.Mirror;
            SafetyBorderLeftInMM = 1f;
            SafetyBorderRightInMM = 1f;
            SafetyBorderTopInMM = 1f;
            SafetyBorderBottomInMM = 1f;
            CalculateRadiatedSensorAreaWithoutSafteyBorders = false;
            YAxisOnly = false;
            StoreMetadataInImage = true;
        }

        /// <summary>
        /// Chaining to this() applies every default first, so each override only has to change the
        /// fields it sets.
        /// </summary>
        public DiaphragmCorrectorParameter(RecordingBeginV2 recordingBeginV2) : this()
        {
            if (recordingBeginV2.Image.RecordingKind == P2K_EO_FCTID_TYPE.P2K_EO_RECORDING_KIND_TRUEVIEW_RAW)
            {
                Set3DValues(recordingBeginV2.Position.VolumeArea, recordingBeginV2.Position.JawRegion);
            }

            // Either the program number or the preselected program number is enough to match. This
            // check runs after the 3D one, and SetBWPlus sets every field Set3DValues touches, so
            // its values fully replace them.
            if (recordingBeginV2.Image.ProgramNr == P2K_EO_FCTID_TYPE.P2K_EO_PANO_BITE_WING_TEST || recordingBeginV2.Image.PreselProgramNr == P2K_EO_FCTID_TYPE.P2K_EO_PANO_BITE_WING_TEST)
            {
                SetBWPlus();
            }
        }

        public int DecayLength { get; set; }

        public bool CalculateRadiatedSensorAreaWithoutSafteyBorders { get; set; }

        public ProjectionPaddingMode PaddingMode { get; set; }

        public float SafetyBorderBottomInMM { get; set; }

        public float SafetyBorderLeftInMM { get; set; }

        public float SafetyBorderRightInMM { get; set; }

        public float SafetyBorderTopInMM { get; set; }

        public bool YAxisOnly { get; set; }

        public bool StoreMetadataInImage { get; set; }

        private void Set3DValues(P2K_EO_FCTID_TYPE volArea, P2K_EO_FCTID_TYPE collimation)
        {
            DecayLength = 0;
            PaddingMode = ProjectionPaddingMode.None;

            SafetyBorderLeftInMM = -0.48f;
            SafetyBorderRightInMM = -0.48f;
            SafetyBorderTopInMM = 0f;
            SafetyBorderBottomInMM = 0f;
        }

        private void SetBWPlus()
        {
            PaddingMode = ProjectionPaddingMode.Mirror;

            SafetyBorderLeftInMM = 3f;
            SafetyBorderRightInMM = 3f;
            SafetyBorderTopInMM = 5f;
            SafetyBorderBottomInMM = 5f;

            DecayLength = -1;
            CalculateRadiatedSensorAreaWithoutSafteyBorders = true;

            YAxisOnly = true;

            StoreMetadataInImage = false;
        }
    }
}
