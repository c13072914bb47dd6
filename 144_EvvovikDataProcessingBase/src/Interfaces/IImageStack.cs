using System.Collections.Generic;

namespace Evvovik.DataProcessing.Base.Interfaces
{
    /// <summary>
    /// A stack of equally sized slices, stored either slice by slice or in one contiguous array.
    /// </summary>
    public interface IImageStack<T, TSlice> : IDPDataObject
    {
        int SliceCount { get; }

        int Width { get; }

        int Height { get; }

        IImageSize Size { get; }

        bool IsContiguous { get; }

        T At(int x, int y, int z);

        void Set(int x, int y, int z, T value);

        TSlice GetSlice(int sliceNo);

        IEnumerable<TSlice> GetSlices();

        IEnumerable<TSlice> GetSliceSegment(int offset, int count);

        IEnumerable<IImage<T>> GetISlices();

        void SetSlice(int sliceNo, TSlice slice);

        void SetSlice(int sliceNo, TSlice slice, bool claim);

        IPixelAccessor<T> Lock();

        T[] GetContiguousData();

        void CopyAllData(T[] existingArray);

        bool MakeContiguous();

        bool MakeSliced();

        IImageStack<T, TSlice> Create(IEnumerable<TSlice> slices, bool claim = true);

        int[][,] ConsolidateRowMask(System.Func<string, int, int[,], int[,]> getMetaData);
    }
}
