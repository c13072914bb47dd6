namespace Evvovik.DeviceManager.API.V1.Common.Interactivity
{
    using Evvovik.DeviceManager.API.V1.Common.Navigation;

    /// <summary>
    /// A modal dialog's view model that receives navigation parameters when it is shown.
    /// </summary>
    public interface IParameterizedModalDialog : IModalDialog, INavigationAware
    {
    }
}
