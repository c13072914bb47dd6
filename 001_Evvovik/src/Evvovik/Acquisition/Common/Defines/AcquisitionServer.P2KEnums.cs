using System.Xml.Serialization;

namespace Evvovik.Acquisition.Common.Defines
{
  /// <summary>
  /// Values are fixed numeric codes shared with the device side, so never renumber an existing
  /// member. The numbering has gaps (45, 47, 48, 56, 58, 61 to 69 are unused), so a new mode must
  /// not reuse a neighbour's value by accident.
  /// </summary>
  public enum P2K_RECORDING_MODE
  {
    P2K_RECORDING_MODE_DEMONSTRATION = 0,     // Testbild, für Design-Studie
    P2K_RECORDING_MODE_QUALITY = 1,           // im Quality Modus können auch Slots ohne SV justiert werden
    P2K_RECORDING_MODE_SRV_ADJUSTMENT1 = 2,   // ist definiert in nv_calib.h
    P2K_RECORDING_MODE_SRV_ADJUSTMENT2 = 3,
    P2K_RECORDING_MODE_SRV_ADJUSTMENT3 = 4,
    P2K_RECORDING_MODE_SRV_FF = 5,            // Filmfilter-Messung
    P2K_RECORDING_MODE_SRV_SPV = 6,           // Steps with Pulsed Voltage
    P2K_RECORDING_MODE_SRV_TRACK = 7,         // Testbild mit automatischer Nummerierung
    P2K_RECORDING_MODE_SRV_TESTIMAGE = 8,     // für die Bildqualitäts-Bewertung wird ein Testbild im NV_RAM abgelegt
    P2K_RECORDING_MODE_TEST = 9,              // allgemeiner Testmodus zur Evaluierung; Test über MCC wird der Fehlercode F071 remanent gesetzt. (2003/02/17)
    P2K_RECORDING_MODE_XRAY = 10,             // Einzelaufnahme im Timemodus (14DK_Dream)
    P2K_RECORDING_MODE_SRV_FF1 = 11,          // DX1-Set: Slot1-Filmfilter-Messung; NV_CALIB_ORDER_PERMANENT == 1
    P2K_RECORDING_MODE_SRV_FF2 = 12,          // DX1-Set: Slot2-Filmfilter-Messung; NV_CALIB_ORDER_PERMANENT == 1
    P2K_RECORDING_MODE_SRV_FF3 = 13,          // DX1-Set: Slot3-Filmfilter-Messung; NV_CALIB_ORDER_PERMANENT == 1
    P2K_RECORDING_MODE_SRV_ADJUSTMENT4 = 14,  // Bleimarkierungen werden erkannt und in xi,M_Mask.pcx abgelegt (notw. für CDR)
    P2K_RECORDING_MODE_SRV_SPECIAL_XRAY = 15, // Einzelaufnahme im Service bei speziellen Parametern (xVersion >= 1972); NV_CALIB_ORDER_PERMANENT == 2
    P2K_RECORDING_MODE_SRV_SPECIAL_TEST = 16, // Spezieller Testmodus in dem das iXray-Integrationsrouting kopiert wird fürEMC-Tests, 
                                              //  Test über MCC wird der Fehlercode F075 remanent gesetzt. (2003/02/17); NV_CALIB_ORDER_PERMANENT == 2
    P2K_RECORDING_MODE_SRV_SPECIAL_DIAPHRAGM = 17,	// Einstellen der Blendenklappe (2008-01-25)

    P2K_RECORDING_MODE_CB_DIAPHRAGM = 18,						// 3D: diaphragm center setting
    P2K_RECORDING_MODE_CB_DOSE = 19,								// 3D: dose
    P2K_RECORDING_MODE_CB_IRIS = 20,								// 3D: iris (Irisblenden verhalten - für Bildqualität)
    P2K_RECORDING_MODE_CB_SHADING = 21,							// 3D: shading
    P2K_RECORDING_MODE_CB_DISTORTION = 22,					// 3D: distortion
    P2K_RECORDING_MODE_CB_GEOMETRY = 23,						// 3D: geometry
    P2K_RECORDING_MODE_CB_2D = 24,									// 3D: 2d test
    P2K_RECORDING_MODE_CB_3D = 25,									// 3D: 3d test
    P2K_RECORDING_MODE_CB_BLEMISH_MAP = 26,					// 3D: Bleimarkierungen
    P2K_RECORDING_MODE_CB_TEST_CCD = 27,						// 3D: CCD-Test
    P2K_RECORDING_MODE_CB_TEST_FPGA = 28,						// 3D: DarkFPGA-Test
    P2K_RECORDING_MODE_CB_TEST_DARK = 29,						// 3D: Dark-Test
    P2K_RECORDING_MODE_CB_TEST_DX89 = 30,						// 3D: Dark to DX89 test
    P2K_RECORDING_MODE_CB_SPECIAL_XRAY = 31,				// 3D: Special Röntgenaufnahme in Service
    P2K_RECORDING_MODE_CB_XRAY_TEST = 32,						// 3D: Röntgenaufnahme mit Testebene
    P2K_RECORDING_MODE_CB_SENSOR = 33,						  // Sensorbildmessung

    P2K_RECORDING_MODE_IO3_SRV_ACCEPTANCE = 34,				        // IO3: SSA ( 2014/11/11)
    P2K_RECORDING_MODE_IO3_SRV_STABILITY = 35,				          // IO3: SST ( 2014/11/11)
    P2K_RECORDING_MODE_IO3_SRV_TEST_DX1_SLOT1 = 36,			        // IO3: S1T ( 2014/11/11)
    P2K_RECORDING_MODE_IO3_SRV_TEST_SENSOR_SLOT1 = 37,		      // IO3: S1S ( 2014/11/11)
    P2K_RECORDING_MODE_IO3_SRV_TEST_DX1_SLOT2 = 38,			        // IO3: S2T ( 2014/11/11)
    P2K_RECORDING_MODE_IO3_SRV_TEST_SENSOR_SLOT2 = 39,		      // IO3: S2S ( 2014/11/11)
    P2K_RECORDING_MODE_IO3_SRV_SERVICE = 40,				            // IO3: Serviceaufnahmen (2014/11/11)

    P2K_RECORDING_MODE_CB_SHADING_PLUS = 41,				            // 3D: Shading Plus Order in service

    P2K_RECORDING_MODE_3D_ADJUST_SENSOR = 42,                   // 3D: PoC Sensor Justage zur Bildgrössenanpassung
    P2K_RECORDING_MODE_3D_ADJUST_DIAPHRAGM = 43,                // 3D: PoC Spiegelblendenjustage zur Bildgrössenanpassung
    P2K_RECORDING_MODE_3D_SHADING = 44,                         // 3D: Shading Bilder aufnehmen
    /// <summary>
    /// The value 45 is skipped here, so the 3D block is not contiguous and range checks over it
    /// cannot assume every number in between is a defined mode.
    /// </summary>
    P2K_RECORDING_MODE_3D_GEOMETRIC  = 46,                      // 3D: Erzeugen der Geometrie-Daten
    P2K_RECORDING_MODE_3D_TEST_DARK  = 49,                      // 3D: Darkste Bilder aufnehmen
    P2K_RECORDING_MODE_3D_TEST_FPGA = 50,                       // 3D: FPGA Alles Null Bilder aufnehmen
    P2K_RECORDING_MODE_3D_TEST_DX88 = 51,                       // 3D: Dark to DX88 (energometrische Eichung der Skala)
    P2K_RECORDING_MODE_3D_QUALITY = 52,                         // 3D: Bild Qualitytest
    P2K_RECORDING_MODE_3D_EMV_TEST = 53,                        // 3D: EMV im 3D-Modus
    P2K_RECORDING_MODE_3D_SRV_SPV = 54,                         // 3D: Loadcurve im 3D-Modus (in 3D xVersion >= 1734)
    P2K_RECORDING_MODE_3D_DOSE = 55,                            // 3D: Dosismessung im 3D-Modus
    P2K_RECORDING_MODE_3D_CONTROL_DIAPHRAGM = 57,               // 3D: Spiegelblenden-Kontrolle in 3D

    /// <summary>
    /// Holes at 56 and 58 around this member mean casting an arbitrary int in this range may yield
    /// an undefined value that Enum.IsDefined would reject.
    /// </summary>
    P2K_RECORDING_MODE_3D_OPEN_DIAPHRAGM = 59,                  // 3D: all diaphragms open

    P2K_RECORDING_MODE_CB_EMV_TEST = 60,						            // 3D: EMV im 3D-Modus - Serenade/2817

    /// <summary>
    /// Video modes start at 70 after a gap from 60, so code that loops up to
    /// P2K_RECORDING_MODE_LAST must skip undefined values.
    /// </summary>
    P2K_RECORDING_MODE_XRAY_VIDEO = 70,                         // Einzelaufnahme im Timemodus (Ceph)
    P2K_RECORDING_MODE_VIDEO = 71,                              // Intraoralröntgenvideoaufnahme im Timemodus

    P2K_RECORDING_MODE_DVT_3D_QUALITY_ST1 = 72,                 // DVT Schichtbilder
    P2K_RECORDING_MODE_DVT_DOSE_ST1 = 73,                       // DVT Dosismessung
    P2K_RECORDING_MODE_3D_CONTROL_DIAPHRAGM_ST1  = 74,          // DVT: Spiegelblenden-Kontrolle in 3D

    /// <summary>
    /// Acts as an upper bound sentinel rather than a real mode; keep it greater than every real
    /// member when adding modes.
    /// </summary>
    P2K_RECORDING_MODE_LAST = 75               // last element of recording modes
  };
  /// <summary>
  /// Record kinds are numbered 0 to 9 without gaps, and P2K_RECORD_KIND_LAST equals the count of
  /// real kinds, so it can size lookup tables.
  /// </summary>
  public enum P2K_RECORD_KIND
  {
    P2K_RECORD_KIND_NONE = 0,
    P2K_RECORD_KIND_PAN = 1,						 // Panoramaschichtaufnahme
    P2K_RECORD_KIND_CEPH = 2,						 // Kephalometer
    P2K_RECORD_KIND_TSA = 3,						  // Zahnfilmaufnahme
    P2K_RECORD_KIND_LS = 4,						   // Lateral Skull (Lateralaufnahme des Schaedels)
    P2K_RECORD_KIND_VIDEO = 5,					 // Videoframes (Intraoral Videoröntgen)
    P2K_RECORD_KIND_CB_VOLUME = 6,			 // 3D Ganzvolumen-Aufnahme
    P2K_RECORD_KIND_CB_HAND = 7,				 // 3D Handwurzelaufnahme
    P2K_RECORD_KIND_NO_PRESEL = 8,			 // 3D NO_PRESEL
    P2K_RECORD_KIND_OP_VOLUME = 9,			 // 3D Compact Volume
    P2K_RECORD_KIND_LAST = 10
  };
  /// <summary>
  /// Backed by long, so casts from int codes need an explicit conversion; SCI_LAST implicitly
  /// becomes 16, one past the last real scintillator.
  /// </summary>
  public enum P2K_SCINTILLATOR_TYP : long
  {
    SCI_NO_ENTRY = 0,													// Scintillator Untyp noch nicht eingetragen
    SCI_PC_1 = 1,															// Scintillator für Minitest s.o.
    SCI_PC_2 = 2,															// Scintillator für Thalestest s.o.
    SCI_PC_3 = 3,															// Scintillator für Siementest s.o.
    SCI_PC_4 = 4,															// Scintillator für Minitest ohne Schraubenköpfe
    SCI_PC_5 = 5,															// Scintillator für Siementest ohne Schraubenköpfe
    SCI_TSA_1 = 6,														// TSA Scintillator Thalestest
    SCI_TSA_2 = 7,														// TSA Scintillator Siemenstest
    SCI_TSA_3 = 8,														// TSA Scintillator Minitest
    SCI_TSA_4 = 9,														// TSA Scintillator Siementest ohne Schraubenkoepfe
    SCI_TSA_5 = 10,														// TSA Scintillator Minitest ohne Schraubenkoepfe
    SCI_PC_6 = 11,														// Flatpanel Sensor Tastatest
    SCI_PC_7 = 12,														// Flatpanel Sensor Thalestest
    SCI_PC_8 = 13,														// Flatpanel Sensor Siementest mit Schraubenkoepfen
    SCI_PC_9 = 14,														// Flatpanel Sensor Minitest mit Schraubenkoepfen
    SCI_PC_10 = 15,														// Flatpanel Sensor Minitest ohne Schraubenkoepfe
    SCI_LAST
  };
  /// <summary>
  /// Backed by long; P2K_SENSOR_TYPE_LAST implicitly takes 21 and marks the end of the range, not a
  /// sensor.
  /// </summary>
  public enum P2K_SENSOR_TYPE : long
  {
    P2K_SENSOR_NULL                = 0,  //Interner Sensor-No-Entry                                       
    P2K_SENSOR_PAN                 = 1,  //Panorama (dig.) Luftsensor                                        
    P2K_SENSOR_PAN_CEPH            = 2,  //Panorama/Ceph (dig)                                             
    P2K_SENSOR_PAN_CEPH_TSA        = 3,  //Panorama/Ceph (dig) + TSA (dig)                                 
    P2K_SENSOR_PAN_TSA             = 4,  //Panorama (dig.) + TSA (dig.)                                      
    P2K_SENSOR_TSA                 = 5,  //TSA (dig.)                                                        
    P2K_SENSOR_CB_BV_THALES        = 6,  //CB Bildverstaerker Sensor (Iso-Center-CPC, Thales)                
    P2K_SENSOR_CB_BV_SIEMENS       = 7,  //CB Bildverstaerker Sensor (Iso-Center-CPC, Siemens)               
    P2K_SENSOR_CB_BV_FLATPANEL     = 8,  //CB Bildverstaerker Sensor (Iso-Center-CPC, Siemens Sensoren)      
    P2K_SENSOR_XG_FP_HAMAMATSU     = 9,  //Siemens Sensor Ersatz. S7130 (Iso-Center-CPC, Hamamatsu Sensoren
    P2K_SENSOR_CB_BV_SIEMENS_II        =10, //Variante mit Grundflaeche Siemens Sensoren                      
    P2K_SENSOR_EO_FP_HAMAMATSU         =11, //EO Hamamatsu                                                     
	  P2K_SENSOR_EO_FF_AJATSNAP150       =12, //EO Snap150 AJAT                                                     
    P2K_SENSOR_EO_FF_SIRONAPCS         =13, //EO EcoPC 17x13 S6490EF Evvovik Variante                            
    P2K_SENSOR_EVVOVIK_CTSP             =14, //TSA 17x13 S6490EF Evvovik Variante                                
    P2K_SENSOR_EVVOVIK_CTSC             =15, //Ceph 17x13 S6490EF Evvovik Variante                               
    P2K_SENSOR_EO_FP_HAMAMATSU_LFOV    =16, //Large FOV Hamatsu (alt S7136 DO_N)                                
    P2K_SENSOR_EO_FP_HAMAMATSU_V1      =17, //Pan Sensor Hamamatsu (DK_Dream MOS Sensor)                       
    P2K_SENSOR_EO_HPCS_PAN             =18, //HPCS PAN Triple Slot DIPLOMAT // 2K_IO3                          
    P2K_SENSOR_EO_HPCS_CEPH            =19, //HPCS CEPH Triple Slot DIPLOMAT // 2K_IO3                         
    P2K_SENSOR_EO_GENERIC_3D           =20, //Generic 3D Sensor (generated with GenericSensorCreator          
    P2K_SENSOR_TYPE_LAST
  };

  /// <summary>
  /// P2K_TERMINATION_STATE_LAST implicitly becomes 3 and is a bound only, never a real termination
  /// result.
  /// </summary>
  public enum P2K_TAKE_TERMINATION_STATE : long
  {
    P2K_TERMINATION_OK = 0,           // Aufnahme wurde ohne Fehler beendet
    P2K_TERMINATION_USER_BREAK = 1,   // Aufnahme wurde vom Benutzer abgebrochen
    P2K_TERMINATION_ERROR = 2,        // Aufnahme wurde aufgrund eines Fehlers abgebrochen
    P2K_TERMINATION_STATE_LAST
  }

  /// <summary>
  /// Speeds start at 1, so the default value 0 of this enum is not a named speed; an uninitialised
  /// field reads as undefined.
  /// </summary>
  public enum P2K_SCAN_SPEED
  {
    P2K_SCAN_SPEED_NORMAL = 1,  //normal
    P2K_SCAN_SPEED_FAST = 2,    //fast
    P2K_SCAN_SPEED_NO_PRESEL = 3,    //no presel
    P2K_SCAN_SPEED_LAST
  };

  /// <summary>
  /// P2K_TECHNOLOGY_NONE is 0 so a default-initialised value means the technology is still unset.
  /// </summary>
  public enum P2K_TECHNOLOGY
  {
    P2K_TECHNOLOGY_NONE = 0,										// Technologie ist noch undefiniert
    P2K_TECHNOLOGY_PAN_AJAT_TYPE1 = 1,							// Panorama, Xs150 Sensor (PC,300mm breit, 105 µm Pixelgroesse)
    P2K_TECHNOLOGY_PAN_FP_HAMAMATSU_TYPE1 = 2,					// Panorama, Hamamatsu Flatpannel, 127.5mm breit, 92 µm Pixelgrösse
    P2K_TECHNOLOGY_3D_FP_HAMAMATSU_TYPE1 = 3,						// 3D, Hamamatsu Flatpannel type 1, 127.2mm breit, 98 µm Pixelgrösse
    P2K_TECHNOLOGY_CEPH_L_TDI_SHIFT_SENSOR = 4,		// Ceph, linksseitiger Sensor mit einer Länge von 380 mm. Mit Charge-Shift-Betrieb
    P2K_TECHNOLOGY_CEPH_R_TDI_SHIFT_SENSOR = 5,		// Ceph, rechtsseitiger Sensor mit einer Länge von 380 mm. Mit Charge-Shift-Betrieb
    P2K_TECHNOLOGY_LAST
  };
}
