/*
 * Stack of axial slices that forms a 3D volume, with one VolumeParameter holding the sizes, voxel
 * spacing, origin and completion state. Constructors build the stack from sizes, a parameter set,
 * another volume or a sequence of slices, and SetSlice admits only axial slices. GetSlice with an
 * orientation either returns a stored slice or resamples a plane voxel by voxel through At into a
 * newly allocated slice. Voxel-size and origin properties read and write the shared parameter
 * object.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Evvovik.Acquisition.Common.Defines.Media;
using Evvovik.DataProcessing.Base.Interfaces;
using Evvovik.DataProcessing.Tools.CommonUtils;

namespace Evvovik.DataProcessing.Base.DataTypes
{
  public class Volume<T> : BasicImageStack<T, VolumeSlice<T>, IVolumeSlice<T>>, IVolume<T>
  {
    /// <summary>
    /// Created once per volume and handed by reference to the slices made in the parameter
    /// constructor and to resampled slices. Changes made through the volume's setters are therefore
    /// visible in those slices' VolumeParameter, but their PixelSize, computed when the parameter
    /// was assigned, is not refreshed.
    /// </summary>
    private readonly VolumeParameter _volParameter;

    public Volume(int xSize, int ySize, int zSize)
      : this(new VolumeParameter { VolSizeX = xSize, VolSizeY = ySize, VolSizeZ = zSize, VoxelSizeX = 0.25f, VoxelSizeY = 0.25f, VoxelSizeZ = 0.25f, Origin = new[] {0.0, 0.0, 0.0, 1.0} })
    {
    }

    public Volume(IVolumeParameter volParameter)
      : base(volParameter.VolSizeX, volParameter.VolSizeY, volParameter.VolSizeZ)
    {
      _volParameter = new VolumeParameter(volParameter);
      for (int i = 0; i < SliceCount; ++i)
      {
        // Each slice starts with a reference count of 1 from its constructor. Release after
        // SetSlice drops that creation reference, so the slice stays alive only through what
        // SetSlice holds.
        var slice = new VolumeSlice<T>(Width, Height, i, VolumeSliceOrientation.Axial) { VolumeParameter = _volParameter };
        SetSlice(i, slice);
        slice.Release();
      }
    }

    public Volume(IVolume<T> rhs)
      : base(rhs as BasicImageStack<T, VolumeSlice<T>, IVolumeSlice<T>>)
    {
      _volParameter = new VolumeParameter(rhs.VolParameter);
    }

    public Volume(IEnumerable<IVolumeSlice<T>> volumeSlices)
      : base(volumeSlices, true)
    {
      IVolumeSlice<T> firstSlice = GetSlice(0);
      // The parameters come from the first slice alone, and this check rejects any sequence whose
      // first slice is not axial.
      MiscStaticTools.PropertyCheck(firstSlice.Orientation, firstSlice.Orientation == VolumeSliceOrientation.Axial, "Only volumes with axial slices are supported");

      _volParameter = new VolumeParameter(firstSlice.VolumeParameter);
    }

    public double[] Origin
    {
      get
      {
        return VolParameter.Origin;
      }
      set
      {
        VolParameter.Origin = value;
      }
    }

    public VolumeParameter VolParameter
    {
      get
      {
        return _volParameter;
      }
    }

    public int VolSizeX
    {
      get
      {
        return VolParameter.VolSizeX;
      }
    }

    public int VolSizeY
    {
      get
      {
        return VolParameter.VolSizeY;
      }
    }

    public int VolSizeZ
    {
      get
      {
        return VolParameter.VolSizeZ;
      }
    }

    public float VoxelSizeX
    {
      get
      {
        return VolParameter.VoxelSizeX;
      }
      set
      {
        VolParameter.VoxelSizeX = value;
      }
    }

    public float VoxelSizeY
    {
      get
      {
        return VolParameter.VoxelSizeY;
      }
      set
      {
        VolParameter.VoxelSizeY = value;
      }
    }

    public float VoxelSizeZ
    {
        get
      {
        return VolParameter.VoxelSizeZ;
      }
      set
      {
        VolParameter.VoxelSizeZ = value;
      }
    }

    public IVolumeSlice<T> GetSlice(int sliceNo, VolumeSliceOrientation orientation)
    {
      if (orientation == VolumeSliceOrientation.Custom)
      {
        throw new ArgumentException("Custom Volume Orientation not allowed for GetSlice Method");
      }
      IVolumeSlice<T> firstSlice = GetSlice(0);
      if (firstSlice.Orientation == VolumeSliceOrientation.Custom)
      {
        throw new ArgumentException("Oriented Volume slice not allowed on Custom Oriented Volume");
      }

      // Each orientation is bounded by the axis it cuts: axial slices index Z, coronal X and
      // sagittal Y, which matches VolumeSlice.TotalSlices.
      if ((orientation == VolumeSliceOrientation.Axial && sliceNo >= VolSizeZ) ||
          (orientation == VolumeSliceOrientation.Coronal && sliceNo >= VolSizeX) ||
          (orientation == VolumeSliceOrientation.Sagittal && sliceNo >= VolSizeY))
      {
        throw new IndexOutOfRangeException("Volumesize is smaller than specified index position");
      }

      if (firstSlice.Orientation == orientation)
      {
        // The stored slice is returned as is, without Claim, while every other case below hands
        // back a newly built slice.
        return GetSlice(sliceNo);
      }
      IVolumeSlice<T> result;
      switch (orientation)
      {
        case VolumeSliceOrientation.Axial:
        default:
          result = new VolumeSlice<T>(VolSizeX, VolSizeY, sliceNo, VolumeSliceOrientation.Axial) { PixelSize = new PixelSize(VoxelSizeX, VoxelSizeY) };
          break;
        case VolumeSliceOrientation.Sagittal:
          // A sagittal plane fixes Y, so it is VolSizeX wide and VolSizeZ high; a coronal plane
          // fixes X and is VolSizeY by VolSizeZ.
          result = new VolumeSlice<T>(VolSizeX, VolSizeZ, sliceNo, VolumeSliceOrientation.Sagittal) { PixelSize = new PixelSize(VoxelSizeX, VoxelSizeZ) };
          break;
        case VolumeSliceOrientation.Coronal:
          result = new VolumeSlice<T>(VolSizeY, VolSizeZ, sliceNo, VolumeSliceOrientation.Coronal) { PixelSize = new PixelSize(VoxelSizeY, VoxelSizeZ) };
          break;
      }
      result.Allocate();
      // Setting the parameter recomputes PixelSize from the slice's orientation, which gives the
      // same pair set in the initializer.
      result.VolumeParameter = VolParameter;
      T[] resultData = result.Data;
      switch (orientation)
      {
        case VolumeSliceOrientation.Axial:
        default:
          // Each output offset is split into a column and a row and read independently, so
          // iterations write disjoint elements and can run in parallel.
          Parallel.For(0, result.Width * result.Height, offset =>
                                                        {
                                                          int outX = (offset % result.Width);
                                                          int outY = (offset / result.Width);
                                                          resultData[offset] = At(outX, outY, sliceNo);
                                                          return;
                                                        });
          break;
        case VolumeSliceOrientation.Sagittal:
          Parallel.For(0, result.Width * result.Height, offset =>
                                                        {
                                                          // For a sagittal plane with VolSizeX 4, offset 9
                                                          // gives outX 1 and outZ 2, which is read from At(1,
                                                          // sliceNo, 2).
                                                          int outX = (offset % result.Width);
                                                          int outZ = (offset / result.Width);
                                                          resultData[offset] = At(outX, sliceNo, outZ);
                                                          return;
                                                        });
          break;
        case VolumeSliceOrientation.Coronal:
          Parallel.For(0, result.Width * result.Height, offset =>
                                                        {
                                                          int outY = (offset % result.Width);
                                                          int outZ = (offset / result.Width);
                                                          resultData[offset] = At(sliceNo, outY, outZ);
                                                          return;
                                                        });
          break;
      }
      return result;
    }

    public void SetComplete(int value)
    {
      _volParameter.Complete = value;
    }

    public override void SetSlice(int sliceNo, IVolumeSlice<T> slice, bool claim)
    {
      if (slice == null)
      {
        throw new ArgumentNullException("slice");
      }

      // Only axial slices fit the stack, because GetSlice resamples the other orientations from
      // the axial data.
      if (slice.Orientation != VolumeSliceOrientation.Axial)
      {
        throw new ArgumentException("can only set axial slices");
      }

      base.SetSlice(sliceNo, slice, claim);
    }

    public override int[][,] ConsolidateRowMask(Func<string, int, int[,], int[,]> getMetaData)
    {
      return null;
    }
  }
}
