namespace Evvovik.DataProcessing.Base.Interfaces
{
    public interface ISurface : IDPDataObject
    {
        byte[] Data { get; }
    }
}
