/*
 * Fills the report-detail screen for one quality check. Navigation supplies a BaseTestViewItem,
 * its export model is loaded through IQualityCheckDataLoader, and a tab view for each available
 * part is added to "ShowReportViewRegion" through RegionViewAdder. The report tab is added first,
 * then the exposure tab, then one tab for each additional medium. The exposure tab holds a single
 * image for acceptance tests and an image with comparison media otherwise. IsInitializing covers
 * the load, and IsErrorState flags a failed load or data with neither report nor main image.
 */
using System;
using System.Linq;
using Evvovik.DeviceManager.API.Internal.Xray;
using Evvovik.DeviceManager.API.V1.Common.Logging;
using Evvovik.DeviceManager.API.V1.Common.Navigation;
using Evvovik.DeviceManager.API.V1.Common.Workflow;
using Evvovik.DeviceManager.Common.Tools.Commands;
using Evvovik.DeviceManager.Common.Tools.Mvvm;
using Evvovik.DeviceManager.Internal.XrayModule.ReportList.ViewItems;
using Evvovik.DeviceManager.Internal.XrayServicesModule.ExportServices;
using Evvovik.DeviceManager.XrayModule.Resources.Properties;

namespace Evvovik.DeviceManager.Internal.XrayModule.ShowReport
{
    public class ShowReportViewModel : BindableBase, INavigationAware
    {
        private readonly IQualityCheckDataLoader _qualityCheckDataLoader;
        private readonly IWorkflowManager _workflowManager;
        private readonly RegionViewAdder _regionViewAdder;
        private readonly ILogger _log;
        private bool _isInitializing;
        private bool _isErrorState;

        public ShowReportViewModel(
            ILoggerFactory loggerFactory,
            RegionViewAdder regionViewAdder,
            IQualityCheckDataLoader qualityCheckDataLoader,
            IWorkflowManager workflowManager)
        {
            _workflowManager = workflowManager;
            _regionViewAdder = regionViewAdder;
            _qualityCheckDataLoader = qualityCheckDataLoader;

            _log = loggerFactory.GetLogger(GetType());

            // Back has no CanExecute check, so it stays enabled during loading and in the error
            // state.
            BackCommand = new DelegateCommand(OnBack);
        }

        public bool IsInitializing
        {
            get
            {
                return _isInitializing;
            }

            set
            {
                SetProperty(ref _isInitializing, value);
            }
        }

        public bool IsErrorState
        {
            get
            {
                return _isErrorState;
            }

            set
            {
                SetProperty(ref _isErrorState, value);
            }
        }

        public DelegateCommand BackCommand { get; }

        public void OnNavigatedTo(NavigationParameters parameters)
        {
            // A null or empty parameter set, or a missing or null ReportViewItem, only logs an
            // error; nothing loads and IsErrorState keeps its value.
            if (parameters != null && parameters.Any())
            {
                if (parameters.TryGetValue("ReportViewItem", out BaseTestViewItem itemToDisplay)
                    && itemToDisplay != null)
                {
                    _log.Info($"Showing report and images for quality check with Guid {itemToDisplay.Guid}");
                    InitializeViewItems(itemToDisplay);
                }
                else
                {
                    _log.Error("ShowReportViewModel.OnNavigatedTo: Parameter ReportViewItem not provided.");
                }
            }
            else
            {
                _log.Error("ShowReportViewModel.OnNavigatedTo: No parameters available");
            }
        }

        public void OnNavigatedFrom()
        {
        }

        /// <summary>
        /// async void and called from navigation without being awaited. Any exception from loading
        /// or from adding tabs is caught below and turns into IsErrorState.
        /// </summary>
        public async void InitializeViewItems(BaseTestViewItem itemToDisplay)
        {
            try
            {
                IsInitializing = true;

                // The loader receives the same export model conversion that the export dialog
                // passes to its exporter.
                var qualityCheckData = await _qualityCheckDataLoader.Load(itemToDisplay.ToExportModel());

                AddReportTabItem(qualityCheckData);

                // Acceptance tests get one image tab. Every other item type gets a comparison tab,
                // which needs both the quality-check media and the comparison media.
                if (itemToDisplay is AcceptanceTestViewItem)
                {
                    AddSingleImageTabItem(qualityCheckData.QualityCheckMedia, Resources.ShowReport_Exposure);
                }
                else
                {
                    AddComparisonTabItem(
                        qualityCheckData.QualityCheckMedia,
                        qualityCheckData.ComparisonMedia,
                        Resources.ShowReport_Exposure);
                }

                // Each additional medium gets its own single-image tab, added after the exposure
                // tab.
                foreach (var media in qualityCheckData.AdditionalMedia)
                {
                    AddSingleImageTabItem(media, Resources.AdditionalExposure);
                }

                // An error only when both report and main image are missing. For example, with no
                // report, no main image and two additional media, two tabs are added and
                // IsErrorState is still true.
                IsErrorState = qualityCheckData.QualityCheckMedia == null && qualityCheckData.Report == null;
            }
            catch (Exception exception)
            {
                _log.Error($"{nameof(InitializeViewItems)}: Error on {nameof(InitializeViewItems)}", exception);
                // Tabs added before the failure stay in the region; only the flag changes.
                IsErrorState = true;
            }
            finally
            {
                IsInitializing = false;
            }
        }

        private void AddReportTabItem(QualityCheckData qualityCheckData)
        {
            // Without a report no report tab is added; the whole QualityCheckData travels under
            // the key produced by nameof, "QualityCheckData".
            if (qualityCheckData.Report != null)
            {
                var parameters = new NavigationParameters
                {
                    {nameof(QualityCheckData), qualityCheckData}
                };
                _regionViewAdder.AddView<ReportTabItem>("ShowReportViewRegion", parameters);
            }
        }

        private void AddSingleImageTabItem(QualityCheckMedia qualityCheckMedia, string tabTitle)
        {
            // A null medium adds no tab and only logs an error; this applies to additional media
            // as well.
            if (qualityCheckMedia != null)
            {
                var parameters = new NavigationParameters
                {
                    {"Media", qualityCheckMedia},
                    {"Title", tabTitle}
                };

                _regionViewAdder.AddView<ImageEditorTabItem>(
                    "ShowReportViewRegion",
                    parameters);
            }
            else
            {
                _log.Error("AT image is null. Will not create an acceptance test view item.");
            }
        }

        private void AddComparisonTabItem(
            QualityCheckMedia media,
            QualityCheckMedia comparisonMedia,
            string tabTitle)
        {
            // If either medium is missing, no exposure tab is added at all, and only a warning is
            // logged.
            if (comparisonMedia == null)
            {
                _log.Warn("Not creating any constancy test view items: no acceptance test image could be loaded");
                return;
            }

            if (media == null)
            {
                _log.Warn("Not creating any constancy test view items: no constancy test image given");
                return;
            }

            // Differs from the single-image parameters only by the extra "ComparisonMedia" entry;
            // both go to ImageEditorTabItem.
            var parameters = new NavigationParameters
            {
                {"ComparisonMedia", comparisonMedia},
                {"Media", media},
                {"Title", tabTitle}
            };

            _regionViewAdder.AddView<ImageEditorTabItem>("ShowReportViewRegion", parameters);
        }

        private void OnBack()
        {
            _workflowManager.GoBack();
        }
    }
}
