/*
 * Computes a bite-block pixel position inside the region of interest of a diaphragm-limited
 * panoramic image. GetEstimatedBiteblockOffset picks an offset from the ROI origin based on sensor
 * type, program type and jaw region. The two-argument constructor adds that offset to the ROI
 * origin. On each axis where the sum falls outside the ROI, it uses the ROI center instead.
 */
using Evvovik.Acquisition.Common.Defines;
using Evvovik.DataProcessing.Base.DataTypes;
using Evvovik.DataProcessing.Tools.CommonUtils;
using Evvovik.DataProcessing.Tools.RCUCommon;
using static Evvovik.DataProcessing.Tools.RCUCommon.CheckPreRequisites;

namespace Evvovik.DataProcessing.Plugins.FFPanAutofocusRCUInterop
{
  /// <summary>
  /// Mutable pair of pixel offsets measured from the ROI origin; GetEstimatedBiteblockOffset builds
  /// one and then overwrites single fields depending on the jaw region.
  /// </summary>
  public class BiteBlockDiaphragmOffset
  {
    public int X { get; set; }
    public int Y { get; set; }

    public override string ToString()
    {
      return string.Format("X={0}, Y={1}", X, Y);
    }
  }

  public class BiteBlockPosition
  {
    public int X { get; }
    public int Y { get; }

    /// <summary>
    /// Each axis is checked on its own, so one coordinate can keep its offset while the other falls
    /// back to the center. Example: Roi.X=100, Width=400, offset X=80 gives 180 and stays; offset
    /// X=600 gives 700, which is past EndX(), so X becomes 100+400/2=300.
    /// </summary>
    public BiteBlockPosition(DiaphragmLimitedAreaInReconstructedImagePX diaLimitedPanImageAreaPX, BiteBlockDiaphragmOffset biteblockOffset)
    {
      X = diaLimitedPanImageAreaPX.Roi.X + biteblockOffset.X;
      Y = diaLimitedPanImageAreaPX.Roi.Y + biteblockOffset.Y;
      if (X < diaLimitedPanImageAreaPX.Roi.X || X > diaLimitedPanImageAreaPX.Roi.EndX())
      {
        // Width/2 is integer division, so for odd widths the fallback center rounds down.
        X = diaLimitedPanImageAreaPX.Roi.X + diaLimitedPanImageAreaPX.Roi.Width / 2;
      }
      if (Y < diaLimitedPanImageAreaPX.Roi.Y || Y > diaLimitedPanImageAreaPX.Roi.EndY())
      {
        Y = diaLimitedPanImageAreaPX.Roi.Y + diaLimitedPanImageAreaPX.Roi.Height / 2;
      }
    }

    public override string ToString()
    {
      return string.Format("X={0}, Y={1}", X, Y);
    }

    /// <summary>
    /// Takes the coordinates exactly as given, with no check against any ROI.
    /// </summary>
    public BiteBlockPosition(int x, int y)
    {
      X = x;
      Y = y;
    }

    /// <summary>
    /// The horizontal offset starts at half the ROI width and the vertical offset at a per-sensor
    /// value. Each program type switch can override that vertical value. Unknown sensors keep 730
    /// vertical and a (80,50) edge offset, and unknown programs keep the sensor's value; both cases
    /// log a warning instead of failing.
    /// </summary>
    public static BiteBlockDiaphragmOffset GetEstimatedBiteblockOffset(P2K_SENSOR_TYPE sensorType, P2K_EO_FCTID_TYPE programType, P2K_EO_FCTID_TYPE jawRegion, DiaphragmLimitedAreaInReconstructedImagePX diaLimitedPanImageAreaPX)
    {
      int defaultOffsetX = diaLimitedPanImageAreaPX.Roi.Width / 2;

      // Base offsets are defined from the diaphragm's botton line and the middle of the diaphragm
      int     offsetFromBottomLine = 730;
      BiteBlockDiaphragmOffset offsetFromFilm = new BiteBlockDiaphragmOffset { X = 80, Y = 50 };

      switch (sensorType)
      {
        case P2K_SENSOR_TYPE.DigiFilmSensor_Beli_30x40:
          {
            // This sensor-level value is what remains when the inner switch hits its default
            // branch.
            offsetFromBottomLine = 750;
            switch (programType)
            {
              case P2K_EO_FCTID_TYPE.P2K_EO_FCTID_DENTIS_LONG_CONE_HIGH_VOLTAGE_PROCEDURE_1_2:
              case P2K_EO_FCTID_TYPE.P2K_EO_FCTID_DENTIS_LONG_CONE_LOW_VOLTAGE_PROCEDURE_1_2:
              case P2K_EO_FCTID_TYPE.P2K_EO_FCTID_DENTIS_LONG_CONE_HIGH_VOLTAGE_PROCEDURE_3_4:
              case P2K_EO_FCTID_TYPE.P2K_EO_FCTID_DENTIS_LONG_CONE_LOW_VOLTAGE_PROCEDURE_3_4:
                offsetFromBottomLine = 750;
                break;

              case P2K_EO_FCTID_TYPE.P2K_EO_FCTID_DENTIS_RED_CONE_CAPTURE_1_2:
              case P2K_EO_FCTID_TYPE.P2K_EO_FCTID_DENTIS_RED_CONE_CAPTURE_3_4:
                offsetFromBottomLine = 350;
                break;

              default:
                new Tools.Logging.Logger("GetEstimatedBiteblockOffset").Warn($"Unsupported program type: {programType}. Falling back to default.");
                break;
            }
            offsetFromFilm = new BiteBlockDiaphragmOffset { X = 80, Y = 50 };
          }
          break;

        case P2K_SENSOR_TYPE.DigiFilmSensor_SN3D_30x40:
          {
            offsetFromBottomLine = 690;
            switch (programType)
            {
              case P2K_EO_FCTID_TYPE.P2K_EO_FCTID_DENTIS_LONG_CONE_HIGH_VOLTAGE_PROCEDURE_1_2:
              case P2K_EO_FCTID_TYPE.P2K_EO_FCTID_DENTIS_LONG_CONE_LOW_VOLTAGE_PROCEDURE_1_2:
              case P2K_EO_FCTID_TYPE.P2K_EO_FCTID_DENTIS_LONG_CONE_HIGH_VOLTAGE_PROCEDURE_3_4:
              case P2K_EO_FCTID_TYPE.P2K_EO_FCTID_DENTIS_LONG_CONE_LOW_VOLTAGE_PROCEDURE_3_4:
                offsetFromBottomLine = 690;
                break;

              case P2K_EO_FCTID_TYPE.P2K_EO_FCTID_DENTIS_RED_CONE_CAPTURE_1_2:
              case P2K_EO_FCTID_TYPE.P2K_EO_FCTID_DENTIS_RED_CONE_CAPTURE_3_4:
                offsetFromBottomLine = 350;
                break;

              default:
                new Tools.Logging.Logger("GetEstimatedBiteblockOffset").Warn($"Unsupported program type: {programType}. Falling back to default.");
                break;
            }
            offsetFromFilm = new BiteBlockDiaphragmOffset { X = 80, Y = 50 };
          }
          break;

        default:
          new Tools.Logging.Logger("GetEstimatedBiteblockOffset").Warn($"Unsupported sensor: {sensorType}. Falling back to default.");
          break;
      }

      // The jaw-region checks run in order and each overwrites what came before, so if both left
      // and right are reported, the right-side X wins. Example with width 400: left gives X=80,
      // right gives 320, neither gives 200.
      var estimatedBiteblockOffset = new BiteBlockDiaphragmOffset { X = defaultOffsetX, Y = offsetFromBottomLine };
      if (CheckPreRequisites.IsCollimatedLeft(jawRegion) == true)
      {
        estimatedBiteblockOffset.X = offsetFromFilm.X;
      }

      if (CheckPreRequisites.IsCollimatedRight(jawRegion) == true)
      {
        estimatedBiteblockOffset.X = diaLimitedPanImageAreaPX.Roi.Width - offsetFromFilm.X;
      }

      // A bottom-collimated region replaces the sensor/program vertical offset with the edge
      // offset's Y of 50.
      if (CheckPreRequisites.IsCollimatedBottom(jawRegion) == true)
      {
        estimatedBiteblockOffset.Y = offsetFromFilm.Y;
      }

      return estimatedBiteblockOffset;
    }
  }
}
