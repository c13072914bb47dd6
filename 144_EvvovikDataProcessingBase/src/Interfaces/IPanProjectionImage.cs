namespace Evvovik.DataProcessing.Base.Interfaces
{
    public interface IPanProjectionImage<T> : IProjectionImage<T>
    {
        float FramePosition { get; set; }

        IPoint3D RayDirection { get; set; }
    }
}
