namespace Evvovik.DataProcessing.Base.Interfaces
{
    public interface IProjectionImage<T> : IImage<T>, IProjectionInfo
    {
    }
}
