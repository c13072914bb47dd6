/*
 * Guards navigation away from edited data. Callers set UnsavedChanges, and IsOkayToLeave either
 * passes straight through or asks the user in a Yes/No dialog whether to discard the edits.
 */
using Evvovik.DeviceManager.API.V1.Common;
using Evvovik.DeviceManager.API.V1.Common.Interactivity;
using Evvovik.DeviceManager.API.V1.Common.Logging;
using Evvovik.DeviceManager.CoreModule.Resources.Properties;

namespace Evvovik.DeviceManager.Internal.CommonServicesModule.PluginServices
{
    public class ChangeManager : IChangeManager
    {
        private readonly IDialogService _dialogService;
        private readonly ILogger _log;

        public ChangeManager(IDialogService dialogService, ILoggerFactory loggerFactory)
        {
            _dialogService = dialogService;
            _log = loggerFactory.GetLogger(this.GetType());
        }

        public bool UnsavedChanges { get; set; }

        public bool IsOkayToLeave()
        {
            if (!UnsavedChanges)
            {
                _log.Info("There are no unsaved changes. It is therefore okay to leave.");
                return true;
            }

            // Answering Yes discards the edits by clearing the flag, so later calls pass without
            // prompting. Any other dialog result keeps the flag and makes the caller stay.
            if (_dialogService.ShowDefaultDialog(Resources.ChangeManager_Message, Resources.ChangeManager_Title, DialogButton.YesNo, DialogIcon.Question) == ModalDialogResult.Yes)
            {
                UnsavedChanges = false;
                _log.Info("Discarding unsaved changes");
                return true;
            }

            _log.Info("It is not okay to leave. There are still unsaved changes.");
            return false;
        }
    }
}
