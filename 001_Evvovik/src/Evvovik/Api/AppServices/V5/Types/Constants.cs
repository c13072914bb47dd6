namespace Evvovik.Api.AppServices.V5.Types
{
    /// <summary>
    /// Contains constants that can be used in conjunction 
    /// </summary>
    public class Constants
    {
    }
}
