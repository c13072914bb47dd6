/*
 * View model of the settings overlay. On navigation it loads all settings modules and initializes
 * each module's view model. While a module is current, its view model's PropertyChanged is
 * subscribed, so IsDirty changes re-evaluate the commands. Save-and-close calls OnSave on every
 * dirty module, not just the one shown, and then sets CloseOverlay; cancel only sets CloseOverlay.
 * The About view is shown by wrapping it in a SettingsModule and making that module current.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Collections.ObjectModel;
using Evvovik.DeviceManager.API.V1.Common.Interactivity;
using Evvovik.DeviceManager.API.V1.Common.Logging;
using Evvovik.DeviceManager.API.V1.Common.Navigation;
using Evvovik.DeviceManager.API.V1.Common.Settings;
using Evvovik.DeviceManager.Common.Tools.Commands;
using Evvovik.DeviceManager.Common.Tools.Mvvm;
using Evvovik.DeviceManager.Internal.CommonServicesModule.Settings;
using VelnoLin.Fundamentals.UI.Controls.Extensions;

namespace Evvovik.DeviceManager.Internal.CoreModule.Settings
{
    /// <summary>
    /// View model for <c>SettingsMainView.</c>
    /// </summary>
    public class SettingsMainViewModel : BindableBase, INavigationAware, IOverlayDialog
    {
        private readonly ISettingsModuleProvider _settingsModuleProvider;
        private SettingsModule _currentSettingsModule;
        private ObservableCollection<SettingsModule> _moduleInfos;
        /// <summary>
        /// Injected once and reused each time About is opened.
        /// </summary>
        private readonly AboutView _aboutView;
        private bool _closeOverlay;

        /// <summary>
        /// Ctor
        /// </summary>
        public SettingsMainViewModel(ISettingsModuleProvider settingsModuleProvider, AboutView aboutView)
        {
            _aboutView = aboutView;
            _settingsModuleProvider = settingsModuleProvider;
            SaveCloseCommand = new DelegateCommand(OnSaveClose, CanSaveClose);
        }

        /// <summary>
        /// All <see cref="SettingsModule"/>s, that offer a <see cref="SettingsModule"/>
        /// </summary>
        public ObservableCollection<SettingsModule> ModuleInfos
        {
            get => _moduleInfos;
            set => SetProperty(ref _moduleInfos, value);
        }

        /// <summary>
        /// Currently Active <see cref="SettingsModule"/>
        /// </summary>
        public SettingsModule CurrentSettingsModule
        {
            get => _currentSettingsModule;
            set
            {
                // Detaches from the outgoing module first, because after the field changes that
                // module can no longer be reached to remove the handler.
                UnloadSettingsView();
                if (SetProperty(ref _currentSettingsModule, value))
                {
                    LoadSettingsView();
                    CommandsRaiseCanExecuteChanged();
                }
            }
        }

        /// <summary>
        /// Command to discard changes and close Settings View
        /// </summary>
        public DelegateCommand CancelCommand => new DelegateCommand(OnCancel);

        /// <summary>
        /// Command to save all settings and close Settings View
        /// </summary>
        public DelegateCommand SaveCloseCommand { get; }

        /// <summary>
        /// Wether to close the overlay window
        /// </summary>
        public bool CloseOverlay
        {
            get => _closeOverlay;
            set => SetProperty(ref _closeOverlay, value);
        }

        /// <summary>
        /// Show the <see cref="AboutView"/>
        /// </summary>
        public DelegateCommand AboutCommand => new DelegateCommand(OnOpenAboutView);
        private void OnOpenAboutView()
        {
            // Each call wraps the same view in a new SettingsModule, so the setter always sees a
            // changed value.
            var settingsModule = new SettingsModule(_aboutView);
            CurrentSettingsModule = settingsModule;
        }

        #region Intefaces

        public void OnNavigatedTo(NavigationParameters parameters)
        {
            var moduleInfos = _settingsModuleProvider.GetSettingsModules();
            ModuleInfos = new ObservableCollection<SettingsModule>(moduleInfos);
            ModuleInfos.ForEach(info =>
            {
                // Every module's view model is initialized on each navigation, before any module
                // is shown, so GetDirtyModules compares against loaded settings.
                info.GetViewModel().OnInitialize();
            });
            CommandsRaiseCanExecuteChanged();
        }

        public void OnNavigatedFrom()
        {
        }

        #endregion

        #region Handling of losing and gaining focus for SettingsView

        private void LoadSettingsView()
        {
            if (CurrentSettingsModule != null)
            {
                CurrentSettingsModule.GetViewModel().PropertyChanged += OnViewModelOnPropertyChanged;
                CommandsRaiseCanExecuteChanged();
            }
        }

        private void UnloadSettingsView()
        {
            if (CurrentSettingsModule != null)
            {
                CurrentSettingsModule.GetViewModel().PropertyChanged -= OnViewModelOnPropertyChanged;
            }
        }

        private void OnViewModelOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only IsDirty changes matter, since that is all CanSaveClose depends on.
            if (e.PropertyName == nameof(ISettingsViewModel.IsDirty))
            {
                CommandsRaiseCanExecuteChanged();
            }
        }

        /// <summary>
        /// Checks all modules, not only the current one. Before the first navigation ModuleInfos is
        /// null and the list is empty.
        /// </summary>
        private List<SettingsModule> GetDirtyModules()
        {
            List<SettingsModule> moduleInfos = new List<SettingsModule>();
            if (ModuleInfos != null && ModuleInfos.Any())
            {
                foreach (var moduleInfo in ModuleInfos)
                {
                    if (moduleInfo.GetViewModel().IsDirty)
                    {
                        moduleInfos.Add(moduleInfo);
                    }
                }
            }

            return moduleInfos;
        }

        #endregion

        #region Commands

        private void CommandsRaiseCanExecuteChanged()
        {
            CancelCommand?.RaiseCanExecuteChanged();
            SaveCloseCommand?.RaiseCanExecuteChanged();
        }

        private void OnCancel()
        {
            CloseOverlay = true;
        }

        /// <summary>
        /// Modules are saved in ModuleInfos order. An exception from one OnSave leaves the later
        /// modules unsaved and the overlay open.
        /// </summary>
        private void OnSaveClose()
        {
            var dirtyModules = GetDirtyModules();
            if (dirtyModules.Any() && dirtyModules.Count > 0)
            {
                foreach (var dirtyModule in dirtyModules)
                {
                    dirtyModule.GetViewModel()
                        .OnSave();
                }
            }
            CloseOverlay = true;
        }

        private bool CanSaveClose()
        {
            // Enabled only while at least one module reports IsDirty.
            return GetDirtyModules().Count > 0;
        }

        #endregion
    }
}
