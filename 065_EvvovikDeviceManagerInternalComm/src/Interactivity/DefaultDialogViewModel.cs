/*
 * Holds the state of a modal message dialog. OnNavigatedTo fills the message, detail, caption,
 * icon, button set and default button from navigation parameters under the DefaultDialogKeys
 * names. Each of the Yes, No and Cancel commands writes one value to ModalDialogResult. Every
 * property raises change notification through SetProperty, so the bound view updates as values
 * arrive and as a choice is made.
 */
using Evvovik.DeviceManager.API.V1.Common.Interactivity;
using Evvovik.DeviceManager.API.V1.Common.Navigation;
using Evvovik.DeviceManager.Common.Tools.Commands;
using Evvovik.DeviceManager.Common.Tools.Mvvm;

namespace Evvovik.DeviceManager.Internal.CommonServicesModule.Interactivity
{
	public class DefaultDialogViewModel : BindableBase, IParameterizedModalDialog
	{
		/// <summary>
		/// Holds the enum's default value until one of the three commands runs.
		/// </summary>
		private ModalDialogResult _modalDialogResult;
		private string _message;
		private string _caption;
		private DialogIcon _icon;
		private DialogButton _buttons;
		private DialogDefaultButton _dialogDefaultButton;
		private string _detailedMessage;

		public ModalDialogResult ModalDialogResult
		{
			get => _modalDialogResult;
			set => SetProperty(ref _modalDialogResult, value);
		}

		public string Message
		{
			get => _message;
			set => SetProperty(ref _message, value);
		}

		public string DetailedMessage
		{
			get => _detailedMessage;
			set => SetProperty(ref _detailedMessage, value);
		}

		public string Caption
		{
			get => _caption;
			set => SetProperty(ref _caption, value);
		}

		public DialogIcon Icon
		{
			get => _icon;
			set => SetProperty(ref _icon, value);
		}

		public DialogButton Buttons
		{
			get => _buttons;
			set => SetProperty(ref _buttons, value);
		}

		public DialogDefaultButton DialogDefaultButton
		{
			get => _dialogDefaultButton;
			set => SetProperty(ref _dialogDefaultButton, value);
		}

		public DelegateCommand CancelCommand { get; }
		public DelegateCommand YesCommand { get; }
		public DelegateCommand NoCommand { get; set; }

		public DefaultDialogViewModel()
		{
			CancelCommand = new DelegateCommand(CancelExecute);
			// YesCommand runs OkExecute, which records Yes rather than a separate OK value.
			YesCommand = new DelegateCommand(OkExecute);
			NoCommand = new DelegateCommand(NoExecute);

		}

		public void OnNavigatedTo(NavigationParameters parameters)
		{
			// Each value is read by its key, so the caller must store it under the matching
			// DefaultDialogKeys constant for it to appear here.
			Message = parameters.GetValue<string>(DefaultDialogKeys.MESSAGE_KEY);
			DetailedMessage = parameters.GetValue<string>(DefaultDialogKeys.DETAILEDMESSAGE_KEY);
			Caption = parameters.GetValue<string>(DefaultDialogKeys.CAPTION_KEY);
			Icon = parameters.GetValue<DialogIcon>(DefaultDialogKeys.ICON_KEY);
			Buttons = parameters.GetValue<DialogButton>(DefaultDialogKeys.BUTTON_KEY);
			DialogDefaultButton = parameters.GetValue<DialogDefaultButton>(DefaultDialogKeys.DEFAULTBUTTON_KEY);
		}

		internal void OkExecute()
		{
			ModalDialogResult = ModalDialogResult.Yes;
		}

		private void NoExecute()
		{
			ModalDialogResult = ModalDialogResult.No;
		}

		internal void CancelExecute()
		{
			ModalDialogResult = ModalDialogResult.Cancel;
		}

		/// <summary>
		/// Empty, so leaving the dialog keeps every field and the recorded result as they were.
		/// </summary>
		public void OnNavigatedFrom()
		{
			
		}
	}
}
