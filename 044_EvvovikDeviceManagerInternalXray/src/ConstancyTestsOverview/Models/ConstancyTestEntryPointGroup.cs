using Evvovik.DeviceManager.Common.Tools.Mvvm;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media.Imaging;

namespace Evvovik.DeviceManager.Internal.XrayModule.ConstancyTestsOverview.Models
{
    public class ConstancyTestEntryPointGroup : BindableBase
    {
        /// <summary>
        /// Device display name
        /// </summary>
        public string DisplayName { get; set; }

        /// <summary>
        /// Sensor location
        /// </summary>
        public string Location { get; set; }

        /// <summary>
        /// Any constancy test is due
        /// </summary>
        public bool IsDue { get; set; }

        /// <summary>
        /// Resource key for icon
        /// </summary>
        public string IconResourceKey { get; set; }

        /// <summary>
        /// OWS Device Uid
        /// </summary>
        public string DeviceUid { get; set; }

        /// <summary>
        /// Icon for any child sensor that will be bound to the UI.
        /// </summary>
        public BitmapSource Icon { get; set; }

        /// <summary>
        /// Sensors with ConstancyTestEntryPoint
        /// </summary>
        public IEnumerable<ConstancyTestEntryPoint> Sensors { get; set; } = new List<ConstancyTestEntryPoint>();

        /// <summary>
        /// Mutates this instance and returns it, so it can be chained; it does not copy. Sensors
        /// becomes a lazy query that is re-evaluated on every enumeration.
        /// </summary>
        public ConstancyTestEntryPointGroup Search(Func<ConstancyTestEntryPoint, bool> predicate)
        {
            // A null or empty sensor list is left untouched.
            if (Sensors == null || Sensors.Any() == false) return this;

            Sensors = Sensors.Where(predicate);

            return this;
        }
    }
}
