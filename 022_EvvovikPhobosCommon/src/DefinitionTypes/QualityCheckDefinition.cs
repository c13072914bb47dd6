/*
 * Describes one quality check as a set of enum choices covering standard, modality, interval,
 * variant, acquisition type, radiation level, volume size and collimation. The parameterless
 * constructor leaves each choice at its enum zero value, while the second constructor accepts only
 * volume checks and forces the 3D modality. ToString prints every property.
 */
using System;

namespace Evvovik.Phobos.Common.DefinitionTypes
{
    public enum QADefinition
    {
        QA_EVVOVIK,
        QA_DIN_6868,
        QA_HPA_RPD0653,
        QA_IEC61233,
        QA_21CFR1020,
        QA_ANSIADA,
        QA_YYT0010,
        QA_YYT0795,
        QA_BHPA,
        Hitachi
    }

    public enum QualityCheckVariant : int
    {
        AcceptanceTest = 0,
        ConstancyTest = 1,
        CollimatorCalibration = 2
    }

    /// <summary>
    /// Values are grouped by range: 0–9 for dose and projection exposures, 100 for the collimator,
    /// the 1000s for image checks and the 2000s for volume checks. Explicit numbers let a member be
    /// added without shifting the others.
    /// </summary>
    public enum AcquisitionType : int
    {
        Dose = 0,
        Dose_DAP = 1,
        Dose_CTDI = 2,
        Dose_low_kVmA = 3,
        Dose_high_kVmA = 4,
        Dose_voltage = 5,
        Dose_DAP_smallFoV_child = 6,
        Dose_DAP_smallFoV_adult = 7,
        Panorama = 8,
        Cephalogram = 9,
        Collimator = 100,
        Image = 1000,
        Image_Noise = 1001,
        Image_Resolution = 1002,
        ImageContrast = 1003,
        ImageHomogeneity = 1004,
        Volume = 2000,
        Volume_Noise = 2001,
        Volume_Resolution = 2002,
        VolumeContrast = 2003,
        VolumeHomogeneity = 2004
    }

    /// <summary>
    /// Numbering starts at 1, so default(ModalityType), which is 0, matches no member. A definition
    /// from the parameterless constructor carries that 0 until Modality is set.
    /// </summary>
    public enum ModalityType : int
    {
        Unknown = 1,
        PAN = 2,
        CEPH = 3,
        THREEDEE = 4
    }

    public enum VolumeSize : int
    {
        Unused = 0,
        Vol_8x8 = 1,
        Vol_5x5 = 2,
        Vol_11x10 = 3,
        Vol_17x13 = 4,
        Small1X4 = 5,
        Small3X4 = 6,
        FullSize = 7
    }

    public enum Collimation : int
    {
        TOP = 0,
        BOTTOM = 1,
        LEFT = 2,
        RIGHT = 3,
        UPPERLEFT = 4,
        UPPERRIGHT = 5,
        LOWERLEFT = 6,
        LOWERRIGHT = 7,
        ALL = 8
    }

    public enum Interval : int
    {
        Custom = 0,
        Daily = 1,
        Weekly = 2,
        Monthly = 3,
        Quarterly = 4,
        HalfYearly = 5,
        Yearly = 6
    }

    public enum Radiation : int
    {
        Typical = 0,
        Low = 1,
        High = 2,
        Adult = 3,
        Child = 4
    }

    public class QualityCheckDefinition
    {
        public AcquisitionType AcquisitionType { get; set; }
        public Collimation Collimation { get; set; }
        public Interval Interval { get; set; }
        public ModalityType Modality { get; set; }
        public QADefinition QADefinition { get; set; }
        public Radiation Radiation { get; set; }
        /// <summary>
        /// Readonly, so only a constructor can set it; both constructors end with 1 because the
        /// second chains to the first.
        /// </summary>
        public readonly int Version;

        public QualityCheckVariant Variant { get; set; }

        public VolumeSize VolumeSize { get; set; }

        /// <summary>
        /// Leaves every enum property at its zero value, for example Collimation TOP and Interval
        /// Custom, not the ALL and Typical defaults of the other constructor.
        /// </summary>
        public QualityCheckDefinition()
        {
            Version = 1;
        }

        public QualityCheckDefinition(QADefinition standard,
            AcquisitionType acquisitionType, VolumeSize volumeSize,
            QualityCheckVariant variant = QualityCheckVariant.AcceptanceTest,
            Interval? interval = null,
            Collimation collimation = Collimation.ALL, Radiation radiation = Radiation.Typical)
            : this()
        {
            // Only Volume, Volume_Noise and Volume_Resolution pass; VolumeContrast and
            // VolumeHomogeneity throw like every non-volume type.
            if (acquisitionType != AcquisitionType.Volume &&
                acquisitionType != AcquisitionType.Volume_Noise &&
                acquisitionType != AcquisitionType.Volume_Resolution)
            {
                // Collimation, Radiation and Volume size are specific to volume exposures only,
                // hence trying to incorporate them for other types of exposures is rejected.
                throw new ArgumentException("Only volume exposures are allowed in this constructor.", "acquisitionType");
            }

            AcquisitionType = acquisitionType;
            Collimation = collimation;
            VolumeSize = volumeSize;
            QADefinition = standard;
            Radiation = radiation;
            Variant = variant;
            // A null interval leaves Interval at its zero value, Custom.
            if (interval.HasValue)
            {
                Interval = interval.Value;
            }
            Modality = ModalityType.THREEDEE;
        }

        public override string ToString()
        {
            // Each property gets its own line, joined by CRLF with a leading space and a trailing
            // comma except on the last, e.g. "QADefinition: QA_EVVOVIK," then " Modality:
            // THREEDEE,". Enums print by member name, or by number when no member matches.
            return
                $"{nameof(QADefinition)}: {QADefinition},\r\n" +
                $" {nameof(Modality)}: {Modality},\r\n" +
                $" {nameof(Interval)}: {Interval},\r\n" +
                $" {nameof(Variant)}: {Variant},\r\n" +
                $" {nameof(AcquisitionType)}: {AcquisitionType},\r\n" +
                $" {nameof(Radiation)}: {Radiation},\r\n" +
                $" {nameof(VolumeSize)}: {VolumeSize},\r\n" +
                $" {nameof(Collimation)}: {Collimation}";
        }
    }
}
