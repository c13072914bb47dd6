/*
 * Edits the constancy-test interval settings and the check-on-system-start flag, tracking whether
 * anything differs from what was last loaded or saved. OnInitialize must run first: it fetches the
 * settings twice from the provider, one result kept as the comparison baseline and the other
 * receiving edits, and builds one IntervalSettingViewModel row per stored interval. Every row
 * change and every CheckOnStartup change recomputes IsDirty by comparing rows and the edited
 * object against the baseline. OnSave copies valid rows into the edited object, registers or
 * removes the startup check, saves, and reloads the baseline.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using Evvovik.DeviceManager.API.Internal.Xray;
using Evvovik.DeviceManager.API.V1.Common.Interactivity;
using Evvovik.DeviceManager.API.V1.Common.Logging;
using Evvovik.DeviceManager.API.V1.Common.Settings;
using Evvovik.DeviceManager.API.V1.Xray.Settings;
using Evvovik.DeviceManager.Common.Tools.Commands;
using Evvovik.DeviceManager.Common.Tools.Data;
using Evvovik.DeviceManager.Common.Tools.Helper;
using Evvovik.DeviceManager.Common.Tools.Mvvm;
using Evvovik.DeviceManager.Internal.XrayModule.Startup;
using Evvovik.DeviceManager.XrayModule.Resources.Properties;

namespace Evvovik.DeviceManager.Internal.XrayModule.Settings
{
  public class QualityCheckSettingsViewModel : BindableBase, ISettingsViewModel
  {
    private readonly IConstancyIntervalSettingsProvider _constancyIntervalSettingsProvider;
    private readonly ILogger _log;
    private readonly INotificationService _notificationService;
    private readonly ConstancyTestCheckAutoStart _constancyTestCheckAutoStart;

    private bool _isDirty;
    private bool _checkOnStartup;

    #region Ctor

    public QualityCheckSettingsViewModel(ILoggerFactory loggerFactory, INotificationService notificationService,
      ConstancyTestCheckAutoStart constancyTestCheckAutoStart, IConstancyIntervalSettingsProvider constancyIntervalSettingsProvider)
    {
      _log = loggerFactory.GetLogger(GetType());
      _notificationService = notificationService;
      _constancyTestCheckAutoStart = constancyTestCheckAutoStart;
      _constancyIntervalSettingsProvider = constancyIntervalSettingsProvider;

      ResetToDefaultCommand = new DelegateCommand(OnResetToDefault);
      IntervalSettingsList = new ObservableCollection<IntervalSettingViewModel>();
    }

    #endregion

    #region Implementation of ISettingsViewModel

    public bool IsDirty
    {
      get
      {
        return _isDirty;
      }
      set
      {
        SetProperty(ref _isDirty, value);
      }
    }

    #endregion

    #region Properties

    private ConstancyIntervalSettings SettingsObjectOriginal { get; set; }

    private ConstancyIntervalSettings SettingsObject { get; set; }

    public ObservableCollection<IntervalSettingViewModel> IntervalSettingsList { get; set; }

    public bool CheckOnStartup
    {
      get
      {
        return _checkOnStartup;
      }
      set
      {
        SetProperty(ref _checkOnStartup, value);
        // The value goes straight into the edited settings object, so this setter needs
        // OnInitialize to have loaded a non-null SettingsObject.
        SettingsObject.CheckOnSystemStart = value;
        IsDirty = GetDirty();
      }
    }

    public DelegateCommand ResetToDefaultCommand { get; set; }

    #endregion

    #region Init settings

    public void OnInitialize()
    {
      // The first result is only read, as GetDirty's baseline; the second is the one that edits
      // are written into.
      SettingsObjectOriginal = _constancyIntervalSettingsProvider.GetSettingsObject();
      SettingsObject = _constancyIntervalSettingsProvider.GetSettingsObject();

      if (SettingsObject != null)
      {
        foreach (var intervalSetting in SettingsObject.IntervalSettingsList)
        {
          var item = new IntervalSettingViewModel
          {
            Unit = intervalSetting.Unit,
            Value = intervalSetting.Value,
            AvailableUnits = GetIntervalSettingsUnitViewItems(),
            DefaultUnitDescription = GetDefaultUnitDescription(intervalSetting.IntervalRegistration.DefaultUnit),
            DefaultUnit = intervalSetting.IntervalRegistration.DefaultUnit,
            DefaultValue = intervalSetting.IntervalRegistration.DefaultValue,
            DisplayName = intervalSetting.IntervalRegistration.DisplayName,
            TypeKey = intervalSetting.TypeKey
          };
          // Subscribing here means any property change on a row recomputes IsDirty.
          item.PropertyChanged += OnIntervalSettingsPropertyChanged;
          IntervalSettingsList.Add(item);
        }

        // Assigning through the property, not the field, also writes the flag back and computes
        // IsDirty once all rows are in the list.
        CheckOnStartup = SettingsObject.CheckOnSystemStart;
      }
    }

    #endregion

    #region Save settings

    public void OnSave()
    {
      if (SettingsObject != null)
      {
        foreach (var item in IntervalSettingsList)
        {
          // A row that reports errors for Value is skipped, so its previously stored interval is
          // saved unchanged.
          if (item.GetErrors(nameof(IntervalSettingViewModel.Value)) == null)
          {
            SettingsObject.UpdateIntervalSetting(item.TypeKey, item.Value, item.Unit);
          }
        }

        // Registration or removal happens before saving and is not rolled back if SaveSettings
        // throws.
        if (SettingsObject.CheckOnSystemStart)
        {
          _constancyTestCheckAutoStart.Register();
        }
        else
        {
          _constancyTestCheckAutoStart.DeRegister();
        }

        try
        {
          _constancyIntervalSettingsProvider.SaveSettings(SettingsObject);
          // Reloading after a successful save makes later dirty checks compare against what was
          // actually stored.
          SettingsObjectOriginal = _constancyIntervalSettingsProvider.GetSettingsObject();
          IsDirty = false;
        }
        catch (Exception ex)
        {
          // On failure the baseline and IsDirty are left as they were, so the page still shows
          // unsaved changes.
          var errorMessage = Resources.SettingsConstancyIntervalSaveFailed;
          _log.Error(errorMessage, ex);
          _notificationService.ShowError(errorMessage);
        }
      }
    }

    private static string GetDefaultUnitDescription(IntervalSettingsUnit unit)
    {
      var description = string.Empty;

      // Units without a case produce an empty description.
      switch (unit)
      {
        case IntervalSettingsUnit.Days:
          description = Resources.IntervalSettingsUnitDays;
          break;
        case IntervalSettingsUnit.Months:
          description = Resources.IntervalSettingsUnitMonths;
          break;
      }

      return description;
    }

    /// <summary>
    /// A new list is built on each call, so every row gets its own list, with Months listed before
    /// Days.
    /// </summary>
    private static List<ViewItem<IntervalSettingsUnit>> GetIntervalSettingsUnitViewItems()
    {
      return new List<ViewItem<IntervalSettingsUnit>>
        {
          new ViewItem<IntervalSettingsUnit>(IntervalSettingsUnit.Months, Resources.IntervalSettingsUnitMonths),
          new ViewItem<IntervalSettingsUnit>(IntervalSettingsUnit.Days, Resources.IntervalSettingsUnitDays)
        };
    }

    private void OnIntervalSettingsPropertyChanged(object sender, PropertyChangedEventArgs e)
    {
      IsDirty = GetDirty();
    }

    /// <summary>
    /// Returns true at the first row whose value or unit differs from the baseline entry with the
    /// same TypeKey; for example, a baseline of 12 Months edited to 12 Days counts as dirty. Rows
    /// with no baseline entry are ignored. Only then is the startup flag compared.
    /// </summary>
    private bool GetDirty()
    {
      if (IntervalSettingsList != null)
      {
        foreach (var item in IntervalSettingsList)
        {
          var setting = SettingsObjectOriginal.GetIntervalSetting(item.TypeKey);

          if (setting != null)
          {
            if (setting.Value != item.Value || setting.Unit != item.Unit)
            {
              return true;
            }
          }
        }
      }

      if (SettingsObjectOriginal.CheckOnSystemStart != SettingsObject.CheckOnSystemStart) return true;

      return false;
    }

    #endregion

    #region Reset to default

    /// <summary>
    /// Only the interval rows are reset; the check-on-startup flag keeps its current value.
    /// </summary>
    public void OnResetToDefault()
    {
      foreach (var item in IntervalSettingsList)
      {
        item.SetToDefaultValue();
      }
    }

    #endregion
  }
}
