using System.Windows;
using System.Windows.Controls;

namespace Evvovik.DeviceManager.Common.Controls.ImageEditor
{
    /// <summary>
    /// Shown over an image while it is being converted.
    /// </summary>
    public class BusySpinner : ProgressBar
    {
        public BusySpinner()
        {
            IsIndeterminate = true;
            Width = 100;
            Height = 10;
            HorizontalAlignment = HorizontalAlignment.Center;
            VerticalAlignment = VerticalAlignment.Center;
        }
    }
}
