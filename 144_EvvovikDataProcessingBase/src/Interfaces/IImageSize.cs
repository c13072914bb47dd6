namespace Evvovik.DataProcessing.Base.Interfaces
{
    public interface IImageSize
    {
        int Width { get; }

        int Height { get; }

        int Area { get; }
    }
}
