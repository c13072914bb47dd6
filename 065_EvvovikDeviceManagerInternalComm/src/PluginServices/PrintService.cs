/*
 * Prints a WPF element through the standard print dialog. It can optionally scale the element to
 * fit the printable area and restores the element's layout transform after printing.
 */
using System;
using System.Windows;
using System.Windows.Media;
using Evvovik.DeviceManager.API.V1.Common.Logging;
using Evvovik.DeviceManager.API.V1.Common.PluginServices;

namespace Evvovik.DeviceManager.Internal.CommonServicesModule.PluginServices
{
	public class PrintService : IPrintService
	{
		private readonly ILogger _log;

		public PrintService(ILoggerFactory loggerFactory)
		{
			_log = loggerFactory.GetLogger(GetType());
		}

		public void PrintFrameworkElement(FrameworkElement element, bool isFitToPage, string description)
		{
			_log.Debug("Starting print dialog.");
			var printDialog = new System.Windows.Controls.PrintDialog();
			// ShowDialog returns a nullable bool, so a cancelled or closed dialog prints nothing.
			if (printDialog.ShowDialog() == true)
			{
				//Save Transform
				var oldTransform = element.LayoutTransform;

				_log.Debug($"Fit to page: {isFitToPage}");

				if (isFitToPage)
				{
					//Get printable size
					var printableWidth = printDialog.PrintableAreaWidth;
					var printableHeight = printDialog.PrintableAreaHeight;

					_log.Debug($"Printing object: Width: {element.ActualWidth}; Height: {element.ActualHeight}");
					_log.Debug($"Printable area: Width: {printableWidth}; Height: {printableHeight}");

					//calculate scaling factor
					var scale = Math.Min(printableWidth / element.ActualWidth, printableHeight / element.ActualHeight);
					element.LayoutTransform = new ScaleTransform(scale, scale);

					var size = new Size(printableWidth, printableHeight);
					// Measure and Arrange lay the element out again at the printable size, so the
					// new scale takes effect before PrintVisual renders it.
					element.Measure(size);
					element.Arrange(new Rect(0, 0, printableWidth, printableHeight));
				}

				// A null description falls back to a fixed print job name.
				var printDescription = description ?? "DeviceManager Printout";
				_log.Info("Printing document: " + printDescription);
				printDialog.PrintVisual(element, printDescription);

				//Restore transform
				element.LayoutTransform = oldTransform;
			}

			_log.Debug("Finish print dialog.");
		}
	}
}
