namespace Evvovik.DeviceManager.API.V1.Xray.Settings
{
    
    /// <summary>
    /// The unit of each value is based on the defined interval setting (RU 'SettingType').
    /// Most often these constants are used:
    ///
    /// <code>
    /// IntervalSetting panoramicSetting = new IntervalSetting();
    /// panoramicSetting.Unit = IntervalSettingsUnit.Days;
    /// panoramicSetting.Value = 30;
    /// SidexisServices.ConfigurationService.Store("CONSTANCY_INTERVAL_PANORAMIC", panoramicSetting);
    /// </code>
    /// 
    /// </summary>
    public enum IntervalSettingsUnit
    {
        /// <summary>
        /// Constant for: "Days"
        /// </summary>
        Days,
        
        /// <summary>
        /// Constant for: "Months"
        /// </summary>
        Months
    }
}
