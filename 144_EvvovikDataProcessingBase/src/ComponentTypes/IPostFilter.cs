namespace Evvovik.DataProcessing.Base.ComponentTypes
{
    /// <summary>
    /// Marks a component that filters reconstructed data (post-processing step).
    /// </summary>
    public interface IPostFilter
    {
    }
}
