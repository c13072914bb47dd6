using Evvovik.DeviceManager.API.V1.Common.Interactivity;

namespace Evvovik.DeviceManager.API.Internal.Interactivity
{
    /// <summary>
    /// Defines the contract for a modular access of the Service Mode modal
    /// </summary>
    public interface IServiceModeModalWrapper
    {
        /// <summary>
        /// Shows the Service Modal in a blocking manner, so that execution resumes as soon as the modal closes
        /// </summary>
        /// <returns>The dialog result</returns>
        ModalDialogResult ShowServiceModeModal();
    }
}
