using System;
using Evvovik.Acquisition.Common.Defines;
using Evvovik.DataProcessing.Base.DataTypes;
using Evvovik.DataProcessing.Plugins.FFPanAutofocusRCUInterop;
using Evvovik.DataProcessing.Tools.CommonUtils;
using Evvovik.DataProcessing.Tools.Logging;
using Evvovik.DataProcessing.Tools.RCUCommon;
using static Evvovik.DataProcessing.Tools.RCUCommon.CheckPreRequisites;
using BiteBlockPosition = Evvovik.DataProcessing.Plugins.FFPanAutofocusRCUInterop.BiteBlockPosition;

namespace Evvovik.DataProcessing.Plugins.FFPanAutofocusRCU
{
  /// <summary>
  /// Simple class that stores the ROI for AF in pixel coordinates.
  /// </summary>
  public class AfRegionPx
  {
    #region Members

    /// <summary>
    /// Roi holds the position and the dimension of the AF-region. A region is the biteblockposition (+/- radial offset)
    /// cut by the outermost pixels of the diaphragm limited ROI. 
    /// </summary>
    private BasicRoi _roi { get; }

    public int Width => _roi.Width;
    public int Height => _roi.Height;
    public BasicRoi Roi => _roi;

    #endregion

    #region Constructor

    /// <summary>
    ///  Create a radial af roi that considers dia ROI and an offset to left/right/top/bottom
    /// </summary>
    public AfRegionPx(BiteBlockPosition biteBlock, P2K_EO_FCTID_TYPE jawRegion, DiaphragmLimitedAreaInReconstructedImagePX diaLimitedPanImageAreaPX, int patchWidth, int patchHeight)
    {
      var radius = GetRoiRadius(biteBlock, diaLimitedPanImageAreaPX);

      var logger = new Logger("CalculateRadialAfRoiPx");
      logger.Debug("AF ROI biteblock position: " + biteBlock);
      logger.Debug("AF ROI radius: " + radius);

      // The AF ROI is clamped to the area that is limited by the diaphragm.

      int x = biteBlock.X - radius.Left;
      int xEnd = biteBlock.X + radius.Right;

      int y = biteBlock.Y - radius.Top;
      int yEnd = biteBlock.Y + radius.Bottom;
      bool clamped;
      
      // Each start is clamped between the diaphragm edge and the bite block, and each end between
      // the bite block and the far diaphragm edge. The bite block therefore always stays inside
      // the ROI.
      x = Clamp(x, diaLimitedPanImageAreaPX.Roi.X, biteBlock.X, out clamped); 
      if (clamped)
      {
        logger.Debug("Had to clamp AF ROI startX.");
      }
      
      xEnd = Clamp(xEnd, biteBlock.X, diaLimitedPanImageAreaPX.Roi.EndX(), out clamped);
      if (clamped)
      {
        logger.Debug("Had to clamp AF ROI endX.");
      }
      
      y = Clamp(y, diaLimitedPanImageAreaPX.Roi.Y, biteBlock.Y, out clamped);
      if (clamped)
      {
        logger.Debug("Had to clamp AF ROI startY.");
      }

      yEnd = Clamp(yEnd, biteBlock.Y, diaLimitedPanImageAreaPX.Roi.EndY(), out clamped);
      if (clamped)
      {
        logger.Debug("Had to clamp AF ROI endY.");
      }
      try
      {
        // from pixel coordinates
        _roi = BasicRoi.CreateFromStartAndEnd(x, xEnd, y, yEnd);
        logger.Debug($"AF ROI before patch alignment: {_roi.ToStringVerbose()}");

        //  also, the AF ROI size must be a multiple of patches.
        AlignRoiToPatchGrid(patchWidth, patchHeight, jawRegion, diaLimitedPanImageAreaPX);
        logger.Debug($"AF ROI final: {_roi.ToStringVerbose()}");
      }
      catch(Exception ex)
      {
        // Any failure in building or aligning the ROI falls back to the whole diaphragm-limited
        // area, so the constructor never throws from here and _roi is always set.
        logger.Warn($"Could not create proper AF region. Fall back to diaphragm area. Context: {ex.Message}"); 
        _roi = new BasicRoi(diaLimitedPanImageAreaPX.Roi);
      }
    }

    private void AlignRoiToPatchGrid(int patchWidth, int patchHeight, P2K_EO_FCTID_TYPE jawRegion, DiaphragmLimitedAreaInReconstructedImagePX diaLimitedPanImageAreaPX)
    {
      var widthModulo = _roi.Width % patchWidth;
      var heightModulo = _roi.Height % patchHeight;

      // increase the width & height if the remainder is more than 3/4 of the patch length
      // and the diaphragm limited area is large enough, instead of cutting away
      // most of a patch
      if (widthModulo > 0.75 * patchWidth)
      {
        // Pad the width up to the next full patch rather than losing most of one. Example:
        // patchWidth 64, width 1650 gives remainder 50, which is over 48, so 14 is added if the
        // diaphragm area is wider than 1664.
        int widthModuloFull = patchWidth - widthModulo;
        if (diaLimitedPanImageAreaPX.Roi.Width > _roi.Width + widthModuloFull)
        {
          // From here a negative remainder means growth: subtracting it from the size enlarges the
          // ROI, and adding it to X or Y moves the start outward.
          widthModulo = -widthModuloFull; // negative number = increase width
        }
      }

      if (heightModulo > 0.75 * patchHeight)
      {
        int heightModuloFull = patchHeight - heightModulo;
        if (diaLimitedPanImageAreaPX.Roi.Height > _roi.Height + heightModuloFull)
        {
          heightModulo = -heightModuloFull; // negative number = increase height
        }
      }

      // [heightModulo is negative in case we did increase the size of the AF region by patches above]
      _roi.Height -= heightModulo;

      // at this point, we may have changed the height. We might need to shift the Y also.
      if (IsCollimatedTop(jawRegion))
      {
        // collimated at the top: shift the Y so that the bottom edge stays
        _roi.Y += heightModulo;
      }
      else if (!IsCollimatedBottom(jawRegion))
      {
        //both jaws are wide open, so we must shift the Y 
        _roi.Y += heightModulo / 2;
      }


      _roi.Width -= widthModulo;
      // Mirrors the Y rule: with the right collimated, the right edge stays fixed.
      if (IsCollimatedRight(jawRegion))
      {
        _roi.X += widthModulo;
      }
      else if (!IsCollimatedLeft(jawRegion))
      {
        //both jaws are wide open, so we must shift the X 
        _roi.X += widthModulo / 2;
      }
    }

    private static int Clamp(int value, int min, int max, out bool clamped)
    {
      var result = MiscStaticTools.Clamp(value, min, max);
      clamped = result != value;
      return result;
    }

    #endregion

    /// <summary>
    /// Mirrors the ROI in both axes to convert it into the coordinate system of the autofocus mesh.
    /// </summary>
    public BasicRoi CreateRoiForAutofocusMesh(int panImgWidth, int panImgHeight)
    {
      // The start and end swap roles under mirroring. Example: width 1000 with X 100..299 becomes
      // 700..899.
      var endX = panImgWidth - 1 - Roi.EndX(); // mirrored xEnd 
      var x = panImgWidth - 1 - Roi.X; // mirrored X 

      var endY = panImgHeight - 1 - Roi.EndY(); // mirrored yEnd 
      var y = panImgHeight - 1 - Roi.Y; // mirrored Y
      return BasicRoi.CreateFromStartAndEnd(endX, x, endY, y);
    }

    private static AfRoiRadius GetRoiRadius(BiteBlockPosition bb, DiaphragmLimitedAreaInReconstructedImagePX diaLimitedPanImageAreaPX)
    {
      // This is our hardcoded default AF-Roi radius.
      var afRoiRadius = new AfRoiRadius { Left = 850, Right = 850, Top = 400, Bottom = 400 };

      // The top and bottom margin is 2 px. Left and right use 10 px so that no line of the jaws
      // falls inside the ROI.
      var magicPadding = 2;
      var maxTop = bb.Y - diaLimitedPanImageAreaPX.Roi.Y - magicPadding;
      var maxBottom = diaLimitedPanImageAreaPX.Roi.EndY() - bb.Y - magicPadding;
      var maxLeft = bb.X - diaLimitedPanImageAreaPX.Roi.X - 10; // padding because of the jaws - we do not want a line of jaw in the AF-Roi
      var maxRight = diaLimitedPanImageAreaPX.Roi.EndX() - bb.X - 10; // padding because of the jaws - we do not want a line of jaw in the AF-Roi

      // Depending on the biteblock geometry, the af roi might be smaller than the default radius
      afRoiRadius.Top = MiscStaticTools.Clamp(afRoiRadius.Top, 0, maxTop);
      afRoiRadius.Bottom = MiscStaticTools.Clamp(afRoiRadius.Bottom, 0, maxBottom);
      afRoiRadius.Left = MiscStaticTools.Clamp(afRoiRadius.Left, 0, maxLeft);
      afRoiRadius.Right = MiscStaticTools.Clamp(afRoiRadius.Right, 0, maxRight);
      return afRoiRadius;
    }

    /// <summary>
    /// Returns the bite block position in ROI-local pixel coordinates. The result can be negative
    /// if the position lies outside the ROI.
    /// </summary>
    public BiteBlockPosition RelativeBiteBlockPosition(BiteBlockPosition absolutePos)
    {
      int x = absolutePos.X - Roi.X;
      int y = absolutePos.Y - Roi.Y;
      return new BiteBlockPosition(x, y);
    }

    public override string ToString()
    {
      return _roi.ToStringVerbose();
    }

    /// <summary>
    /// Distances in pixels from the bite block to each edge of the AF ROI.
    /// </summary>
    private class AfRoiRadius
    {
      public int Left { get; set; }
      public int Right { get; set; }
      public int Top { get; set; }
      public int Bottom { get; set; }

      public override string ToString()
      {
        return $"Left={Left}, Right={Right}, Top={Top}, Bottom={Bottom}";
      }
    }
  }
}
