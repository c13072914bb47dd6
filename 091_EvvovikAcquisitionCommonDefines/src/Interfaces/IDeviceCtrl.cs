using Evvovik.Acquisition.Common.Defines.Order;

namespace Evvovik.Acquisition.Common.Defines.Interfaces
{
    public interface IDeviceCtrl
    {
        /// <summary>
        /// Reset must come before this for every order.
        /// </summary>
        void Initialize(AcqSrvOrder acqSrvOrder);
        // Stopping the order
        void CancelOrder();
        // Completelty resets the Ctrl, needs to be done before every order processing
        void Reset();
    }
}
