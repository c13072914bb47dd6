/*
 * Holds the display text, grouping, icon key and execute delegate for one entry in the device
 * action list. OrderId is fixed at construction, and the other properties are set through object
 * initializers.
 */
namespace Evvovik.DeviceManager.Internal.CoreModule.Views.DeviceActionList
{
    #region Using Directives

    using System;
    using Common.Tools.Mvvm;

    #endregion

    public class DeviceActionModel : BindableBase
    {
        public DeviceActionModel(int orderId)
        {
            OrderId = orderId;
        }

        public int OrderId { get; }
        public string DisplayName { get; set; }
        public string DisplayDescription { get; set; }
        public string Tooltip { get; set; }
        public string DisplayGroup { get; set; }
        /// <summary>
        /// For built-in entries, the list view model copies this delegate from the current plugin
        /// action on every reload.
        /// </summary>
        public Action DeviceActionExecute { get; set; }
        public string IconResourceKey { get; set; }
        public string AutomationId { get; set; }
    }
}
