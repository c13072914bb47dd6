/*
 * Image that carries acquisition metadata for one projection: its index in the series, partial
 * exposure and part-image counters, exposure values, a timestamp, a frame type, a TDI frequency
 * and a projection matrix. Fresh images get neutral defaults from Initialize. The copy constructor
 * copies every field from another projection image and builds its own matrix. GetOutputInformation
 * adds the metadata to the base image's output dictionary. Counter properties pass their value
 * through MiscStaticTools.PropertyCheck with a non-negative condition before storing it.
 */
using System;
using Evvovik.DataProcessing.Base.Definitions;
using Evvovik.DataProcessing.Base.Interfaces;
using Evvovik.DataProcessing.Tools.CommonUtils;
using System.Collections.Generic;

namespace Evvovik.DataProcessing.Base.DataTypes
{
  public class ProjectionImage<T> : BasicImage<T>, IProjectionImage<T>
  {
    #region instance variables

    private IProjectionMatrix _pmat;
    /// <summary>
    /// -1 marks a counter that has not been set; Initialize and the copy constructor replace these
    /// values.
    /// </summary>
    private int _partExposure = -1;
    private int _partIndex = -1;
    private int _totalProjections = -1;
    private int _totalExposure = -1;
    private int _totalPart = -1;

    #endregion instance variables

    #region constructors

    public ProjectionImage(int width, int height) : base(width, height)
    {
      Initialize();
      // Assigned to the field directly, so unlike the ProjectionMatrix setter no Normalize call is
      // made here.
      _pmat = new ProjectionMatrix();
    }

    public ProjectionImage(int width, int height, T[] imageData) : base(width, height, imageData)
    {
      Initialize();
      _pmat = new ProjectionMatrix();
    }

    public ProjectionImage(IProjectionImage<T> rhs) : base(rhs)
    {
      _partExposure = -1;
      _partIndex = -1;
      _totalProjections = -1;
      _totalExposure = -1;
      _totalPart = -1;

      Index = rhs.Index;
      TotalProjections = rhs.TotalProjections;
      TimeStamp = rhs.TimeStamp;
      FrameTypeSi = rhs.FrameTypeSi;
      PartialExposureNumber = rhs.PartialExposureNumber;
      PartialImageNumber = rhs.PartialImageNumber;
      TotalPartImages = rhs.TotalPartImages;
      TotalPartExposures = rhs.TotalPartExposures;
      ExposurekV = rhs.ExposurekV;
      ExposurekV_Upper = rhs.ExposurekV_Upper;
      ExposuremA = rhs.ExposuremA;
      // The matrix is rebuilt from the source's row-wise data, so this image does not share the
      // source's matrix object; the setter then normalizes the new one.
      ProjectionMatrix = new ProjectionMatrix(rhs.ProjectionMatrix.MatrixDataRowWise(), true);
      TDIFrequency = rhs.TDIFrequency;
    }

    /// <summary>
    /// A null pmat falls back to a new default matrix, because the ProjectionMatrix setter rejects
    /// null.
    /// </summary>
    public ProjectionImage(IImage<T> rhs, ProjectionMatrix pmat) : base(rhs)
    {
      Initialize();
      if (pmat == null)
      {
        ProjectionMatrix = new ProjectionMatrix();
      }
      else
      {
        ProjectionMatrix = pmat;
      }
    }
    #endregion constructors

    #region property accessors

    public float ExposurekV { get; set; }
    public float ExposurekV_Upper { get; set; }

    public float ExposuremA { get; set; }
    public virtual FRAME_TYPE FrameTypeSi { get; set; }

    public int Index { get; set; }

    public int PartialExposureNumber
    {
      get
      {
        return _partExposure;
      }
      set
      {
        _partExposure = MiscStaticTools.PropertyCheck(value, value >= 0, "Invalid PartExposure Index < 0");
      }
    }

    public int PartialImageNumber
    {
      get
      {
        return _partIndex;
      }
      set
      {
        _partIndex = MiscStaticTools.PropertyCheck(value, value >= 0, "Invalid Part Index: < 0");
      }
    }

    public IProjectionMatrix ProjectionMatrix
    {
      get
      {
        return _pmat;
      }
      set
      {
        if (value == null)
        {
          throw new ArgumentNullException(paramName: "value", message: "BasicProjectionImage: ProjectionMatrix may not be null");
        }
        _pmat = value;
        // Normalize is called on the assigned object itself, not on a copy, and that same
        // reference is kept.
        _pmat.Normalize();
      }
    }

    public double TimeStamp { get; set; }

    public int TotalProjections
    {
      get
      {
        return _totalProjections;
      }
      set
      {
        _totalProjections = MiscStaticTools.PropertyCheck(value, value >= 0, "Invalid Total Index: < 0");
      }
    }

    public int TotalPartExposures
    {
      get
      {
        return _totalExposure;
      }
      set
      {
        _totalExposure = MiscStaticTools.PropertyCheck(value, value >= 0, "Invalid Total Exposure < 0");
      }
    }

    public int TotalPartImages
    {
      get
      {
        return _totalPart;
      }
      set
      {
        _totalPart = MiscStaticTools.PropertyCheck(value, value >= 0, "Invalid TotalPart Index: < 0");
      }
    }

    public float TDIFrequency { get; set; }
    #endregion property accessors

    public override Dictionary<string, object> GetOutputInformation()
    {
      var result = base.GetOutputInformation();

      // Dictionary.Add throws if the base output already holds one of these keys. TotalProjections
      // is published under "Total" and PartialImageNumber under "PartImage".
      result.Add("Index", Index);
      result.Add("Total", TotalProjections);
      result.Add("FrameTypeSi", FrameTypeSi);
      result.Add("TimeStamp", TimeStamp);
      result.Add("ProjectionMatrix", ProjectionMatrix);

      result.Add("ExposureKV", ExposurekV);
      result.Add("ExposureKV_Upper", ExposurekV_Upper);
      result.Add("ExposuremA", ExposuremA);

      result.Add("PartImage", PartialImageNumber);
      result.Add("PartialExposureNumber", PartialExposureNumber);
      result.Add("TotalPartExposures", TotalPartExposures);
      result.Add("TotalPartImages", TotalPartImages);
      result.Add("TDIFrequency", TDIFrequency);

      return result;
    }

    private void Initialize()
    {
      Index = 0;
      // Totals default to 1 and part indices to 0, so a new image reads as the single, first part
      // of a one-image series.
      TotalProjections = 1;
      TimeStamp = 0.0;
      PartialExposureNumber = 0;
      PartialImageNumber = 0;
      TotalPartExposures = 1;
      TotalPartImages = 1;
      ExposurekV = 0f;
      ExposurekV_Upper = 0f;
      ExposuremA = 0f;
      FrameTypeSi = FRAME_TYPE.FT_UNKNOWN;
      TDIFrequency = 0.0f;
    }
  }
}
