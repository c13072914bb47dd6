namespace Evvovik.DataProcessing.Base.ComponentTypes
{
    /// <summary>
    /// Marks a component that extracts information from data objects.
    /// </summary>
    public interface IExtractor
    {
    }
}
