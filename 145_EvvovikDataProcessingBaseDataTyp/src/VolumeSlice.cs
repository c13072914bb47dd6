/*
 * Two-dimensional slice of a volume, described by its slice number, an orientation and two
 * homogeneous direction vectors for its width and height axes. Choosing Axial, Sagittal or Coronal
 * sets both vectors to fixed unit directions, while writing either vector directly switches the
 * slice to Custom orientation. Assigning a VolumeParameter derives the slice's PixelSize from the
 * voxel sizes of the two axes the orientation spans. TotalSlices reads the volume size along the
 * third axis.
 */
using Evvovik.Acquisition.Common.Defines.Media;
using Evvovik.DataProcessing.Base.Interfaces;
using Evvovik.DataProcessing.Tools.CommonUtils;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Evvovik.DataProcessing.Base.DataTypes
{
  public class VolumeSlice<T> : ReconstructedImage<T>, IVolumeSlice<T>
  {
    #region Constructor Code

    public VolumeSlice(int width, int height, T[] data, int sliceNr = 0, VolumeSliceOrientation volSliceOrientation = VolumeSliceOrientation.Axial)
      : base(width, height, data)
    {
      SliceNr = sliceNr;
      // Passing Custom here throws, since SetOrientationProperties accepts only the three fixed
      // orientations.
      SetOrientationProperties(volSliceOrientation);
    }

    public VolumeSlice(int width, int height, int sliceNr, VolumeSliceOrientation volSliceOrientation = VolumeSliceOrientation.Axial)
      : base(width, height)
    {
      SliceNr = sliceNr;
      SetOrientationProperties(volSliceOrientation);
    }

    public VolumeSlice(int width, int height)
      : base(width, height)
    {
      // Without an orientation the slice starts as Custom with all-zero direction vectors until
      // the vector setters fill them.
      _widthVector = new double[4];
      _heightVector = new double[4];
      _orientation = VolumeSliceOrientation.Custom;
    }

    /// <summary>
    /// Copy constructor (used by GetWriteableInstance and stack copies).
    /// </summary>
    public VolumeSlice(IVolumeSlice<T> rhs)
      : base((IImage<T>)rhs)
    {
      SliceNr = rhs.SliceNr;
      // The vectors are cloned, so later edits to one slice's vectors do not reach the other; the
      // VolumeParameter object is shared.
      _widthVector = (double[])rhs.WidthVector?.Clone();
      _heightVector = (double[])rhs.HeightVector?.Clone();
      _orientation = rhs.Orientation;
      VolumeParameter = rhs.VolumeParameter;
      // Assigned after VolumeParameter, whose setter derives PixelSize from the orientation, so
      // the copy keeps the source's PixelSize.
      PixelSize = rhs.PixelSize;
    }

    #endregion Constructor Code

    #region IVolumeSlice<T> Members
    private double[] _heightVector;
    private VolumeSliceOrientation _orientation;

    private double[] _widthVector;
    private VolumeParameter _volumeParameter;

    public double[] HeightVector
    {
      get
      {
        return _heightVector;
      }
      set
      {
        // The length must be 3 or 4; a null value counts as length 0 and is rejected.
        int heightVectorLen = value == null ? 0 : value.Length;
        if (3 > heightVectorLen || 4 < heightVectorLen)
        {
          throw new ArgumentOutOfRangeException("value", String.Format("An array of length 3 or 4 is required. Given length is {0}.", heightVectorLen));
        }

        if (_heightVector == null)
        {
          // Allocated lazily so the equality check and the writes below have an array to work on.
          _heightVector = new double[4];
        }

        // Only a 4-element value can match the stored 4-element vector; an identical one returns
        // here and leaves Orientation unchanged.
        if (_heightVector.SequenceEqual(value))
        {
          return;
        }

        // If length = 4, the correct normalization is last element 1 (not 0), so element 3 ends up as 1;
        // if len = 3, we add 1.0
        if (heightVectorLen == 3)
        {
          _heightVector[0] = value[0];
          _heightVector[1] = value[1];
          _heightVector[2] = value[2];
          _heightVector[3] = 1.0;
        }
        // homogenous case, we need to normalize
        if (heightVectorLen == 4)
        {
          // Example: {2, 4, 6, 2} is stored as {1, 2, 3, 1}.
          double factor = 1.0 / value[3];
          _heightVector[0] = value[0] * factor;
          _heightVector[1] = value[1] * factor;
          _heightVector[2] = value[2] * factor;
          _heightVector[3] = value[3] * factor;
        }
        // Any written vector marks the slice Custom, even one that equals an axis direction. For
        // example, {0, 1, 0} on an axial slice differs in length from the stored {0, 1, 0, 1}, so
        // it is written and Orientation becomes Custom.
        _orientation = VolumeSliceOrientation.Custom;
      }
    }

    public VolumeSliceOrientation Orientation
    {
      get
      {
        return _orientation;
      }
      set
      {
        // Replaces both direction vectors with fresh arrays but does not recompute PixelSize,
        // which keeps the value from the last VolumeParameter assignment.
        SetOrientationProperties(value);
      }
    }

    #endregion IVolumeSlice<T> Members

    public int SliceNr { get; }
    public int TotalSlices
    {
      get
      {
        // A slice detached from a volume, or one with Custom orientation, reports a single slice.
        if (VolumeParameter == null)
        {
          return 1;
        }
        switch (Orientation)
        {
          case VolumeSliceOrientation.Axial:
            return VolumeParameter.VolSizeZ;
          case VolumeSliceOrientation.Sagittal:
            return VolumeParameter.VolSizeY;
          case VolumeSliceOrientation.Coronal:
            return VolumeParameter.VolSizeX;
          default:
            return 1;
        }
      }
    }

    public VolumeParameter VolumeParameter
    {
      get
      {
        return _volumeParameter;
      }
      set
      {
        _volumeParameter = value;
        // Null is stored and leaves PixelSize as it was; Custom orientation also leaves PixelSize
        // untouched.
        if (_volumeParameter == null)
        {
          return;
        }

        switch (Orientation)
        {
          case VolumeSliceOrientation.Axial:
            // An axial slice spans X and Y, so its pixels take the X and Y voxel sizes.
            PixelSize = new PixelSize(_volumeParameter.VoxelSizeX, _volumeParameter.VoxelSizeY);
            break;
          case VolumeSliceOrientation.Coronal:
            PixelSize = new PixelSize(_volumeParameter.VoxelSizeY, _volumeParameter.VoxelSizeZ);
            break;
          case VolumeSliceOrientation.Sagittal:
            PixelSize = new PixelSize(_volumeParameter.VoxelSizeX, _volumeParameter.VoxelSizeZ);
            break;
          default:
            return;
        }
      }
    }

    #region IVolumeSlice<T> Members

    public double[] WidthVector
    {
      get
      {
        return _widthVector;
      }
      set
      {
        int len = (value == null) ? 0 : value.Length;
        if (3 > len || 4 < len)
        {
          throw new ArgumentOutOfRangeException("value", String.Format("An array of length 3 or 4 is required. Given length is {0}.", len));
        }

        if (_widthVector == null)
        {
          _widthVector = new double[4];
        }

        if (_widthVector.SequenceEqual(value))
        {
          return;
        }

        // If length = 4, the correct normalization is last element 1 (not 0), so element 3 ends up as 1;
        // if len = 3, we add 1.0
        if (value.Length == 3)
        {
          _widthVector[0] = value[0];
          _widthVector[1] = value[1];
          _widthVector[2] = value[2];
          _widthVector[3] = 1.0;
        }
        // homogenous case, we need to normalize
        if (value.Length == 4)
        {
          double factor = 1.0 / value[3];
          _widthVector[0] = value[0] * factor;
          _widthVector[1] = value[1] * factor;
          _widthVector[2] = value[2] * factor;
          _widthVector[3] = value[3] * factor;
        }
        _orientation = VolumeSliceOrientation.Custom;
      }
    }

    #endregion IVolumeSlice<T> Members

    public override Dictionary<string, object> GetOutputInformation()
    {
      var result = base.GetOutputInformation();

      result.Add("SliceNumber", SliceNr);
      result.Add("TotalSlices", TotalSlices);

      result.Add("Orientation", Orientation);
      result.Add("HeightVector", HeightVector);
      result.Add("WidthVector", WidthVector);
      if (VolumeParameter != null)
      {
        // The parameter set is serialized to an XML element only when present, so "VolParam" is
        // absent for detached slices. The vectors above are added as the live arrays.
        var xmlVolParam = XmlHelper<IVolumeParameter>.SerializeToXmlElement(VolumeParameter);
        result.Add("VolParam", xmlVolParam);
      }
      return result;
    }

    private void SetOrientationProperties(VolumeSliceOrientation volSliceOrientation)
    {
      switch (volSliceOrientation)
      {
        case VolumeSliceOrientation.Axial:
          // The fourth element of 1 keeps these vectors in the same homogeneous form that the
          // vector setters produce.
          _widthVector = new[] {1.0, 0.0, 0.0, 1};
          _heightVector = new[] {0.0, 1.0, 0.0, 1};
          break;
        case VolumeSliceOrientation.Sagittal:
          _widthVector = new[] {1.0, 0.0, 0.0, 1};
          _heightVector = new[] {0.0, 0.0, 1.0, 1};
          break;
        case VolumeSliceOrientation.Coronal:
          _widthVector = new[] {0.0, 1.0, 0.0, 1};
          _heightVector = new[] {0.0, 0.0, 1.0, 1};
          break;
        case VolumeSliceOrientation.Custom:
          throw new InvalidOperationException("Custom Orientation could not be set directly. Adapt HeightVector/WidthVector instead");
      }
      // Orientation is updated only after the vectors are set, and not at all when Custom throws
      // above.
      _orientation = volSliceOrientation;
    }
  }
}
