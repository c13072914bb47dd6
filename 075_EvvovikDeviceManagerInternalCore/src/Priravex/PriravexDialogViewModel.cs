/*
 * Backs the registration dialog with a fixed Address and two commands. The Okay command sets
 * ModalDialogResult to Ok, raising change notification through SetProperty. The Copy command puts
 * Address on the clipboard.
 */
using Evvovik.DeviceManager.API.V1.Common.Interactivity;
using Evvovik.DeviceManager.Common.Tools.Commands;
using Evvovik.DeviceManager.Common.Tools.Mvvm;
using System.Windows;

namespace Evvovik.DeviceManager.Internal.CoreModule.Priravex
{
    public class PriravexDialogViewModel : BindableBase, IModalDialog
    {
        public PriravexDialogViewModel()
        {
            OkayCommand = new DelegateCommand(OnOkay);
            CopyCommand = new DelegateCommand(OnCopy);

            // Address is set once here; its public setter lets it be replaced before copying.
            Address = "https://productregistration.example/";
        }

        public ModalDialogResult ModalDialogResult
        {
            get => _modalDialogResult;
            set => SetProperty(ref _modalDialogResult, value);
        }

        public DelegateCommand OkayCommand { get; }
        public DelegateCommand CopyCommand { get; }

        public string Address { get; set; }

        private ModalDialogResult _modalDialogResult;

        private void OnOkay()
        {
            ModalDialogResult = ModalDialogResult.Ok;
        }

        private void OnCopy()
        {
            // Clipboard.SetText rejects a null string, so Address must be non-null when Copy runs.
            Clipboard.SetText(Address);
        }
    }
}
