/*
 * Names the navigation-parameter keys a caller uses to pass the dialog's message, detailed
 * message, caption, icon, buttons and default button to DefaultDialogViewModel.OnNavigatedTo.
 */
namespace Evvovik.DeviceManager.Internal.CommonServicesModule.Interactivity
{
	public class DefaultDialogKeys
	{
		public const string DETAILEDMESSAGE_KEY = "DefaultDialog_DETAILEDMESSAGE_KEY";
		public const string MESSAGE_KEY = "DefaultDialog_MessageKey";
		public const string CAPTION_KEY = "DefaultDialog_CAPTION_KEY";
		public const string ICON_KEY = "DefaultDialog_ICON_KEY";
		public const string BUTTON_KEY = "DefaultDialog_BUTTON_KEY";
		public const string DEFAULTBUTTON_KEY = "DefaultDialog_DEFAULTBUTTON_KEY";
		public const string VIEW_KEY = "DefaultDialog_DEFAULTVIEW_KEY";
	}
}
