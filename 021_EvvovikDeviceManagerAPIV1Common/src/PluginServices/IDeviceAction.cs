namespace Evvovik.DeviceManager.API.V1.Common.PluginServices
{
    /// <summary>
    /// Type of device action
    /// </summary>
    public enum DeviceActionType
    {
        /// <summary>
        /// Values are matched by name and position; inserting or reordering members changes the
        /// numeric value of every later member, so add new kinds before Custom only if no stored or
        /// compared numbers rely on the current order.
        /// </summary>
        AcceptanceTest,
        AdjustCalib,
        ControlExposure,
        FirmwareUpdate,
        DeviceConfiguration,
        DeviceDiagnosis,
        DeviceStatistics,
        Custom,
        Check,
        Connector,
        FittingDeviceModel,
        Reset,
        ReInstall,
        Deactivate,
        View
    }

    /// <summary>
    /// Action which is offered in the device manager context menu
    /// </summary>
    public interface IDeviceAction
    {
        /// <summary>
        /// Execute Device Action for the device manager context menu
        /// </summary>
        void DeviceActionExecute();

        /// <summary>
        /// Returns the type of the device action.
        /// </summary>
        DeviceActionType DeviceActionType { get; }

        /// <summary>
        /// Returns the list of devices of with the action shall be available in the context menu.
        /// </summary>
        /// <remarks>
        /// If the array is empty the action will be available in all device types context menu.
        /// </remarks>
        string[] DeviceTypes { get;}
    }
}
