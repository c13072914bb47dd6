/*
 * Models image-recording metadata as an XML document whose root is IMAGEDESCRIPTION, with sections
 * GENERAL, DEVICE, IMAGE, POSITION and DIAPHRAGM held by nested classes. The outer constructor
 * creates every section, and each section constructor gives its members starting values, so a
 * freshly built object serializes all sections with those values. Enum-typed sensor and
 * scintillator kinds are stored as long numbers for XML and exposed through read-only, XML-ignored
 * cast properties.
 */
using System.Xml.Serialization;

namespace Evvovik.Acquisition.Common.Defines
{
    /// <summary>
    /// XmlRoot renames the document element to IMAGEDESCRIPTION; without it XmlSerializer would use
    /// the class name.
    /// </summary>
    [XmlRoot("IMAGEDESCRIPTION")]
	public class RecordingBeginV1
	{
		/// <summary>
		/// The key is the type's full name, "Evvovik.Acquisition.Common.Defines.RecordingBeginV1",
		/// fixed once when the type is initialized.
		/// </summary>
		public static readonly string METADATA_KEY = typeof (RecordingBeginV1).FullName;

        /// <summary>
        /// Version has no XmlElement attribute and is not set by the constructor, so it is written
        /// as element Version only once assigned.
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

        /// <summary>
        /// Creating all five sections here means none of them is null, so each is written as an
        /// element even when nothing was filled in.
        /// </summary>
        public RecordingBeginV1()
		{
            General = new GeneralType();
			Device = new DeviceType();
            Image = new ImageType();
            Position = new PositionType();
            Diaphragm = new DiaphragmType();
		}

		#region GENERAL

		public class GeneralType
		{
			/// <summary>
			/// Properties without XmlElement serialize under their own names, e.g. SessionID as
			/// element SessionID.
			/// </summary>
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

			public GeneralType()
			{
				//initialize properties that are strings to empty, so we
				// don't serialize them being NULL but empty string "" instead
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

		#endregion

		#region DEVICE

		public class DeviceType
		{
			public string DeviceSerialNo { get; set; }
			public string SensorSerialNo { get; set; }
            /// <summary>
            /// This number is what gets written to XML under the name SensorType; the SensorType
            /// property below is ignored by XmlSerializer and only casts this number.
            /// </summary>
            [XmlElement("SensorType")]
            public long SensorTypeLong { get; set; }
            [XmlIgnore]
            public P2K_SENSOR_TYPE SensorType
			{
			    get
                {
                    // The cast does not check that the number names a defined P2K_SENSOR_TYPE
                    // member; an unknown number yields an unnamed enum value.
                    return (P2K_SENSOR_TYPE)SensorTypeLong;
                }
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
            /// Same pattern as SensorType: the long is serialized as ScintillatorType and the enum
            /// view is read-only.
            /// </summary>
            [XmlElement("ScintillatorType")]
            public long ScintillatorTypeLong { get; set; }
            [XmlIgnore]
            public P2K_SCINTILLATOR_TYP ScintillatorType
            {
                get
                {
                    return (P2K_SCINTILLATOR_TYP)ScintillatorTypeLong;
                }

            }

			/// <summary>
			/// SWSubRevisionSensor is not assigned here and keeps the default 0 of long.
			/// </summary>
			public DeviceType()
			{
				// initialize strings to empty strings, so we
				// don't serialize them being NULL but empty string "" instead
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
			}
		}

		#endregion

		#region IMAGE

		public class ImageType
		{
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
			/// Pulsewidth is excluded from XML, so it is neither written nor read back.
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

			public ImageType()
			{
				//initialize strings to empty string, so we
				// don't serialize them being NULL but empty string "" instead
				TakeDate = "";
				TakeTime = "";
				ProgramNr = 0;
                NrOfPartialImages = 0;
                DarkCurrentRows = 0;
                TrailingRows = 0;

				GeoCalibId = 0;

				KV = 0;
				MA = 0;
				KvIncrease = 0;
				SequenceID = 0;
				Technology = 0;
                // ScanSpeed, PixelBinning and TerminationState are the only members of this
                // section that start non-zero, so a recording that never sets them writes 1, 11
                // and 2.
                ScanSpeed = 1;
                PixelBinning = 11;
			    DemoMode = 0;
                RecordingKind = 0;
			    TerminationState = 2;
                XrayDuration = 0;
                TotalDose = 0;
			    DoseAreaProduct = 0;
                CRCErrorCount = 0;
			}
		}

		#endregion

		#region POSITION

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

			public PositionType()
			{
				FrhdPosition = 0;
				TmplPosition = 0;
				TripodPosition = 0;

				PanRoiShiftOffset = 0;

				// JawShape, JawSize, JawRegion and Anomaly start at 3, 3, 5 and 2 while the other
				// positions start at 0; these values are written as they are unless changed.
				JawShape = 3;
				JawSize = 3;
				JawRegion = 5;
				Anomaly = 2;
			}
		}

		#endregion

		#region DIAPHRAGM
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

			public DiaphragmType()
			{
				// Every member of this section starts at 0, the same as long's default.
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
			}
		}
		#endregion
	}
}
