namespace Evvovik.Acquisition.Common.Options.DatacontainerManagement
{
    /// <summary>
    /// Data container settings, bound from the "DataContainerOptions" section.
    /// </summary>
    public class DataContainerOptions
    {
    }
}
