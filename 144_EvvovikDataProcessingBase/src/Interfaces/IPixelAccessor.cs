using System;

namespace Evvovik.DataProcessing.Base.Interfaces
{
    /// <summary>
    /// Pinned access to the pixels of one or more slices; Dispose unpins them.
    /// </summary>
    public interface IPixelAccessor<T> : IDisposable
    {
        IntPtr DataPointer { get; }

        int PixelSize { get; }

        int Width { get; }

        int Height { get; }

        int SliceCount { get; }

        IntPtr GetSlicePointer(int slice);
    }
}
