namespace Evvovik.Acquisition.Common.Defines.Interfaces
{
    public interface IDataSink
    {
        /// <summary>
        /// Name of the adapter,
        /// this name will be used in Initialize to acces the corresponding settings in the config files.
        /// </summary>
        string Name { get; }

        /// <summary>
        /// Takes no order, unlike the device and server controllers, so a sink sets itself up from
        /// its Name-based settings alone.
        /// </summary>
        void Initialize();

        void CancelOrder();

        /// <summary>
        /// Matches the OnNewStatus delegate, so the sink can subscribe to status events.
        /// </summary>
        void OnNewStatus(object sender, AcquisitionServerStatus status);

        /// <summary>
        /// Completelty resets the sink, needs to be done before every order processing
        /// </summary>
        void Reset();        
    }
}
