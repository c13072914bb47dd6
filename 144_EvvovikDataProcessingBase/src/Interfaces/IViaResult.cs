namespace Evvovik.DataProcessing.Base.Interfaces
{
    public interface IViaResult : IDPDataObject
    {
        byte[] Data { get; }
    }
}
