using Evvovik.Acquisition.Common.Defines.Order;
using Evvovik.Acquisition.Common.Defines.Events;

namespace Evvovik.Acquisition.Common.Defines.Interfaces
{
    public interface IAcquisitionServerCtrl
    {
        /// <summary>
        /// Name of the adapter,
        /// this name will be used in Initialize to acces the corresponding settings in the config files.
        /// </summary>
        string Name { get; }

        /// <summary>
        /// The order passed here is where Name looks up its settings in the config files.
        /// </summary>
        void Initialize(AcqSrvOrder acqSrvOrder);

        /// <summary>
        /// Stops the order that Initialize started.
        /// </summary>
        void CancelOrder();

        void OnNewStatus(object sender, AcquisitionServerStatus status);

        /// <summary>
        /// Completelty resets the Ctrl, needs to be done before every order processing
        /// </summary>
        void Reset();
    }
}
