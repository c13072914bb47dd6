/*
 * Base class for test nodes in the report list tree. It wraps one QualityCheckSummary, is keyed by
 * that summary's Guid, and reads its display fields from the summary. In the Report view, being on
 * the export list blocks selection. ReportFileName is set by derived constructors and is copied
 * into the export model by ToExportModel.
 */
using System;
using Evvovik.DeviceManager.Common.Tools.Data;
using Evvovik.DeviceManager.API.Internal.Xray;
using Evvovik.DeviceManager.API.V1.Xray.Types.DeviceService;

namespace Evvovik.DeviceManager.Internal.XrayModule.ReportList.ViewItems
{
    public abstract class BaseTestViewItem : ViewItem<Guid>
    {
        private bool _isSelected;
        private bool _isOnExportList;

        /// <summary>
        /// The base value and Guid both come from the summary's Guid, so a null source gives
        /// Guid.Empty for both and an empty display text.
        /// </summary>
        protected BaseTestViewItem(ReportViewType viewType, QualityCheckSummary source) 
            : base(source?.Guid ?? Guid.Empty, string.Empty)
        {
            Guid = source?.Guid ?? Guid.Empty;
            ReportViewType = viewType;
            SourceQualityCheckSummary = source;
        }

        public ReportViewType ReportViewType { get; set; }

        public Guid Guid { get; }

        public bool IsSelected
        {
            get => _isSelected;
            set
            {
                // Only the Report view applies the export-list rule: there, any assignment on an
                // item that is on the export list stores false. Setting IsOnExportList does not
                // touch _isSelected, so an existing selection is only cleared by the next
                // IsSelected assignment.
                if (ReportViewType == ReportViewType.Report)
                {
                    if (IsOnExportList)
                    {
                        //test views on export list are deselected by default and most only be changed by the ViewModel itself!
                        SetProperty(ref _isSelected, false);
                        return;
                    }
                }
                SetProperty(ref _isSelected, value);
            }
        }

        public virtual bool IsOnExportList
        {
            get => _isOnExportList;
            set
            {
                // PropertyChanged is raised only on a real change, so assigning the same value
                // twice notifies once.
                if (value != _isOnExportList)
                {
                    _isOnExportList = value;
                    RaisePropertyChanged(nameof(IsOnExportList));
                }
            }
        }

        public ExportPreselectionType ExportPreselectionType { get; set; }

        /// <summary>
        /// Without a summary this is default(DateTime), and both display properties then format
        /// that minimum date.
        /// </summary>
        public DateTime ExecutionDate => SourceQualityCheckSummary?.CreationDate ?? default(DateTime);

        public string ExecutionDateDisplayShort => ExecutionDate.ToShortDateString();

        /// <summary>
        /// The "f" format gives the full date with short time in the current culture.
        /// </summary>
        public string ExecutionDateDisplayLong => ExecutionDate.ToString("f");

        public string Comment => SourceQualityCheckSummary?.Comment ?? string.Empty;

        public string Description => SourceQualityCheckSummary?.Description ?? string.Empty;

        public bool IsDeleted { get; set; }

        public QualityCheckSummary SourceQualityCheckSummary { get; }

        public string QualityCheckType { get; set; }

        /// <summary>
        /// Empty only when there is no summary; otherwise the summary's value is passed through as
        /// is, even if it is null. SensorName below follows the same pattern using HardwareSetName.
        /// </summary>
        public string DeviceName
        {
            get
            {
                string result = string.Empty;
                if (SourceQualityCheckSummary != null)
                {
                    result = SourceQualityCheckSummary.DeviceName;
                }
                return result;
            }
        }

        public string SensorName
        {
            get
            {
                string result = string.Empty;
                if (SourceQualityCheckSummary != null)
                {
                    result = SourceQualityCheckSummary.HardwareSetName;
                }
                return result;
            }
        }

        public double SortOrder { get; set; }

        public string ReportFileName { get; protected set; }
        /// <summary>
        /// If SourceQualityCheckSummary.AcceptanceTestGuid is null it means we are dealing with an acceptance test
        /// which has not yet obtained its AcceptanceTestId, so we set the link ID to its process status GUID
        /// </summary>
        /// <returns></returns>
        public Guid GetAcceptanceTestGuid()
        {
            // This needs a non-null SourceQualityCheckSummary, or a NullReferenceException is
            // thrown.
            return SourceQualityCheckSummary.AcceptanceTestGuid ?? SourceQualityCheckSummary.Guid;
        }

        public QualityCheckExportModel ToExportModel()
        {
            // This also dereferences the summary, for HardwareSetType. Name is null unless a
            // derived constructor assigned ReportFileName.
            QualityCheckExportModel model = new QualityCheckExportModel()
            {
                Guid = this.Guid,
                DeviceName = DeviceName,
                HardwareSetType = SourceQualityCheckSummary.HardwareSetType,
                AcceptanceTestGuid = GetAcceptanceTestGuid(),
                ExecutionDate = ExecutionDate,
                Name = ReportFileName
            };
            return model;
        }
    }
}
