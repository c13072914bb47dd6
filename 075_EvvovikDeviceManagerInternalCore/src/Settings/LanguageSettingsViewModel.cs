/*
 * View model of a settings dialog for choosing the UI language and a region. The constructor
 * builds the region list from the application configuration. OnInitialize must run before the
 * language part is usable: it fills the culture list, loads the stored language and region
 * settings to preselect entries, and checks for a local Sidexis on a background task. The two
 * adopt commands replace SelectedUserLanguage with the operating-system or Sidexis culture.
 * IsDirty compares the selections with the loaded settings objects, and OnSave writes only the
 * parts that differ. SelectRegionCommand instead saves a region at once and closes the dialog.
 */
using Evvovik.DeviceManager.API.V1.Common.Interactivity;
using Evvovik.DeviceManager.API.V1.Common.Logging;
using Evvovik.DeviceManager.API.V1.Common.Settings;
using Evvovik.DeviceManager.Common.Tools.Commands;
using Evvovik.DeviceManager.Common.Tools.Mvvm;
using Evvovik.DeviceManager.Common.Tools.Threading;
using Evvovik.DeviceManager.CoreModule.Resources.Properties;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Configuration;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using Evvovik.DeviceManager.API.Internal;
using Evvovik.DeviceManager.API.Internal.Sidexis;

namespace Evvovik.DeviceManager.Internal.CoreModule.Settings
{
    public class LanguageSettingsViewModel : BindableBase, ISettingsViewModel, IModalDialog
    {
        private readonly ILogger _log;
        private readonly INotificationService _notificationService;
        private readonly ISettingsService _settingsService;
        private readonly ISidexisAdapter _sidexisAdapter;

        private bool _isLoading;
        private string _loadingMessage;
        private ModalDialogResult _modalDialogResult;
        private CultureInfo _selectedUserLanguage;
        private CountryInfo _selectedRegion;
        /// <summary>
        /// Stays false until the background detection in OnInitialize reports back, so the
        /// adopt-Sidexis command starts disabled.
        /// </summary>
        private bool _hasLocalSidexis;

        private ObservableCollection<CultureInfo> _availableCultures = new ObservableCollection<CultureInfo>();
        /// <summary>
        /// CreateAvailableRegionsData replaces this list with a sorted copy and then appends the
        /// Undefined entry.
        /// </summary>
        public IList<CountryInfo> Regions { get; set; } = new List<CountryInfo>();

        public LanguageSettingsViewModel(ILoggerFactory loggerFactory, INotificationService notificationService, ISettingsService settingsService, ISidexisAdapter sidexisAdapter)
        {
            _notificationService = notificationService;
            _settingsService = settingsService;
            _sidexisAdapter = sidexisAdapter;
            _log = loggerFactory.GetLogger(GetType());

            CreateAvailableRegionsData();

            SelectRegionCommand = new DelegateCommand<CountryInfo>(OnSelectRegion);
            AdoptSystemLanguageCommand = new DelegateCommand(OnAdoptSystemLanguage, CanAdoptSystemLanguage);
            AdoptSidexisLanguageCommand = new DelegateCommand(OnAdoptSidexisLanguage, CanAdoptSidexisLanguage);
        }

        public bool IsLoading
        {
            get => _isLoading;
            set => SetProperty(ref _isLoading, value);
        }

        public string LoadingMessage
        {
            get => _loadingMessage;
            set => SetProperty(ref _loadingMessage, value);
        }

        public ObservableCollection<CultureInfo> AvailableCultures
        {
            get => _availableCultures;
            set => SetProperty(ref _availableCultures, value);
        }

        public CultureInfo SelectedUserLanguage
        {
            get => _selectedUserLanguage;
            set
            {
                // IsDirty is computed from this selection, so it is raised after every set.
                SetProperty(ref _selectedUserLanguage, value);
                RaisePropertyChanged(nameof(IsDirty));
            }
        }

        public CountryInfo SelectedRegion
        {
            get => _selectedRegion;
            set
            {
                SetProperty(ref _selectedRegion, value);
                RaisePropertyChanged(nameof(IsDirty));
            }
        }

        public bool IsDirty => IsRegionDirty || IsLanguageDirty;

        /// <summary>
        /// Dirty only when a region is selected and its code is not equal, by plain Equals, to the
        /// stored code; a missing stored object then counts as different. With no selection the
        /// result is false.
        /// </summary>
        public bool IsRegionDirty
        {
            get
            {
                // both null:
                if (SelectedRegion == null && RegionSettingsObject == null)
                {
                    return false;
                }

                if (SelectedRegion != null)
                {
                    return !SelectedRegion.RegionCode.Equals(RegionSettingsObject?.RegionInfoCode);
                }

                return false;
            }
        }

        /// <summary>
        /// Unlike the region check, having neither a selection nor a stored language counts as
        /// dirty here. With a selection, any culture other than the stored one is dirty.
        /// </summary>
        public bool IsLanguageDirty
        {
            get
            {
                if (SelectedUserLanguage == null && LanguageSettingsObject == null)
                {
                    return true;
                }

                if (SelectedUserLanguage != null)
                {
                    return !SelectedUserLanguage.Equals(LanguageSettingsObject?.CultureInfo);
                }

                return false;
            }
        }

        /// <summary>
        /// Null until OnInitialize loads it; the dirty checks compare against this object.
        /// </summary>
        private LanguageSettings LanguageSettingsObject { get; set; }
        public RegionSettings RegionSettingsObject { get; set; }

        public DelegateCommand AdoptSystemLanguageCommand { get; }

        public DelegateCommand AdoptSidexisLanguageCommand { get; }

        public DelegateCommand<CountryInfo> SelectRegionCommand { get; set; }

        public ModalDialogResult ModalDialogResult
        {
            get => _modalDialogResult;
            set => SetProperty(ref _modalDialogResult, value);
        }

        public void OnInitialize()
        {
            var availableCultures = DeviceManagerLocalization.GetAvailableCultures();
            AvailableCultures.AddRange(availableCultures);

            // Cultures are filled first because SetInitialCulture only selects a stored culture
            // that is in the list.
            LanguageSettingsObject = _settingsService.LoadSettings<LanguageSettings>();
            SetInitialCulture();

            RegionSettingsObject = _settingsService.LoadSettings<RegionSettings>();
            SetInitialRegion();

            // Detection runs off the UI thread. Its result is applied through the dispatcher
            // because it changes command state bound to the UI.
            Task.Run(() =>
            {
                var detectedLocal = _sidexisAdapter.HasDetectedLocalSidexis;
                _log.Info($"Found local Sidexis installation over OptMan: {detectedLocal}");
                UIDispatcherContext.BeginInvoke(() =>
                {
                    _hasLocalSidexis = detectedLocal;
                    AdoptSidexisLanguageCommand.RaiseCanExecuteChanged();
                });
            });
        }

        public void OnSave()
        {
            // Built before the checks. If IsLanguageDirty is true only because both values are
            // null, the saved settings carry a null culture.
            var settings = CreateSettings();

            try
            {
                if (IsLanguageDirty)
                {
                    _settingsService.SaveSettings(settings);
                    _notificationService.ShowInformation(Resources.SettingsLanguageRestart);
                }

                // The region is written only when a selection exists, so clearing it never saves
                // an empty region.
                if (IsRegionDirty && SelectedRegion != null)
                {
                    var regionSettings = new RegionSettings()
                    {
                        RegionInfoCode = SelectedRegion.RegionCode
                    };
                    _settingsService.SaveSettings(regionSettings);
                }

                // Raised on success and on failure so that an owner listening for IsDirty
                // re-evaluates its commands either way.
                RaisePropertyChanged(nameof(IsDirty));
            }
            catch (Exception exc)
            {
                RaisePropertyChanged(nameof(IsDirty));
                var message = Resources.SettingsLanguageSaveFailed;
                _log.Error(message, exc);
                _notificationService.ShowError(message);
            }
        }

        private void CreateAvailableRegionsData()
        {
            // The setting is a comma-separated list of region names, each given to RegionInfo as
            // written, with no trimming; an unknown name makes RegionInfo throw. Example: "DE,AT"
            // yields two entries sorted by display name, with resource keys "RegionSelection_DE"
            // and "RegionSelection_AT". A missing or empty setting leaves only the Undefined
            // entry.
            var availableRegionsString = ConfigurationManager.AppSettings["AvailableRegions"];
            if (!string.IsNullOrEmpty(availableRegionsString))
            {
                var allRegions = availableRegionsString.Split(',');
                foreach (var allRegion in allRegions)
                {
                    var region = new RegionInfo(allRegion);

                    var info = new CountryInfo(allRegion, region.DisplayName,
                        "RegionSelection_" + region.Name);
                    Regions.Add(info);
                }
            }

            // Sorting happens before Undefined is added, so that entry always ends up last.
            Regions = Regions.OrderBy(it => it.DisplayName).ToList();

            // Add Entry Undefined
            var undefined =
                new CountryInfo("Undefined", Resources.RegionSettings_NoRegion, "RegionSelection_NoRegion");
            Regions.Add(undefined);
        }

        /// <summary>
        /// Saves right away instead of going through IsDirty and OnSave, then closes the dialog
        /// with Yes.
        /// </summary>
        private void OnSelectRegion(CountryInfo countryInfo)
        {
            var regionSettings = new RegionSettings()
            {
                RegionInfoCode = countryInfo.RegionCode
            };
            _settingsService.SaveSettings(regionSettings);
            ModalDialogResult = ModalDialogResult.Yes;
        }

        private void SetInitialRegion()
        {
            if (RegionSettingsObject != null &&
                RegionSettingsObject.HasRegionInfo)
            {
                var regionCode = RegionSettingsObject.RegionInfoCode;
                // The match ignores case. If no configured region matches, SelectedRegion stays
                // null.
                SelectedRegion = Regions.FirstOrDefault(r =>
                    r.RegionCode.Equals(regionCode, StringComparison.InvariantCultureIgnoreCase));
                RaisePropertyChanged(nameof(IsDirty));
            }
        }

        private void SetInitialCulture()
        {
            // Selects the stored culture only when it is one of the available cultures; otherwise
            // the selection stays null. A warning is logged only when a code is stored but yields
            // no CultureInfo.
            if (!string.IsNullOrEmpty(LanguageSettingsObject?.CultureInfoCode))
            {
                var cultureInfo = LanguageSettingsObject.CultureInfo;
                if (cultureInfo != null)
                {
                    if (AvailableCultures.Contains(cultureInfo))
                    {
                        SelectedUserLanguage = cultureInfo;
                        RaisePropertyChanged(nameof(IsDirty));
                    }
                }
                else
                {
                    _log.Warn("SetInitialCulture: CultureInfo of Settingsobject is null");
                }
            }
        }

        private void SetCultureOperatingSystem()
        {
            // The OS culture is compared as it is, without reducing it to a neutral culture as the
            // Sidexis path does.
            CultureInfo osCulture = DeviceManagerLocalization.GetUserDefinedOperatingSystemCulture();

            if (AvailableCultures.Contains(osCulture))
            {
                SelectedUserLanguage = osCulture;
            }
            else
            {
                // If the OS culture is not available, the user is warned and the current selection
                // is kept.
                var message = String.Format(Resources.SettingsLanguageSystemNotAvailable,
                    osCulture.DisplayName);
                _notificationService.ShowWarning(message);
                _log.Warn($"System language is not available in DeviceManager");
            }
        }

        private void SetCultureSidexis()
        {
            _log.Info("Getting language from Sidexis");

            // Runs synchronously on the calling thread. IsLoading disables both adopt commands
            // until the finally block clears it again.
            IsLoading = true;
            LoadingMessage = Resources.SettingsLanguageAdoptSidexisLanguageLoading;
            CommandsRaiseCanExecuteChanged();

            try
            {
                var clientCulture = _sidexisAdapter.GetSidexisClientCulture();
                if (clientCulture != null)
                {
                    // The client culture is mapped to its parent neutral culture before the
                    // lookup, because the list is compared against that culture.
                    var neutralCulture = DeviceManagerLocalization.FindParentNeutralCulture(clientCulture);
                    if (AvailableCultures.Contains(neutralCulture))
                    {
                        SelectedUserLanguage = neutralCulture;
                    }
                    else
                    {
                        var message = String.Format(Resources.SettingsLanguageSidexisNotAvailable,
                            neutralCulture.DisplayName);
                        _notificationService.ShowWarning(message);
                        _log.Warn(message);
                    }
                }
            }
            catch (Exception e)
            {
                // Errors are only logged, and a null client culture changes nothing, so the
                // selection stays as it was without any notice to the user.
                _log.Error("Error on SetCultureSidexis", e);
            }
            finally
            {
                IsLoading = false;
                LoadingMessage = string.Empty;
                CommandsRaiseCanExecuteChanged();
            }
        }

        private LanguageSettings CreateSettings()
        {
            return new LanguageSettings()
            {
                CultureInfo = SelectedUserLanguage
            };
        }

        private void CommandsRaiseCanExecuteChanged()
        {
            AdoptSystemLanguageCommand?.RaiseCanExecuteChanged();
            AdoptSidexisLanguageCommand?.RaiseCanExecuteChanged();
        }

        private void OnAdoptSystemLanguage()
        {
            SetCultureOperatingSystem();
        }

        private bool CanAdoptSystemLanguage()
        {
            return !IsLoading;
        }

        private void OnAdoptSidexisLanguage()
        {
            SetCultureSidexis();
        }

        private bool CanAdoptSidexisLanguage()
        {
            // Needs both an idle state and a positive result from the background detection.
            return !IsLoading && _hasLocalSidexis;
        }
    }
}
