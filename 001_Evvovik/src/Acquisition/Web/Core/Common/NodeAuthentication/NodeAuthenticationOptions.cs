namespace Evvovik.Acquisition.Web.Core.Common.NodeAuthentication
{
    /// <summary>
    /// Node authentication settings, bound from the "NodeAuthenticationOptions" section.
    /// </summary>
    public class NodeAuthenticationOptions
    {
        public bool DevelopmentMode { get; set; }
    }
}
