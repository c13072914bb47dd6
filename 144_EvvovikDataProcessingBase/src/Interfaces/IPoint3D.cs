namespace Evvovik.DataProcessing.Base.Interfaces
{
    public interface IPoint3D
    {
        float X { get; set; }

        float Y { get; set; }

        float Z { get; set; }
    }
}
