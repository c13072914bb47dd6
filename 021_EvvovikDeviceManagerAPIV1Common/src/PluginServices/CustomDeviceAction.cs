namespace Evvovik.DeviceManager.API.V1.Common.PluginServices
{
    /// <summary>
    ///     Represents a device action
    /// </summary>
    public abstract class CustomDeviceAction : IDeviceAction
    {
        #region properties

        /// <summary>
        /// Gets the type of the device action.
        /// </summary>
        public DeviceActionType DeviceActionType => DeviceActionType.Custom;

        /// <inheritdoc />
        public string[] DeviceTypes { get; }

        /// <inheritdoc />
        public string Name { get; }

        /// <inheritdoc />
        public string Description { get; }

        /// <inheritdoc />
        public string Tooltip { get; }

        /// <inheritdoc />
        public string IconResourceKey { get; set; }

        /// <inheritdoc />
        public bool RequiresExpertMode { get; set; }

        /// <inheritdoc />
        public int OrderId { get; set; }

        #endregion

        #region methods

        /// <inheritdoc />
        public abstract void DeviceActionExecute();

        #endregion

        #region constructor

        /// <summary>
        ///  Initializes a new instance of the <see cref="CustomDeviceAction" /> class  
        /// </summary>
        /// <param name="deviceTypes">The device Types.</param>
        /// <param name="name">The name.</param>
        /// <param name="description">The description.</param>
        /// <param name="tooltip">The tooltip.</param>
        /// <param name="iconResourceKey">the iconResourceKey</param>
        protected CustomDeviceAction(string[] deviceTypes, string name = "", string description = "", string tooltip = "", string iconResourceKey = null) : this(deviceTypes, name, description, tooltip, iconResourceKey, true)
        {
        }

        /// <summary>
        ///  Initializes a new instance of the <see cref="CustomDeviceAction" /> class  
        /// </summary>
        /// <param name="deviceTypes">The device Types.</param>
        /// <param name="name">The name.</param>
        /// <param name="description">The description.</param>
        /// <param name="tooltip">The tooltip.</param>
        /// <param name="iconResourceKey">the iconResourceKey</param>
        /// <param name="requiresExpertMode">determines whether this device action requires an active expert mode</param>
        protected CustomDeviceAction(string[] deviceTypes, string name, string description, string tooltip, string iconResourceKey, bool requiresExpertMode) : this(deviceTypes, name, description, tooltip, iconResourceKey, requiresExpertMode, 0)
        {
        }

        /// <summary>
        ///  Initializes a new instance of the <see cref="CustomDeviceAction" /> class  
        /// </summary>
        /// <param name="deviceTypes">The device Types.</param>
        /// <param name="name">The name.</param>
        /// <param name="description">The description.</param>
        /// <param name="tooltip">The tooltip.</param>
        /// <param name="iconResourceKey">the iconResourceKey</param>
        /// <param name="requiresExpertMode">determines whether this device action requires an active expert mode</param>
        /// <param name="orderId">The action position in the programatically added actions.</param>
        protected CustomDeviceAction(string[] deviceTypes, string name, string description, string tooltip, string iconResourceKey, bool requiresExpertMode, int orderId)
        {
            // The array is stored by reference; later changes by the caller show through.
            this.DeviceTypes = deviceTypes;
            this.Name = name;
            this.Description = description;
            this.Tooltip = tooltip;
            this.IconResourceKey = iconResourceKey;
            this.RequiresExpertMode = requiresExpertMode;
            // Defaults through the shorter constructors: requiresExpertMode true and orderId 0.
            this.OrderId = orderId;
        }

        #endregion
    }
}
