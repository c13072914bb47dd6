/*
 * Orders device actions by the numeric value of their DeviceActionType, smallest first, and throws
 * ArgumentNullException for a null argument; the device action list sorts with it before building
 * its display models.
 */
namespace Evvovik.DeviceManager.Internal.CoreModule.Views.DeviceActionList
{
    #region Using Directives

    using System.Collections.Generic;
    using API.V1.Common.PluginServices;

    #endregion

    public class DeviceActionAscendingComparer : IComparer<IDeviceAction>
    {
        #region Implementation of IComparer<in IDeviceAction>

        public int Compare(IDeviceAction x, IDeviceAction y)
        {
            if (x == null)
            {
                throw new System.ArgumentNullException(nameof(x));
            }

            if (y == null)
            {
                throw new System.ArgumentNullException(nameof(y));
            }

            // Actions of the same type compare equal, and List.Sort is unstable, so the relative
            // order of such actions is not kept.
            if (x.DeviceActionType > y.DeviceActionType)
            {
                return 1;
            }

            if (x.DeviceActionType < y.DeviceActionType)
            {
                return -1;
            }

            return 0;
        }

        #endregion
    }
}
