namespace Evvovik.DataProcessing.Base.ComponentTypes
{
    /// <summary>
    /// Marks a component that reconstruction unit.
    /// </summary>
    public interface IRCU
    {
    }
}
