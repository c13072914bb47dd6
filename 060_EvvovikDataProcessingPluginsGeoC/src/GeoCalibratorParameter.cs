using Evvovik.Acquisition.Common.Defines;

using System;
using System.Xml.Serialization;

namespace Evvovik.DataProcessing.Plugins.GeoCalibrator
{
  /// <summary>
  /// XML serialization needs the public parameterless constructor, so the defaults there apply to
  /// any element missing from a stored file.
  /// </summary>
  [Serializable]
  [XmlRoot(ElementName = "Params")]
  public class GeoCalibratorParameter
  {
    public enum CalibrationMode
    {
      SENSOR_ADJUST = 0,
      DIAPHRAGM_ADJUST = 1,
      GEOMETRY_CALIB = 2
    }

    public enum GeoCoordinateSystem
    {
      UNKNOWN = 0,            // not used yet
      PhantomCoordinateSystem = 1,    // z-axis upside down, 0,0 at left behind
      DeviceCoordinateSystem = 2,     // device l/w system, x to exit, y to ground, 0,0 at left behind of topside 2D sensor
      DeviceCoordinateSystemZ = 3     // device l/w/h system, x to exit, y to ground, z to live towards 3D sensor, 0,0,0 at left behind of topside 3D and 2D sensor
    }

    public GeoCalibratorParameter()
    {
      CalibMode = CalibrationMode.GEOMETRY_CALIB;
      CoordinateSystem = GeoCoordinateSystem.DeviceCoordinateSystemZ;
    }

    /// <summary>
    /// Chains to the parameterless constructor, so the coordinate system is already
    /// DeviceCoordinateSystemZ before the mode is applied.
    /// </summary>
    public GeoCalibratorParameter(CalibrationMode calibMode) : this()
    {
      CalibMode = calibMode;

      if (calibMode == CalibrationMode.DIAPHRAGM_ADJUST
        || calibMode == CalibrationMode.SENSOR_ADJUST)
      {
        DiaphragmAdjustParams = new DiaphragmAdjustParameter();
      }
    }

    /// <summary>
    /// Any program number other than the sensor or diaphragm adjust functions falls back to
    /// geometry calibration, so an unknown number never throws.
    /// </summary>
    public GeoCalibratorParameter(P2K_EO_FCTID_TYPE programNr) : this()
    {
      switch (programNr)
      {
        case P2K_EO_FCTID_TYPE.P2K_EO_FCTID_SRVFCT_ADJUST_3D_SENSOR:
          CalibMode = CalibrationMode.SENSOR_ADJUST;
          break;
        case P2K_EO_FCTID_TYPE.P2K_EO_FCTID_SRVFCT_ADJUST_3D_DIAPHRAGM:
          CalibMode = CalibrationMode.DIAPHRAGM_ADJUST;
          break;
        default:
          CalibMode = CalibrationMode.GEOMETRY_CALIB;
          break;
      }

      CoordinateSystem = GeoCoordinateSystem.DeviceCoordinateSystemZ;

      // Only the two adjust modes get diaphragm parameters; for geometry calibration
      // DiaphragmAdjustParams stays null and callers must check it.
      if (CalibMode == CalibrationMode.DIAPHRAGM_ADJUST
        || CalibMode == CalibrationMode.SENSOR_ADJUST)
      {
        DiaphragmAdjustParams = new DiaphragmAdjustParameter();
      }
    }

    public CalibrationMode CalibMode { get; set; }
    public GeoCoordinateSystem CoordinateSystem { get; set; }
    public DiaphragmAdjustParameter DiaphragmAdjustParams { get; set; }

    public class DiaphragmAdjustParameter
    {
      public int ExpectedBorderLeft;
      public int ExpectedBorderTop;
      public int ExpectedBorderRight;
      public int ExpectedBorderBottom;
      /// <summary>
      /// Must stay below Quality0Threshold for the defaults to keep their order, 300 versus 16000.
      /// </summary>
      public int Quality1Threshold;       // Helligkeitsschwelle für "echte" helle Kanten im VBlur-Bild
      public int Quality0Threshold;       // Helligkeitsschwelle, um "dunkle" Zonen zu entreißen

      public DiaphragmAdjustParameter()
      {
        // Every expected border defaults to 10000, in the same units as the stored XML values.
        ExpectedBorderLeft = 10000;
        ExpectedBorderTop = 10000;
        ExpectedBorderRight = 10000;
        ExpectedBorderBottom = 10000;
        Quality1Threshold = 300;
        Quality0Threshold = 16000;
      }
    }
  }
}
