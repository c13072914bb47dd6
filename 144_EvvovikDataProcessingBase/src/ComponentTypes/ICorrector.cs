namespace Evvovik.DataProcessing.Base.ComponentTypes
{
    /// <summary>
    /// Marks a component that corrects data objects (pre-processing step).
    /// </summary>
    public interface ICorrector
    {
    }
}
