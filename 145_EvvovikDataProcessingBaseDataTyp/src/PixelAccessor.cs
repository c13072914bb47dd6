/*
 * Pins a managed pixel array so its elements can be reached by raw address. It exposes a base
 * pointer shifted by an element offset, plus per-slice pointers into consecutive width-by-height
 * planes. The pin is held until Dispose or the finalizer frees it.
 */
using System;
using System.Runtime.InteropServices;
using System.Threading;
using Evvovik.DataProcessing.Base.Interfaces;

namespace Evvovik.DataProcessing.Base.DataTypes
{
  public class PixelAccessor<T> : IPixelAccessor<T>
  {
    private nint _dataPointer;
    private int _sliceByteLen;
    private GCHandle _pixelsHandle;

    public PixelAccessor(IImage<T> image)
      : this(image.DataOffset, image.Width, image.Height, 1, image.Data)
    {
    }

    public PixelAccessor(int offset, int width, int height, int slicecount, T[] data)
    {
      if (data == null)
      {
        throw new ArgumentNullException("Attempt to create PixelAccessor with null data");
      }
      // The range check counts elements: an offset of 10 plus 4×3 pixels × 2 slices needs an array
      // of at least 34 elements.
      if (width < 0 || height < 0 || slicecount < 0 || offset < 0 || offset + width*height*slicecount > data.Length)
      {
        throw new ArgumentOutOfRangeException("Invalid PixelAccessor Parameters");
      }
      Width = width;
      Height = height;
      _pixelsHandle = GCHandle.Alloc(data, GCHandleType.Pinned);
      _dataPointer = _pixelsHandle.AddrOfPinnedObject();
      if (offset != 0)
      {
        // The offset is given in elements and converted to bytes here; an offset of 10 floats
        // moves the pointer 40 bytes.
        _dataPointer = IntPtr.Add(_dataPointer, offset * Marshal.SizeOf(typeof (T)));
      }
      PixelSize = Marshal.SizeOf(typeof (T));
      SliceCount = slicecount;
      _sliceByteLen = Width*Height*PixelSize;
    }

    ~PixelAccessor()
    {
      Dispose();
    }

    public void Dispose()
    {
      // Swapping the pointer to zero lets only the first of Dispose and the finalizer free the
      // handle.
      if (Interlocked.Exchange(ref _dataPointer, IntPtr.Zero) == IntPtr.Zero)
      {
        return;
      }

      if (_pixelsHandle.IsAllocated)
      {
        _pixelsHandle.Free();
      }

      GC.SuppressFinalize(this);
    }

    public IntPtr GetSlicePointer(int slice)
    {
      // Slices are packed back to back: for a 4×3 float plane a slice spans 48 bytes, so slice 2
      // starts 96 bytes past DataPointer. Out-of-range slices give IntPtr.Zero.
      return ((slice < 0) || (slice >= SliceCount)) ? IntPtr.Zero : IntPtr.Add(_dataPointer, _sliceByteLen*slice);
    }

    public IntPtr DataPointer
    {
      get
      {
        return _dataPointer;
      }
    }

    public int PixelSize { get; }

    public int Width { get; }

    public int Height { get; }

    public int SliceCount { get; }
  }
}
