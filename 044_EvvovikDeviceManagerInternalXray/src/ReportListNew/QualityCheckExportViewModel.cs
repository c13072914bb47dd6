/*
 * Wraps another quality check view model for export, passing every property through except
 * IsEnabled, which it inverts. The constructor sets the wrapped model's IsEnabled to false, so a
 * new wrapper reports true, and setting the wrapper to false sets the wrapped model back to true.
 */
using System;
using Evvovik.DeviceManager.API.V1.Xray.Types.DeviceService;
using Evvovik.DeviceManager.Common.Tools.Mvvm;

namespace Evvovik.DeviceManager.Internal.XrayModule.ReportListNew
{
    public class QualityCheckExportViewModel : BindableBase, IQualityCheckViewModel
    {
        private readonly IQualityCheckViewModel _viewModel;

        public QualityCheckExportViewModel(IQualityCheckViewModel viewModel)
        {
            _viewModel = viewModel;
            viewModel.IsEnabled = false;
        }

        public int SortOrder => _viewModel.SortOrder;

        public string DeviceLocation => _viewModel.DeviceLocation;

        public string DeviceName => _viewModel.DeviceName;

        public string HardwareSetName => _viewModel.HardwareSetName;

        public DateTime CreationDate => _viewModel.CreationDate;

        public string Comment => _viewModel.Comment;

        public int? Interval => _viewModel.Interval;

        /// <summary>
        /// Only the wrapped model stores the flag; this wrapper keeps no state of its own.
        /// </summary>
        public bool IsEnabled
        {
            get => !_viewModel.IsEnabled;
            set => _viewModel.IsEnabled = !value;
        }

        public bool IsAcceptanceTest => _viewModel.IsAcceptanceTest;

        public string QualityCheckStandard => _viewModel.QualityCheckStandard;

        public QualityCheckSummary QualityCheckSummary => _viewModel.QualityCheckSummary;
    }
}
