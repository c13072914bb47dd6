using System.Text;
using System.Xml.Serialization;
using Evvovik.Acquisition.Common.Defines;

namespace Evvovik.DataProcessing.Plugins.BlemishExtractor
{
  [System.Serializable]
  [XmlRoot(ElementName = "Params")]
  public class BlemishExtractorParameter
  {
    /// <summary>
    /// XmlSerializer needs this public parameterless constructor; a property missing from the XML
    /// keeps the default set here.
    /// </summary>
    public BlemishExtractorParameter()
    {
      LogStatistics = false;
      DarkMinFactor = 4.5f;
      DarkMaxFactor = 8.0f;
      DarkMinBlockFactor = 15.0f;
      DarkMaxBlockFactor = 3.5f;
      XRayMinFactor = 4.5f;
      XRayMaxFactor = 4.5f;
      XRayMinBlockFactor = 6.0f;
      XRayMaxBlockFactor = 100.0f;
      BlinkerFactor = 4.5f;
      BlockSize = 48; // set with maximum working order for XraySensor
      MaxBlemishCount = 6000;
    }

    /// <summary>
    /// Chains to the parameterless constructor so every default is in place before the calibration
    /// type overrides BlockSize.
    /// </summary>
    public BlemishExtractorParameter(CALIB_MAIN_TYPE calib, CALIB_SUB_TYPE subtype, bool relaxed) : this()
    {
      switch (calib)
      {
        //slower, but still more safety. while casting mainly dark and then mainly xray.
        case CALIB_MAIN_TYPE.CALIB_DARK_MAIN:
          // Dark calibration uses the largest block, 1344, instead of the default 48.
          BlockSize = 1344;
          break;
        case CALIB_MAIN_TYPE.CALIB_XRAY_MAIN_2D:
          // Only MAX_INFLUENCE keeps 48; every other subtype gets 96.
          if (subtype == CALIB_SUB_TYPE.MAX_INFLUENCE) // calibration on service
            BlockSize = 48; //same as default 
          else //LDM_12
            BlockSize = 96;
          break;
        case CALIB_MAIN_TYPE.CALIB_XRAY_MAIN_3D:
          if (subtype == CALIB_SUB_TYPE.MAX_INFLUENCE) // calibration on service
            BlockSize = 48; //same as default
          else //LDM_12
            BlockSize = 96;
          break;
        // XRAY_SUB, SPOTCHECK and any type not listed keep the default BlockSize of 48.
        case CALIB_MAIN_TYPE.CALIB_XRAY_SUB:
          break;
        case CALIB_MAIN_TYPE.CALIB_SPOTCHECK_MAIN:
          break;
      }

      // Relaxing runs after the block size is chosen and raises only the nine factors, each by 2,
      // e.g. DarkMinFactor 4.5 becomes 6.5 and XRayMaxBlockFactor 100 becomes 102. BlockSize,
      // MaxBlemishCount and LogStatistics stay as set.
      if (relaxed)
      {
        DarkMinFactor += 2;
        DarkMaxFactor += 2;
        DarkMinBlockFactor += 2;
        DarkMaxBlockFactor += 2;
        XRayMinFactor += 2;
        XRayMaxFactor += 2;
        XRayMinBlockFactor += 2;
        XRayMaxBlockFactor += 2;
        BlinkerFactor += 2;
      }
    }
    /// <summary>
    /// Gets or sets the blinker factor.
    /// </summary>
    /// <value>The blinker factor.</value>
    public float BlinkerFactor { get; set; }
    /// <summary>
    /// Gets or sets the size of the block.
    /// </summary>
    /// <value>The size of the block.</value>
    public int BlockSize { get; set; }
    /// <summary>
    /// Gets or sets the dark maximum block factor.
    /// </summary>
    /// <value>The dark maximum block factor.</value>
    public float DarkMaxBlockFactor { get; set; }
    /// <summary>
    /// Gets or sets the dark maximum factor.
    /// </summary>
    /// <value>The dark maximum factor.</value>
    public float DarkMaxFactor { get; set; }
    /// <summary>
    /// Gets or sets the dark minimum block factor.
    /// </summary>
    /// <value>The dark minimum block factor.</value>
    public float DarkMinBlockFactor { get; set; }
    /// <summary>
    /// Gets or sets the dark minimum factor.
    /// </summary>
    /// <value>The dark minimum factor.</value>
    public float DarkMinFactor { get; set; }

    /// <summary>
    /// Gets or sets a value indicating whether [do logging].
    /// </summary>
    /// <value><c>true</c> if [do logging]; otherwise, <c>false</c>.</value>
    public bool LogStatistics { get; set; }
    /// <summary>
    /// Gets or sets the maximum blemish count.
    /// </summary>
    /// <value>The maximum blemish count.</value>
    public int MaxBlemishCount { get; set; }
    /// <summary>
    /// Gets or sets the X ray maximum block factor.
    /// </summary>
    /// <value>The X ray maximum block factor.</value>
    public float XRayMaxBlockFactor { get; set; }
    /// <summary>
    /// Gets or sets the X ray maximum factor.
    /// </summary>
    /// <value>The X ray maximum factor.</value>
    public float XRayMaxFactor { get; set; }
    /// <summary>
    /// Gets or sets the X ray minimum block factor.
    /// </summary>
    /// <value>The X ray minimum block factor.</value>
    public float XRayMinBlockFactor { get; set; }
    /// <summary>
    /// Gets or sets the X ray minimum factor.
    /// </summary>
    /// <value>The X ray minimum factor.</value>
    public float XRayMinFactor { get; set; }
    /// <summary>
    /// Returns a <see cref="System.String" /> that represents this instance.
    /// </summary>
    /// <returns>A <see cref="System.String" /> that represents this instance.</returns>
    public override string ToString()
    {
      // The header ends in "\n", while AppendLine uses Environment.NewLine, so line endings can be
      // mixed on Windows.
      var sb = new StringBuilder("BlemishExtractorParameter\n");
      // Lists every public property through reflection, so a newly added property shows up without
      // changes here. Reflection does not guarantee the order.
      foreach (var prop in GetType().GetProperties())
      {
        var value = prop.GetValue(this);
        // A null value prints as an empty string after the tab.
        sb.AppendLine(prop.Name + ":\t" + (value?.ToString()));
      }

      return sb.ToString();
    }
  }
}
