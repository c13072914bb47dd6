/*
 * Shows a password dialog through the dialog service and reports Ok only when the application
 * state accepts the password for service mode. The wrapper asks the dialog service for the view,
 * whose constructor makes the injected view model its DataContext, and the view model's commands
 * set ModalDialogResult to Ok or Cancel. The view keeps a masked PasswordBox and a clear-text
 * TextBox in step on each key release, so the two boxes that ShowPasswordAsClearText switches
 * between hold the same text. A rejected password sets no result but fills PasswordErrorText,
 * which the next typed key clears.
 */
using Evvovik.DeviceManager.API.Internal.Interactivity;
using Evvovik.DeviceManager.API.V1.Common;
using Evvovik.DeviceManager.API.V1.Common.Interactivity;
using Evvovik.DeviceManager.API.V1.Common.Logging;
using Evvovik.DeviceManager.Common.Tools.Commands;
using Evvovik.DeviceManager.Common.Tools.Mvvm;
using Evvovik.DeviceManager.CoreModule.Resources.Properties;
using System.Windows;
using System.Windows.Controls;
using Key = System.Windows.Input.Key;
using KeyEventArgs = System.Windows.Input.KeyEventArgs;
using PasswordBox = System.Windows.Controls.PasswordBox;
using TextBox = System.Windows.Controls.TextBox;

namespace Evvovik.DeviceManager.Internal.CoreModule.Components.ServiceModeModal
{
    public class ServiceModeModalWrapper : IServiceModeModalWrapper
    {
        private readonly IDialogService _dialogService;

        public ServiceModeModalWrapper(IDialogService dialogService)
        {
            _dialogService = dialogService;
        }

        public ModalDialogResult ShowServiceModeModal()
        {
            return _dialogService.ShowDialog<ServiceModeModal>();
        }
    }

    /// <summary>
    ///     Interaction logic for ServiceModeModal.xaml
    /// </summary>
    public partial class ServiceModeModal
    {
        public ServiceModeModal(ServiceModeModalViewModel viewModel)
        {
            DataContext = viewModel;
            ViewModel = viewModel;
            InitializeComponent();

            // Both boxes share one handler, so switching between masked and clear text moves focus
            // to whichever box has just become visible.
            PasswordMaskedInput.IsVisibleChanged += PasswordMaskedInputOnIsVisibleChanged;
            PasswordClearInput.IsVisibleChanged += PasswordMaskedInputOnIsVisibleChanged;
        }

        public ServiceModeModalViewModel ViewModel { get; }

        private void PasswordMaskedInput_OnKeyUp(object sender, KeyEventArgs e)
        {
            // A Return key release changes nothing here, so it neither clears the error text nor
            // copies text between the boxes; any other key clears the error and copies the masked
            // password into the clear box.
            if (e.Key == Key.Return)
            {
                return;
            }

            ViewModel.PasswordErrorText = string.Empty;
            PasswordClearInput.Text = PasswordMaskedInput.Password;
        }

        private void PasswordClearInput_OnKeyUp(object sender, KeyEventArgs e)
        {
            // Same rule in the other direction: any key other than Return copies the clear text
            // back into the PasswordBox, so Ok, which reads the PasswordBox, sees what was typed
            // in either box.
            if (e.Key == Key.Return)
            {
                return;
            }

            ViewModel.PasswordErrorText = string.Empty;
            PasswordMaskedInput.Password = PasswordClearInput.Text;
        }

        private void PasswordMaskedInputOnIsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Only a change to visible needs work; hiding a box leaves focus handling to the other
            // box's event.
            if (!(bool) e.NewValue)
            {
                return;
            }

            if (sender is PasswordBox passwordBox)
            {
                // The PasswordBox gets all of its content selected, so the next keystroke replaces
                // it, while the TextBox keeps its text and gets the caret at the end, e.g. "abc"
                // gives CaretIndex 3.
                passwordBox.Focus();
                passwordBox.SelectAll();
            }

            if (sender is TextBox textBox)
            {
                textBox.Focus();
                textBox.CaretIndex = textBox.Text.Length;
            }
        }
    }

    public class ServiceModeModalViewModel : BindableBase, IModalDialog
    {
        private readonly ILogger _log;

        private readonly IApplicationState _applicationState;
        private ModalDialogResult _modalDialogResult;
        private bool _showPasswordAsClearText;
        private string _passwordErrorText;

        public ServiceModeModalViewModel(IApplicationState applicationState, ILoggerFactory loggerFactory)
        {
            _applicationState = applicationState;
            _log = loggerFactory.GetLogger(GetType());
            OkCommand = new DelegateCommand<PasswordBox>(Ok);
            CancelCommand = new DelegateCommand(Cancel);
            TogglePasswordModeCommand = new DelegateCommand(TogglePasswordMode);
        }

        public DelegateCommand CancelCommand { get; }
        public DelegateCommand TogglePasswordModeCommand { get; }
        public DelegateCommand<PasswordBox> OkCommand { get; }

        public string PasswordErrorText
        {
            get => _passwordErrorText;
            set => SetProperty(ref _passwordErrorText, value);
        }

        public bool ShowPasswordAsClearText
        {
            get { return _showPasswordAsClearText; }
            set { SetProperty(ref _showPasswordAsClearText, value); }
        }

        public ModalDialogResult ModalDialogResult
        {
            get { return _modalDialogResult; }
            set { SetProperty(ref _modalDialogResult, value); }
        }

        private void Cancel()
        {
            ModalDialogResult = ModalDialogResult.Cancel;
        }

        /// <summary>
        /// The attempt is logged without the password; a false result from EnterServiceMode leaves
        /// ModalDialogResult unchanged.
        /// </summary>
        private void Ok(PasswordBox passwordBox)
        {
            _log.Info("Trying to enter service mode");
            if (_applicationState.EnterServiceMode(passwordBox.Password))
            {
                ModalDialogResult = ModalDialogResult.Ok;
            }
            else
            {
                PasswordErrorText = Resources.EnteredPasswordNotValid;
            }
        }

        private void TogglePasswordMode()
        {
            // Flipping the flag switches which of the two synchronized boxes is shown.
            ShowPasswordAsClearText = !ShowPasswordAsClearText;
        }
    }
}
