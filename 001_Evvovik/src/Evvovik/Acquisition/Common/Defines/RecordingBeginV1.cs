/*
 * Maps an XML document with root IMAGEDESCRIPTION onto five nested sections: GENERAL, DEVICE,
 * IMAGE, POSITION and DIAPHRAGM. The root constructor creates every section, and each section
 * constructor sets its strings to empty and its numbers to zero or a fixed starting value.
 * XmlSerializer builds objects through these parameterless constructors and then sets only the
 * elements present in the input, so elements missing from the XML keep those starting values.
 * Sensor and scintillator types are stored as raw longs, with enum views on top that are not
 * serialized.
 */
using System;
using System.Xml.Serialization;

namespace Evvovik.Acquisition.Common.Defines
{
    [XmlRoot("IMAGEDESCRIPTION")]
    public class RecordingBeginV1
    {
        /// <summary>
        /// Holds the type's full name, given by Type.ToString, typed as object.
        /// </summary>
        public static readonly object METADATA_KEY = typeof(RecordingBeginV1).ToString();

        /// <summary>
        /// Version is not set in the constructor, so it stays null and XmlSerializer leaves it out
        /// unless assigned.
        /// </summary>
        public string Version { get; set; }

        [XmlElement("GENERAL")]
        public GeneralType General { get; set; }
        /// <summary>
        /// Properties without an attribute are written under their own names, so renaming one
        /// changes the XML element name.
        /// </summary>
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
            /// Strings start empty rather than null, so they are written as empty elements instead
            /// of being left out.
            /// </summary>
            public GeneralType()
            {
                SessionID = String.Empty;
                OrderID = String.Empty;
                PatientGUID = String.Empty;
                PatientIntID = default(long);
                Doctor = String.Empty;
                CardID = String.Empty;
                DBID = String.Empty;
                PCName = String.Empty;
                Indication = String.Empty;
                WeekOfPregnancy = default(int);
            }
        }

        [XmlElement("DEVICE")]
        public DeviceType Device { get; set; }
        public class DeviceType
        {
            public string DeviceSerialNo { get; set; }
            public string SensorSerialNo { get; set; }

            /// <summary>
            /// The raw number is what travels in the SensorType element; the enum property below
            /// only reads it.
            /// </summary>
            [XmlElement("SensorType")]
            public long SensorTypeLong { get; set; }

            /// <summary>
            /// The cast checks nothing, so a number with no named member comes through unchanged as
            /// an enum value.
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

            [XmlElement("ScintillatorType")]
            public long ScintillatorTypeLong { get; set; }

            /// <summary>
            /// Marked ignored, so the element name ScintillatorType belongs only to the raw long
            /// above.
            /// </summary>
            [XmlIgnore]
            public P2K_SCINTILLATOR_TYP ScintillatorType
            {
                get { return (P2K_SCINTILLATOR_TYP)ScintillatorTypeLong; }
            }

            public DeviceType()
            {
                DeviceSerialNo = String.Empty;
                SensorSerialNo = String.Empty;
                SensorTypeLong = default(long);
                SingleTankSerialNo = String.Empty;
                TubeSerialNo = String.Empty;
                TubeType = default(long);
                HWVersionSensor = default(long);
                HWRevisionSensor = default(long);
                SWVersionSensor = default(long);
                SWRevisionSensor = default(long);
                FWVersionSensor = default(long);
                FWRevisionSensor = default(long);
                SWVersionDevice = default(long);
                SWRevisionDevice = default(long);
                CephArm = default(long);
                ScintillatorTypeLong = default(long);
            }
        }

        [XmlElement("IMAGE")]
        public ImageType Image { get; set; }
        public class ImageType
        {
            /// <summary>
            /// Date and time are kept as text exactly as read, with no parsing or format check.
            /// </summary>
            public string TakeDate { get; set; }
            public string TakeTime { get; set; }

            [XmlElement("ProgramNr")]
            public long ProgramNr { get; set; }

            public long NrOfPartialImages { get; set; }
            public long DarkCurrentRows { get; set; }
            public long TrailingRows { get; set; }
            public long GeoCalibId { get; set; }
            public long KV { get; set; }
            public long MA { get; set; }

            [XmlElement("KvIncrease")]
            public long KvIncrease { get; set; }

            /// <summary>
            /// Ignored by the serializer, so it is never written and stays zero after
            /// deserialization unless code sets it.
            /// </summary>
            [XmlIgnore]
            public long Pulsewidth { get; set; }

            [XmlElement("SequenceID")]
            public long SequenceID { get; set; }

            [XmlElement("Technology")]
            public long Technology { get; set; }

            [XmlElement("ScanSpeed")]
            public long ScanSpeed { get; set; }

            [XmlElement("PixelBinning")]
            public long PixelBinning { get; set; }

            [XmlElement("FaceScan")]
            public long FaceScan { get; set; }

            [XmlElement("DemoMode")]
            public long DemoMode { get; set; }

            [XmlElement("RecordingKind")]
            public long RecordingKind { get; set; }

            [XmlElement("TerminationState")]
            public long TerminationState { get; set; }

            [XmlElement("XrayDuration")]
            public long XrayDuration { get; set; }

            [XmlElement("TotalDose")]
            public long TotalDose { get; set; }

            [XmlElement("DoseAreaProduct")]
            public long DoseAreaProduct { get; set; }

            public long CRCErrorCount { get; set; }

            /// <summary>
            /// Most numbers start at zero, but ScanSpeed, PixelBinning and TerminationState start
            /// at the fixed values below, which survive when the input lacks those elements.
            /// </summary>
            public ImageType()
            {
                TakeDate = String.Empty;
                TakeTime = String.Empty;
                ProgramNr = default(long);
                NrOfPartialImages = default(long);
                DarkCurrentRows = default(long);
                TrailingRows = default(long);
                GeoCalibId = default(long);
                KV = default(long);
                MA = default(long);
                KvIncrease = default(long);
                SequenceID = default(long);
                Technology = default(long);
                ScanSpeed = 1L;
                PixelBinning = 11L;
                DemoMode = default(long);
                RecordingKind = default(long);
                TerminationState = 2L;
                XrayDuration = default(long);
                TotalDose = default(long);
                DoseAreaProduct = default(long);
                CRCErrorCount = default(long);
            }
        }

        [XmlElement("POSITION")]
        public PositionType Position { get; set; }
        public class PositionType
        {
            public long FrhdPosition { get; set; }
            public long TmplPosition { get; set; }
            public long TripodPosition { get; set; }
            public long PanRoiShiftOffset { get; set; }
            [XmlElement("JawShape")]
            public long JawShape { get; set; }
            
            [XmlElement("JawSize")]
            public long JawSize { get; set; }
            
            [XmlElement("JawRegion")]
            public long JawRegion { get; set; }
            
            [XmlElement("Anomaly")]
            public long Anomaly { get; set; }

            /// <summary>
            /// JawShape, JawSize, JawRegion and Anomaly start at fixed nonzero values, which are
            /// kept when the input omits them.
            /// </summary>
            public PositionType()
            {
                FrhdPosition = default(long);
                TmplPosition = default(long);
                TripodPosition = default(long);
                PanRoiShiftOffset = default(long);
                JawShape = 3L;
                JawSize = 3L;
                JawRegion = 5L;
                Anomaly = 2L;
            }
        }

        [XmlElement("DIAPHRAGM")]
        public DiaphragmType Diaphragm { get; set; }
        public class DiaphragmType
        {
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

            /// <summary>
            /// Every collimator position and offset starts at zero, so a missing element reads as
            /// zero.
            /// </summary>
            public DiaphragmType()
            {
                CollLeftPos = default(long);
                CollRightPos = default(long);
                CollUpperPos = default(long);
                CollLowerPos = default(long);
                FilterPos = default(long);
                TurnUnitPos = default(long);
                CollShiftOffsHor = default(long);
                CollShiftOffsVer = default(long);
                CollOpenOffsHor = default(long);
                CollOpenOffsVer = default(long);
                CollOffsetFilter = default(long);
                CollOffsetTurnUnit = default(long);
                OffsetCephSensor = default(long);
                OffsetCephSecDiaphragm = default(long);
            }
        }

        /// <summary>
        /// Creating all five sections here means callers can set nested values right away, and
        /// serializing a new instance writes every section.
        /// </summary>
        public RecordingBeginV1()
        {
            General = new GeneralType();
            Device = new DeviceType();
            Image = new ImageType();
            Position = new PositionType();
            Diaphragm = new DiaphragmType();
        }
    }
}
