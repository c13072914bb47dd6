namespace Evvovik.DataProcessing.Base.Interfaces
{
    public interface IPixelSize
    {
        float Width { get; }

        float Height { get; }
    }
}
