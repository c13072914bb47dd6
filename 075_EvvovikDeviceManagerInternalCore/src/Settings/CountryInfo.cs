/*
 * A bindable entry that pairs a region code with its display text and an automation id. The code
 * and the name are fixed at construction.
 */
using Evvovik.DeviceManager.Common.Tools.Mvvm;

namespace Evvovik.DeviceManager.Internal.CoreModule.Settings
{
    public class CountryInfo : BindableBase
    {
        public CountryInfo(string regionCode, string displayName, string automationId)
        {
            RegionCode = regionCode;
            DisplayName = displayName;
            AutomationId = automationId;
        }

        public string RegionCode { get; }

        public string DisplayName { get; }

        /// <summary>
        /// The only settable property. Its setter raises no change notification.
        /// </summary>
        public string AutomationId { get; set; }

    }
}
