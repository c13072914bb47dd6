/*
 * Tab content that shows a quality-check PDF report as an image and prints it. On first navigation
 * it takes QualityCheckData from the parameters, renders page 0 of the wrapped PDF into a frozen
 * drawing image, and sizes itself to that image. The print command rebuilds the report through the
 * PDF creator using current site information and prints the result. This instance is given to the
 * command as its error handler.
 */
using Evvovik.DeviceManager.API.Internal.Regions;
using Evvovik.DeviceManager.API.Internal.Xray;
using Evvovik.DeviceManager.API.V1.Common.Logging;
using Evvovik.DeviceManager.API.V1.Common.Navigation;
using Evvovik.DeviceManager.API.V1.Xray.QualityChecks;
using Evvovik.DeviceManager.Common.Tools.Commands;
using Evvovik.DeviceManager.Common.Tools.Mvvm;
using Evvovik.DeviceManager.Internal.XrayServicesModule.ExportServices.Reports;
using Evvovik.DeviceManager.Internal.XrayServicesModule.ExportServices.SiteInfo;
using Evvovik.DeviceManager.XrayModule.Resources.Properties;
using System;
using System.IO;
using System.Threading.Tasks;
using System.Windows.Media;

namespace Evvovik.DeviceManager.Internal.XrayModule.ShowReport
{
    public class ReportTabItemViewModel : BindableBase, INavigationAware, IKeepAlive, IViewHostedInTabControlAware, IErrorHandler
    {
        private readonly ISiteInformationCache _siteInformationCache;
        private readonly IQualityCheckPdfCreator _qualityCheckPdfCreator;

        private readonly ILogger _log;

        private bool _isInitialized;
        private ImageSource _report;

        /// <summary>
        /// Width and Height start at 1 and take the rendered report's size once a report is loaded.
        /// </summary>
        private double _height = 1;


        private double _width = 1;

        private QualityCheckData _qualityCheckData;

        public string Title { get; set; } = Resources.ShowReportView_TestReport;
        public ReportTabItemViewModel(ILoggerFactory loggerFactory,
            ISiteInformationCache siteInformationCache,
            IQualityCheckPdfCreator qualityCheckPdfCreator)
        {
            _siteInformationCache = siteInformationCache;
            _qualityCheckPdfCreator = qualityCheckPdfCreator;
            _log = loggerFactory.GetLogger(GetType());

            PrintCommand = new AsyncCommand(OnPrintAsync, this);
        }

        public ImageSource ReportImage
        {
            get => _report;
            set => SetProperty(ref _report, value);
        }

        public double Width
        {
            get => _width;
            set => SetProperty(ref _width, value);
        }

        public double Height
        {
            get => _height;
            set => SetProperty(ref _height, value);
        }
        public IAsyncCommand PrintCommand { get; set; }

        public bool KeepAlive => true;

        public ImageSource PreviewImage { get; set; }
        public void OnNavigatedTo(NavigationParameters parameters)
        {
            // Later navigations to this kept-alive instance reuse the report that is already
            // rendered.
            if (_isInitialized)
            {
                return;
            }
            _qualityCheckData = parameters.GetValue<QualityCheckData>("QualityCheckData");
            // Only a PdfDocumentWrapper can be rendered; any other report type is logged and
            // skipped.
            var imageWrapper = _qualityCheckData.Report as PdfDocumentWrapper;
            if (imageWrapper != null)
            {
                var pdfImageSource = imageWrapper
                    .GetWrappedObject()
                    .SaveAsDrawingImage(0);
                // Frozen so the drawing becomes read-only and usable across threads.
                pdfImageSource.Freeze();
                ReportImage = pdfImageSource;
                Width = ReportImage.Width;
                Height = ReportImage.Height;
            }
            else
            {
                _log.Error("Could not display the pdf report as I was given none.");
                // Returning before the flag is set leaves the instance uninitialized, so the next
                // navigation tries again.
                return;
            }
            _isInitialized = true;
        }

        public void OnNavigatedFrom()
        {
        }

        private async Task OnPrintAsync()
        {
            _log.Info("Printing Quality Check PDF");
            var siteInformation = await _siteInformationCache.GetAsync();
            using (var stream = new MemoryStream())
            {
                // The current report is copied into a memory stream and wrapped again, so the new
                // QualityCheckData carries its own PDF instance while every other field is copied
                // unchanged.
                _qualityCheckData.Report.SaveToStream(stream);

                QualityCheckData qualityCheckData = new QualityCheckData(_qualityCheckData.DeviceName, _qualityCheckData.QualityCheckName, new PdfDocumentWrapper(stream), _qualityCheckData.QualityCheckMedia, _qualityCheckData.ComparisonMedia, _qualityCheckData.AdditionalMedia, _qualityCheckData.IsAcceptanceTest, _qualityCheckData.ExecutionDate);
                var childReport = _qualityCheckPdfCreator.CreatePdf(qualityCheckData, siteInformation);
                // Printing stays inside the using block, while the stream the new wrapper was
                // built from is still open.
                childReport.Print();
                _log.Info("Quality Check PDF printed successfully.");
            }
        }

        public void HandleError(Exception ex)
        {
            // Logs the failure instead of rethrowing it.
            _log.Error("Error while trying to print report.", ex);
        }
    }
}
