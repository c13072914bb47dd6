/*
 * Code-behind for a dialog panel that uses the given view model as its data context. Its one
 * handler lets the user show or hide the detailed message, and the button's parenthesised label
 * changes to match.
 */
using System.Windows;
using System.Windows.Controls;
using Controls = Evvovik.DeviceManager.Common.Controls;

namespace Evvovik.DeviceManager.Internal.CommonServicesModule.Interactivity
{
	/// <summary>
	///     Interaktionslogik für DefaultDialog.xaml
	/// </summary>
	public partial class DefaultDialog : Grid
	{
		public DefaultDialog(DefaultDialogViewModel viewModel)
		{
			DataContext = viewModel;

			InitializeComponent();
			_btnShowDetails.Content = "(" + Controls.Resources.Resources.ShowDetails + ")";
		}

		private void ShowDetailMessage(object sender, RoutedEventArgs e)
		{
			// Only Hidden counts as closed, so any other state, including Collapsed, falls through
			// and ends up Hidden.
			if (_txtDetailedMessage.Visibility == Visibility.Hidden)
			{
				_txtDetailedMessage.Visibility = Visibility.Visible;
				_btnShowDetails.Content = "(" + Controls.Resources.Resources.HideDetails + ")";

				return;
			}

			_txtDetailedMessage.Visibility = Visibility.Hidden;
			_btnShowDetails.Content = "(" + Controls.Resources.Resources.ShowDetails + ")";
		}
	}
}
