/*
 * Turns a nullable connection flag into an ImageBrush for a WPF binding: true shows an apply icon
 * and false a cancel icon, both loaded from pack URIs into a shared controls assembly. Null or a
 * non-bool value yields no brush, and converting back is not supported.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace Evvovik.DeviceManager.Internal.XrayModule.Converters
{
	[ValueConversion(typeof(bool?), typeof(Brush))]
	public class IsConnectionOkToBrushConverter : IValueConverter
	{
		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			// Returning Binding.DoNothing for UnsetValue leaves the target's current value in
			// place instead of clearing it.
			if (value == System.Windows.DependencyProperty.UnsetValue)
			{
				return Binding.DoNothing;
			}

			ImageBrush brush = null;
			if (value != null && value is bool)
			{
				brush = GetBrush((bool?)value);
			}

			return brush;
		}

		/// <summary>
		/// A null flag gives a null brush; otherwise a new BitmapImage is created on every call.
		/// </summary>
		public static ImageBrush GetBrush(bool? isConnectionOk)
		{
			ImageBrush brush = null;
			if (isConnectionOk.HasValue)
			{
				var iconUri = GetIconUri(isConnectionOk.Value);

				brush = new ImageBrush
				{
					ImageSource = new BitmapImage(new Uri(iconUri, UriKind.Absolute))
				};
			}

			return brush;
		}

		public static string GetIconUri(bool isConnectionOk)
		{
			string uri;
			if (isConnectionOk)
			{
				uri = "pack://application:,,,/VelnoLin.Fundamentals.UI.Controls;component/Resources/Icons/IconApply.png";
			}
			else
			{
				uri = "pack://application:,,,/VelnoLin.Fundamentals.UI.Controls;component/Resources/Icons/IconCancel.png";
			}

			return uri;
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			throw new NotSupportedException();
		}
	}
}
