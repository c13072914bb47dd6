/*
 * Drives a modal export dialog for selected quality-check reports. Navigation hands in the items,
 * the user picks a target folder, and IQualityCheckExporter is pointed at a new timestamped
 * subfolder inside it. The exporter's progress reports reach the UI dispatcher through the nested
 * DispatcherProgress and feed ReportProgress, which rewrites the failure list, the progress value
 * and the status text. StartExport, DoAbort and SetProgress share the CancellationTokenSource
 * created for each export. IsExporting gates the Close and Abort commands, and Close turns the
 * final ExportStatus into the dialog result.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using Evvovik.DeviceManager.API.Internal.Xray;
using Evvovik.DeviceManager.API.V1.Common.Interactivity;
using Evvovik.DeviceManager.API.V1.Common.Logging;
using Evvovik.DeviceManager.API.V1.Common.Navigation;
using Evvovik.DeviceManager.Common.Tools.Commands;
using Evvovik.DeviceManager.Common.Tools.Mvvm;
using Evvovik.DeviceManager.Common.Tools.Threading;
using Evvovik.DeviceManager.Internal.XrayModule.ReportList.ViewItems;
using Evvovik.DeviceManager.XrayModule.Resources.Properties;

namespace Evvovik.DeviceManager.Internal.XrayModule.ReportExport
{
    public class ExportReportsViewModel : BindableBase, IParameterizedModalDialog, INavigationAware
    {
        private readonly IQualityCheckExporter _qualityCheckExporter;
        private readonly IFolderBrowserService _folderBrowserService;
        private readonly ILogger _log;
        private ExportStatus _exportStatus;
        private ModalDialogResult _modalDialogResult;
        private string _statusMessage;
        private int _progress;
        private ObservableCollection<string> _failedExports;
        /// <summary>
        /// Created anew by each StartExport after a folder is chosen; SetProgress and DoAbort read
        /// it, so both expect an export to have started.
        /// </summary>
        private CancellationTokenSource _cancellationTokenSource;

        public ExportReportsViewModel(
            IFolderBrowserService folderBrowserService,
            ILoggerFactory loggerFactory,
            IQualityCheckExporter qualityCheckExporter)
        {
            _folderBrowserService = folderBrowserService;
            _qualityCheckExporter = qualityCheckExporter;
            _log = loggerFactory.GetLogger(GetType());

            // Both commands re-evaluate CanExecute only when IsExporting changes, because its
            // setter calls CommandsRaiseCanExecuteChanged.
            CloseCommand = new DelegateCommand(Close, CanClose);
            AbortCommand = new DelegateCommand(DoAbort, CanAbort);
            FailedExports = new ObservableCollection<string>();
            // HasFailedExports is computed, so this handler raises its change notification on
            // every change to the collection; OnNavigatedFrom detaches it again.
            FailedExports.CollectionChanged += FailedExportsOnCollectionChanged;
        }

        public ModalDialogResult ModalDialogResult
        {
            get
            {
                return _modalDialogResult;
            }

            set
            {
                SetProperty(ref _modalDialogResult, value);
            }
        }

        private bool _isExporting;

        public bool IsExporting
        {
            get
            {
                return _isExporting;
            }

            set
            {
                SetProperty(ref _isExporting, value);
                // Close is enabled only while not exporting and Abort only while exporting, so
                // every change to this flag must refresh both commands.
                CommandsRaiseCanExecuteChanged();
            }
        }

        public string StatusMessage
        {
            get
            {
                return _statusMessage;
            }

            set
            {
                SetProperty(ref _statusMessage, value);
            }
        }

        public ExportStatus ExportStatus
        {
            get
            {
                return _exportStatus;
            }

            set
            {
                SetProperty(ref _exportStatus, value);
            }
        }

        public ObservableCollection<string> FailedExports
        {
            get
            {
                return _failedExports;
            }

            set
            {
                SetProperty(ref _failedExports, value);
            }
        }

        public bool HasFailedExports => FailedExports.Count > 0;

        public int Progress
        {
            get
            {
                return _progress;
            }

            set
            {
                SetProperty(ref _progress, value);
            }
        }

        public DelegateCommand CloseCommand { get; set; }

        public DelegateCommand AbortCommand { get; set; }

        public void OnNavigatedTo(NavigationParameters parameters)
        {
            if (parameters == null)
            {
                _log.Error("Could not start exporting. Navigation parameters were null");
                return;
            }

            // When the "SelectedItems" value cannot be read as a List<BaseTestViewItem>, only an
            // error is logged and no export starts.
            if (parameters.TryGetValue("SelectedItems", out List<BaseTestViewItem> itemsToExport))
            {
                StartExport(itemsToExport);
            }
            else
            {
                _log.Error($"Could not extract items to export from navigation parameters: {parameters}");
            }
        }

        public void OnNavigatedFrom()
        {
            FailedExports.CollectionChanged -= FailedExportsOnCollectionChanged;
        }

        /// <summary>
        /// async void and started from navigation without being awaited, so failures are handled
        /// inside. A null or empty list returns before the folder dialog is shown.
        /// </summary>
        public async void StartExport(List<BaseTestViewItem> itemsToExport)
        {
            if (itemsToExport == null || !itemsToExport.Any())
            {
                return;
            }

            string targetPath = null;
            // Cancelling the folder dialog or choosing no path closes the dialog with Cancel before
            // any state changes.
            if (!_folderBrowserService.ShowDialog(
                    Resources.ReportListExportFolder,
                    out targetPath)
                    || string.IsNullOrEmpty(targetPath))
            {
                ModalDialogResult = ModalDialogResult.Cancel;
                return;
            }

            // Timing starts after the folder is picked, so the logged duration excludes time spent
            // in the folder dialog.
            var stopWatch = Stopwatch.StartNew();
            string pathToOpen = null;
            IsExporting = true;
            // Abort cancels this source, and its token reaches the exporter through DoExport.
            _cancellationTokenSource = new CancellationTokenSource();
            try
            {
                pathToOpen = CreateFolders(targetPath);
                // The exporter gets the new subfolder, not the folder the user picked.
                _qualityCheckExporter.TargetPath = pathToOpen;
                await DoExport(itemsToExport, _cancellationTokenSource.Token);
                // DoExport reports failed items through a Failed status rather than by throwing.
                // So the subfolder is handed to Process.Start even when some reports failed.
                Process.Start(pathToOpen);
                _log.Debug($"Finished exporting in {stopWatch.ElapsedMilliseconds} ms");
            }
            catch (OperationCanceledException)
            {
                // Abort has already set the status and cleared IsExporting, so cancellation is
                // only logged here and Process.Start is skipped.
                _log.Info("User canceled export");
            }
            catch (Exception exception)
            {
                // An empty exception message is replaced by a generic text, so the status never
                // ends in a bare colon.
                var exceptionMessage = string.IsNullOrEmpty(exception.Message)
                    ? Resources.NoErrorDetailsAvailable
                    : exception.Message;

                ShowExportStatus(
                    $"{Resources.ExportStatusFailed}: {exceptionMessage}",
                    ExportStatus.Failed);
                SetProgress(100);
                _log.Info($"Finished exporting in {stopWatch.ElapsedMilliseconds} ms: failed");
                _log.Error("Error on exporting", exception);
            }
            finally
            {
                // Runs after success, cancellation and failure alike, re-enabling Close and
                // disabling Abort.
                IsExporting = false;
            }
        }

        private string CreateFolders(string targetPath)
        {
            // The folder name is Export_Evvovik_ followed by year, month, day, hour ("hh", 12-hour
            // clock) and minute, joined by underscores.
            var reportFolderName = $"Export_Evvovik_{DateTime.Now:yyyy_MM_dd_hh_mm}";
            var reportFolderPath = Path.Combine(targetPath, reportFolderName);

            // CreateDirectory also succeeds when the folder already exists, so a second export in
            // the same minute writes into the same folder.
            Directory.CreateDirectory(reportFolderPath);
            _log.Info("Created folder " + reportFolderPath);
            return reportFolderPath;
        }

        private async Task DoExport(List<BaseTestViewItem> itemsToExport, CancellationToken cancellationToken)
        {
            // Clears any earlier message and marks the run as exporting before the first progress
            // report arrives.
            ShowExportStatus(string.Empty, ExportStatus.Exporting);

            // A starting report built from the item count goes through ReportProgress, so the
            // status text and failure list are set before the exporter reports anything.
            ReportProgress(new ExportProgress(itemsToExport.Count));

            // Deferred LINQ query: ToExportModel runs for each item only when the exporter
            // enumerates the sequence.
            var models = itemsToExport.Select(it => it.ToExportModel());
            // ConfigureAwait(false) lets the rest of this method resume off the UI thread. That is
            // why the status updates below go through ShowExportStatus, which calls SwitchToUi
            // before setting bound properties.
            await _qualityCheckExporter.Export(models, new DispatcherProgress(ReportProgress), cancellationToken)
                .ConfigureAwait(false);

            // FailedExports now holds the list from the last progress report. For example, 2
            // failures out of 10 items format ExportView_Failed with 2 and 10.
            if (FailedExports.Count > 0)
            {
                ShowExportStatus(
                    string.Format(Resources.ExportView_Failed, FailedExports.Count, itemsToExport.Count),
                    ExportStatus.Failed);
                _log.Warn(
                    $"Export failed: {FailedExports.Count} from {itemsToExport.Count} reports failed to export");
            }
            else
            {
                ShowExportStatus(Resources.ExportStatusSuccess, ExportStatus.Success);
                _log.Info("Export finished successfully");
            }
        }

        /// <summary>
        /// Each report's failure list replaces the whole collection rather than being appended.
        /// </summary>
        private void ReportProgress(ExportProgress exportProgress)
        {
            FailedExports.Clear();
            FailedExports.AddRange(exportProgress.FailedExports);

            SetProgress(exportProgress.Progress);
            // The shown position is FinishedItemsCount + 1, the item now in progress: with 3 of 10
            // finished, the text is formatted with 4 and 10.
            ShowExportStatus(
                string.Format(
                    Resources.ExportView_StatusText,
                    exportProgress.FinishedItemsCount + 1,
                    exportProgress.AllItemsCount),
                ExportStatus.Exporting);
        }

        private void DoAbort()
        {
            // StartExport's cancellation handler only logs, so the aborted status and the
            // IsExporting reset are done here.
            _cancellationTokenSource.Cancel();
            SetProgress(100);
            ShowExportStatus(Resources.ReportList_ExportAborted, ExportStatus.Failed);
            // Cleared here directly, so Close becomes available at once instead of waiting for the
            // export task to unwind.
            IsExporting = false;
        }

        private bool CanAbort()
        {
            return IsExporting;
        }

        private void SetProgress(int value)
        {
            // Once cancellation is requested, progress updates are ignored, so late reports from
            // the exporter cannot move the value.
            if (_cancellationTokenSource.IsCancellationRequested)
            {
                return;
            }

            Application.Current.Dispatcher.SwitchToUi();
            // Clamps to 0..100: 130 becomes 100 and -5 becomes 0.
            if (value > 100d)
            {
                Progress = 100;
            }
            else if (value < 0d)
            {
                Progress = 0;
            }
            else
            {
                Progress = value;
            }
        }

        private void ShowExportStatus(string message, ExportStatus status)
        {
            Application.Current.Dispatcher.SwitchToUi();
            StatusMessage = message;
            ExportStatus = status;
        }

        private void CommandsRaiseCanExecuteChanged()
        {
            _log.Debug("CommandsRaiseCanExecuteChanged");
            Application.Current.Dispatcher.SwitchToUi();
            CloseCommand?.RaiseCanExecuteChanged();
            AbortCommand?.RaiseCanExecuteChanged();
        }

        private void Close()
        {
            // Ok only after a successful export; failed, aborted or unfinished exports close with
            // Cancel.
            ModalDialogResult = ExportStatus == ExportStatus.Success ? ModalDialogResult.Ok : ModalDialogResult.Cancel;
        }

        private bool CanClose()
        {
            return !IsExporting;
        }

        private void FailedExportsOnCollectionChanged(object sender, NotifyCollectionChangedEventArgs notifyCollectionChangedEventArgs)
        {
            RaisePropertyChanged(nameof(HasFailedExports));
        }

        /// <summary>
        /// Forwards each report to the handler on the application's UI dispatcher, whatever thread
        /// the exporter reports from.
        /// </summary>
        private class DispatcherProgress : IProgress<ExportProgress>
        {
            private readonly Action<ExportProgress> _handler;

            public DispatcherProgress(Action<ExportProgress> handler)
            {
                _handler = handler;
            }

            public void Report(ExportProgress value)
            {
                // Dispatcher.Invoke runs the handler synchronously on the UI thread, so the
                // reporting thread waits until the view model has been updated. Unlike
                // Progress<T>, delivery does not depend on the synchronization context at
                // construction time.
                Application.Current.Dispatcher.Invoke(() => _handler(value));
            }
        }
    }
}
