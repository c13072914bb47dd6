/*
 * Maps the XML image description written when a recording begins, with sections GENERAL, DEVICE,
 * IMAGE, POSITION, DIAPHRAGM and ADJUSTMENT. XmlSerializer reads and writes the raw numbers in
 * long properties that keep the original element names. Typed enum views marked XmlIgnore cast
 * those longs on each read. The views are get-only, so a change must go through the long. Every
 * constructor sets defaults, and elements missing from the XML keep them, because XmlSerializer
 * builds the object first and then sets only the elements it finds.
 */
using System.Xml.Serialization;

namespace Evvovik.Acquisition.Common.Defines
{

    [XmlRoot("IMAGEDESCRIPTION")]
    public class RecordingBeginV2
    {
        /// <summary>
        /// Has no XmlElement attribute and no default, so it is written as an element named Version
        /// and left out of the output while it is null.
        /// </summary>
        public string Version { get; set; }

        [XmlElement("GENERAL")]
        public GeneralType General { get; set; }

        [XmlElement("DEVICE")]
        public DeviceType Device { get; set; }

        [XmlElement("IMAGE")]
        public ImageType Image { get; set; }

        [XmlElement("POSITION")]
        public PositionType Position { get; set; }

        [XmlElement("DIAPHRAGM")]
        public DiaphragmType Diaphragm { get; set; }

        [XmlElement("ADJUSTMENT")]
        public AdjustmentType Adjustment { get; set; }

        /// <summary>
        /// Creates every section, so a new instance can be used without null checks and always
        /// writes all six section elements.
        /// </summary>
        public RecordingBeginV2()
        {
            General = new GeneralType();
            Device = new DeviceType();
            Image = new ImageType();
            Position = new PositionType();
            Diaphragm = new DiaphragmType();
            Adjustment = new AdjustmentType();
        }

        /// <summary>
        /// Holds the full type name of this class, e.g.
        /// "Evvovik.Acquisition.Common.Defines.RecordingBeginV2", computed once per type.
        /// </summary>
        public static readonly string METADATA_KEY = typeof(RecordingBeginV2).ToString();

        public class GeneralType
        {
            public string SessionID { get; set; }
            public string OrderID { get; set; }
            public string PatientGUID { get; set; }
            public long PatientIntID { get; set; }
            public string Doctor { get; set; }
            public string CardID { get; set; }
            public string DBID { get; set; }
            public string PCName { get; set; }
            public string Indication { get; set; }
            public int WeekOfPregnancy { get; set; }

            /// <summary>
            /// Strings start empty rather than null, so each one is written as an empty element
            /// instead of being left out.
            /// </summary>
            public GeneralType()
            {
                SessionID = string.Empty;
                OrderID = string.Empty;
                PatientGUID = string.Empty;
                PatientIntID = 0;
                Doctor = string.Empty;
                CardID = string.Empty;
                DBID = string.Empty;
                PCName = string.Empty;
                Indication = string.Empty;
                WeekOfPregnancy = 0;
            }
        }

        public class DeviceType
        {
            public string DeviceSerialNo { get; set; }
            public string SensorSerialNo { get; set; }

            /// <summary>
            /// The raw value is stored as a long under the element name SensorType.
            /// </summary>
            [XmlElement("SensorType")]
            public long SensorTypeLong { get; set; }
            /// <summary>
            /// Unlike the IMAGE and POSITION views, this one casts straight from the long, without
            /// going through uint first.
            /// </summary>
            [XmlIgnore]
            public P2K_SENSOR_TYPE SensorType
            {
                get { return (P2K_SENSOR_TYPE)SensorTypeLong; }
            }
            public string SingleTankSerialNo { get; set; }
            public string TubeSerialNo { get; set; }
            public long TubeType { get; set; }
            public long HWVersionSensor { get; set; }
            public long HWRevisionSensor { get; set; }
            public long SWVersionSensor { get; set; }
            public long SWRevisionSensor { get; set; }
            public long SWSubRevisionSensor { get; set; }
            public long FWVersionSensor { get; set; }
            public long FWRevisionSensor { get; set; }
            public long SWVersionDevice { get; set; }
            public long SWRevisionDevice { get; set; }
            public long CephArm { get; set; }
            /// <summary>
            /// A plain enum property, so XmlSerializer writes and reads the enum member name, not a
            /// number as the Long properties do.
            /// </summary>
            public DEVICE_TYPE Type { get; set; }

            [XmlElement("ScintillatorType")]
            public long ScintillatorTypeLong { get; set; }
            [XmlIgnore]
            public P2K_SCINTILLATOR_TYP ScintillatorType
            {
                get { return (P2K_SCINTILLATOR_TYP)ScintillatorTypeLong; }
            }

            /// <summary>
            /// All numbers start at 0 and Type starts at DEVICE_TYPE_NOT_AVAILABLE.
            /// </summary>
            public DeviceType()
            {
                DeviceSerialNo = "";
                SensorSerialNo = "";
                SensorTypeLong = 0;
                SingleTankSerialNo = "";
                TubeSerialNo = "";
                TubeType = 0;
                HWVersionSensor = 0;
                HWRevisionSensor = 0;
                SWVersionSensor = 0;
                SWRevisionSensor = 0;
                FWVersionSensor = 0;
                FWRevisionSensor = 0;
                SWVersionDevice = 0;
                SWRevisionDevice = 0;
                CephArm = 0;
                ScintillatorTypeLong = 0;
                Type = DEVICE_TYPE.DEVICE_TYPE_NOT_AVAILABLE;
            }
        }

        public class ImageType
        {
            public string TakeDate { get; set; }
            public string TakeTime { get; set; }

            /// <summary>
            /// ProgramNr and the other IMAGE fields with a Long suffix follow the same pattern: the
            /// long is what the XML holds, and the matching XmlIgnore property is a read-only typed
            /// view.
            /// </summary>
            [XmlElement("ProgramNr")]
            public long ProgramNrLong { get; set; }
            [XmlIgnore]
            public P2K_EO_FCTID_TYPE ProgramNr
            {
                // Casting to uint keeps only the low 32 bits, so -1 and 4294967295 in the XML both
                // give the same enum value.
                get { return (P2K_EO_FCTID_TYPE)((uint)ProgramNrLong); }
            }

            [XmlElement("PreselProgramNr")]
            public long PreselProgramNrLong { get; set; }
            [XmlIgnore]
            public P2K_EO_FCTID_TYPE PreselProgramNr
            {
                get { return (P2K_EO_FCTID_TYPE)((uint)PreselProgramNrLong); }
            }

            public long NrOfPartialImages { get; set; }
            public long DarkCurrentRows { get; set; }
            public long TrailingRows { get; set; }
            public long GeoCalibId { get; set; }
            public long KV { get; set; }
            public long MA { get; set; }

            [XmlElement("KvIncrease")]
            public long KvIncreaseLong { get; set; }
            [XmlIgnore]
            public P2K_EO_FCTID_TYPE KvIncrease
            {
                get { return (P2K_EO_FCTID_TYPE)((uint)KvIncreaseLong); }
            }

            public long Pulsewidth { get; set; }

            [XmlElement("ResolutionMode")]
            public long ResolutionModeLong { get; set; }
            [XmlIgnore]
            public P2K_EO_FCTID_TYPE ResolutionMode
            {
                get { return (P2K_EO_FCTID_TYPE)(uint)ResolutionModeLong; }
            }
            public long SequenceID { get; set; }

            [XmlElement("Technology")]
            public long TechnologyLong { get; set; }
            [XmlIgnore]
            public DEVICE_TECHNOLOGY_DESCRIPTION Technology
            {
                // Maps one fixed range of six raw values to named members by their offset, and
                // casts every other value directly.
                get
                {
                    long rawTechnology = TechnologyLong;
                    // Only 16777456 through 16777461 take the mapped path. The default of
                    // uint.MaxValue is outside that range.
                    if ((rawTechnology >= 16777456L) && (rawTechnology <= 16777461L))
                    {
                        // For example, a raw value of 16777459 has offset 3 and returns
                        // P2K_CEPH_TECHNOLOGY_FIRST.
                        switch (rawTechnology - 16777456L)
                        {
                            case 0: return DEVICE_TECHNOLOGY_DESCRIPTION.P2K_PAN_TECHNOLOGY_FIRST;
                            case 1: return DEVICE_TECHNOLOGY_DESCRIPTION.P2K_PAN_TECHNOLOGY_FP_HAMAMATSU_TYPE1;
                            case 2: return DEVICE_TECHNOLOGY_DESCRIPTION.P2K_VOL3D_TECHNOLOGY_FIRST;
                            case 3: return DEVICE_TECHNOLOGY_DESCRIPTION.P2K_CEPH_TECHNOLOGY_FIRST;
                            case 4: return DEVICE_TECHNOLOGY_DESCRIPTION.P2K_CEPH_RIGHT_FROM_TDI_SHIFT_SENSOR;
                            case 5: return DEVICE_TECHNOLOGY_DESCRIPTION.P2K_PAN_TECHNOLOGY_SPCS_TYPE1;
                        }
                    }
                    // Any value outside the range is cast from the full long, not through uint as
                    // the other IMAGE views are.
                    return (DEVICE_TECHNOLOGY_DESCRIPTION)TechnologyLong;
                }
            }

            [XmlElement("ScanSpeed")]
            public long ScanSpeedLong { get; set; }
            [XmlIgnore]
            public P2K_EO_FCTID_TYPE ScanSpeed
            {
                get { return (P2K_EO_FCTID_TYPE)((uint)ScanSpeedLong); }
            }

            [XmlElement("PixelBinning")]
            public long PixelBinningLong { get; set; }
            [XmlIgnore]
            public P2K_EO_FCTID_TYPE PixelBinning
            {
                get { return (P2K_EO_FCTID_TYPE)((uint)PixelBinningLong); }
            }

            [XmlElement("FaceScan")]
            public long FaceScanLong { get; set; }
            [XmlIgnore]
            public P2K_EO_FCTID_TYPE FaceScan
            {
                get { return (P2K_EO_FCTID_TYPE)((uint)FaceScanLong); }
            }

            [XmlElement("DemoMode")]
            public long DemoModeLong { get; set; }
            [XmlIgnore]
            public P2K_EO_FCTID_TYPE DemoMode
            {
                get { return (P2K_EO_FCTID_TYPE)((uint)DemoModeLong); }
            }

            [XmlElement("TmAngle")]
            public long TmAngleLong { get; set; }
            [XmlIgnore]
            public P2K_EO_FCTID_TYPE TmAngle
            {
                get { return (P2K_EO_FCTID_TYPE)((uint)TmAngleLong); }
            }
            [XmlElement("RecordingKind")]
            public long RecordingKindLong { get; set; }
            [XmlIgnore]
            public P2K_EO_FCTID_TYPE RecordingKind
            {
                get { return (P2K_EO_FCTID_TYPE)((uint)RecordingKindLong); }
            }
            /// <summary>
            /// The attribute names the element the same as the property, so it changes nothing in
            /// the XML.
            /// </summary>
            [XmlElement("PixelWidth")]
            public long PixelWidth { get; set; }
            [XmlElement("PixelHeight")]
            public long PixelHeight { get; set; }
            [XmlElement("FrameWidth")]
            public long FrameWidth { get; set; }
            [XmlElement("FrameHeight")]
            public long FrameHeight { get; set; }

            /// <summary>
            /// Plain numbers start at 0, while every field behind a typed enum view starts at
            /// uint.MaxValue. This means an element missing from the XML reads back as 4294967295
            /// and not as 0.
            /// </summary>
            public ImageType()
            {
                TakeDate = "";
                TakeTime = "";
                // Stored in a long, uint.MaxValue stays positive, and the ProgramNr view casts it
                // back to the all-ones 32-bit value.
                ProgramNrLong = uint.MaxValue;
                NrOfPartialImages = 0;
                DarkCurrentRows = 0;
                TrailingRows = 0;
                GeoCalibId = 0;
                KV = 0;
                MA = 0;
                KvIncreaseLong = uint.MaxValue;
                Pulsewidth = 0;
                ResolutionModeLong = uint.MaxValue;
                SequenceID = 0;
                TechnologyLong = uint.MaxValue;
                ScanSpeedLong = uint.MaxValue;
                PixelBinningLong = uint.MaxValue;
                FaceScanLong = uint.MaxValue;
                DemoModeLong = uint.MaxValue;
                TmAngleLong = uint.MaxValue;
                RecordingKindLong = uint.MaxValue;
                PixelWidth = 0;
                PixelHeight = 0;
                FrameWidth = 0;
                FrameHeight = 0;
            }
        }

        /// <summary>
        /// The POSITION section mixes plain long positions and offsets with long fields that carry
        /// P2K_EO_FCTID_TYPE views cast through uint.
        /// </summary>
        public class PositionType
        {
            public long FrhdPosition { get; set; }
            public long TmplPosition { get; set; }
            public long TripodPosition { get; set; }
            public long PanRoiShiftOffset { get; set; }
            public long TripodPosNormalized { get; set; }

            [XmlElement("JawShape")]
            public long JawShapeLong { get; set; }
            [XmlIgnore]
            public P2K_EO_FCTID_TYPE JawShape
            {
                get { return (P2K_EO_FCTID_TYPE)((uint)JawShapeLong); }
            }
            [XmlElement("JawSize")]
            public long JawSizeLong { get; set; }
            [XmlIgnore]
            public P2K_EO_FCTID_TYPE JawSize
            {
                get { return (P2K_EO_FCTID_TYPE)((uint)JawSizeLong); }
            }

            [XmlElement("JawRegion")]
            public long JawRegionLong { get; set; }
            [XmlIgnore]
            public P2K_EO_FCTID_TYPE JawRegion
            {
                get { return (P2K_EO_FCTID_TYPE)((uint)JawRegionLong); }
            }
            [XmlElement("Anomaly")]
            public long AnomalyLong { get; set; }
            [XmlIgnore]
            public P2K_EO_FCTID_TYPE Anomaly
            {
                get { return (P2K_EO_FCTID_TYPE)((uint)AnomalyLong); }
            }
            [XmlElement("RotationCenter")]
            public long RotationCenterLong { get; set; }
            [XmlIgnore]
            public P2K_EO_FCTID_TYPE RotationCenter
            {
                get { return (P2K_EO_FCTID_TYPE)((uint)RotationCenterLong); }
            }
            [XmlElement("VolumeArea")]
            public long VolumeAreaLong { get; set; }
            [XmlIgnore]
            public P2K_EO_FCTID_TYPE VolumeArea
            {
                get { return (P2K_EO_FCTID_TYPE)((uint)VolumeAreaLong); }
            }

            /// <summary>
            /// Positions start at 0 and enum-backed fields start at uint.MaxValue, the same split
            /// as in ImageType.
            /// </summary>
            public PositionType()
            {
                FrhdPosition = 0;
                TmplPosition = 0;
                TripodPosition = 0;
                PanRoiShiftOffset = 0;
                TripodPosNormalized = 0;
                JawShapeLong = uint.MaxValue;
                JawSizeLong = uint.MaxValue;
                JawRegionLong = uint.MaxValue;
                AnomalyLong = uint.MaxValue;
                RotationCenterLong = uint.MaxValue;
                VolumeAreaLong = uint.MaxValue;
            }
        }

        /// <summary>
        /// Only FilterType has an enum view. Every other collimator, filter and offset value is a
        /// plain long.
        /// </summary>
        public class DiaphragmType
        {
            [XmlElement("FilterType")]
            public long FilterTypeLong { get; set; }
            [XmlIgnore]
            public P2K_EO_FCTID_TYPE FilterType
            {
                get { return (P2K_EO_FCTID_TYPE)((uint)FilterTypeLong); }
            }
            public long CollLeftPos { get; set; }
            public long CollRightPos { get; set; }
            public long CollUpperPos { get; set; }
            public long CollLowerPos { get; set; }
            public long FilterPos { get; set; }
            public long TurnUnitPos { get; set; }
            public long CollShiftOffsHor { get; set; }
            public long CollShiftOffsVer { get; set; }
            public long CollOpenOffsHor { get; set; }
            public long CollOpenOffsVer { get; set; }
            public long CollOffsetFilter { get; set; }
            public long CollOffsetTurnUnit { get; set; }
            public long OffsetCephSensor { get; set; }
            public long OffsetCephSecDiaphragm { get; set; }
            public long CollNomLeftPos { get; set; }
            public long CollNomRightPos { get; set; }
            public long CollNomUpperPos { get; set; }
            public long CollNomLowerPos { get; set; }
            /// <summary>
            /// FilterTypeLong starts at uint.MaxValue and all other values start at 0.
            /// </summary>
            public DiaphragmType()
            {
                FilterTypeLong = uint.MaxValue;
                CollLeftPos = 0;
                CollRightPos = 0;
                CollUpperPos = 0;
                CollLowerPos = 0;
                FilterPos = 0;
                TurnUnitPos = 0;
                CollShiftOffsHor = 0;
                CollShiftOffsVer = 0;
                CollOpenOffsHor = 0;
                CollOpenOffsVer = 0;
                CollOffsetFilter = 0;
                CollOffsetTurnUnit = 0;
                OffsetCephSensor = 0;
                OffsetCephSecDiaphragm = 0;
                CollNomLeftPos = 0;
                CollNomRightPos = 0;
                CollNomUpperPos = 0;
                CollNomLowerPos = 0;
            }
        }

        public class AdjustmentType
        {
            /// <summary>
            /// An enum property that XmlSerializer writes by member name. It starts at
            /// P2K_EO_ADJCALIB_INVALID.
            /// </summary>
            [XmlElement("AdjustParamKind")]
            public DEVICE_ADJUSTMENT AdjustParamKind { get; set; }
            public AdjustmentType()
            {
                AdjustParamKind = DEVICE_ADJUSTMENT.P2K_EO_ADJCALIB_INVALID;
            }
        }
    }
}
