using System.Collections.Generic;

namespace Evvovik.DataProcessing.Base.Interfaces
{
    public interface IImageCache<TC, TI>
        where TI : IImage<TC>
    {
        IReadOnlyCollection<TI> Cache { get; }

        int Count { get; }

        void Add(TI image);

        void Clear();
    }
}
