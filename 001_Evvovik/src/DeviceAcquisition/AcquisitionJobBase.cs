/*
 * Serves as the base for acquisition jobs. A derived job starts uninitialized, and Initialize then
 * stores the order, the device program, the data container and the progress sink. It takes the
 * acquisition id from the order's software-update parameters and sets the cancelled flag from the
 * order type. Derived classes read and change the pause and cancel flags through protected
 * accessors, report progress through the stored sink, and call ValidateOrderType to log how
 * Rescue2, Rescue1 and Import orders are treated.
 */
using System;
using Evvovik.Acquisition.Common.Defines;
using Evvovik.Acquisition.Common.Defines.Order;
using Evvovik.Acquisition.Common.Logging;
using Evvovik.Acquisition.Common.Utils;
using Evvovik.Acquisition.Common.DataStorage;
using Evvovik.Acquisition.Common.Defines.Order.OrderParams;

namespace DeviceAcquisition
{
    public abstract class AcquisitionJobBase
    {
        #region private

        private readonly ILogger _logger;

        #endregion private

        protected object Order;
        private Guid _acquisitionId;
        protected bool IsRunning;
        private DeviceProgram _deviceProgram;

        private bool _isPaused;

        private bool _isCancelled;
        public bool IsInitialized { get; set; }

        private bool _isFinished;

        private object _ait_Data;
        private IProgress<int> _progress;

        public Guid GetAcquisitionId()
        {
            return _acquisitionId;
        }

        public void SetAcquisitionId(Guid value)
        {
            _acquisitionId = value;
        }

        public DeviceProgram GetDeviceProgram()
        {
            return _deviceProgram;
        }

        /// <summary>
        /// Private, so the device program can only be set through Initialize.
        /// </summary>
        private void SetDeviceProgram(DeviceProgram value)
        {
            _deviceProgram = value;
        }

        protected bool GetIsPaused()
        {
            return _isPaused;
        }

        protected void SetIsPaused(bool value)
        {
            _isPaused = value;
        }

        protected bool GetIsCancelled()
        {
            return _isCancelled;
        }

        protected void SetIsCancelled(bool value)
        {
            _isCancelled = value;
        }

        protected bool GetIsFinished()
        {
            return _isFinished;
        }

        private void SetIsFinished(bool value)
        {
            _isFinished = value;
        }


        #region Constructor, Initialization

        /// <summary>
        /// The logger is created for the base type, so entries from every derived job carry this
        /// class's name.
        /// </summary>
        protected AcquisitionJobBase()
        {
            _logger = LoggerFactory.GetLogger(typeof(AcquisitionJobBase));

            this.IsInitialized = false;
            this.IsRunning = false;
            this.SetIsPaused(false);
        }


        /// <summary>
        /// Call this before ReportProgress or ValidateOrderType, because both dereference what it
        /// stores. The order must be non-null and its OrderParams must be an
        /// AcquisitionOrderParams, or the cast throws. IsInitialized is set last, so it becomes
        /// true only after every earlier step succeeded.
        /// </summary>
        public void Initialize(AcqSrvOrder order, IDataContainer data, DeviceProgram deviceProgram, IProgress<int> progress)
        {
            if (order == null)
            {
                throw new ArgumentNullException("Order");
            }

            _progress = progress;

            Order = order;

            this.SetAcquisitionId(((AcquisitionOrderParams)order.OrderParams).SoftwareUpdateOrderParams.JobUID);
            this.SetDeviceProgram(deviceProgram);
            _ait_Data = data;

            // The job counts as cancelled unless the type is the enum default or Rescue1. For
            // example, a default or Rescue1 order gives false and an Import order gives true.
            this.SetIsCancelled(order.OrderType != default(OrderType) && order.OrderType != OrderType.Rescue1);

            this.IsInitialized = true;
        }

        #endregion Constructor, Initialization



        #region Misc. protected methods

        /// <summary>
        /// Passes the value straight to the sink given to Initialize, so a null sink there fails
        /// here.
        /// </summary>
        protected void ReportProgress(int value)
        {
            _progress.Report(value);
        }

        /// <summary>
        /// Only logs and never throws for a non-null order; order types other than Rescue2, Rescue1
        /// and Import produce no output. The msg argument is read only on the Rescue1 path, where
        /// it must be non-null.
        /// </summary>
        protected void ValidateOrderType(string msg)
        {
            OrderType type;

            type = ((AcqSrvOrder)this.Order).OrderType;

            if (type == OrderType.Rescue2)
            {
                _logger.Info("SU Rescue2 ", new object[]
                    {
                        ((AcqSrvOrder)this.Order).JobUID,
                        this.GetAcquisitionId()
                    }
                );

                return;
            }

            if (type == OrderType.Rescue1)
            {
                string message = msg;
                Guid guid = this.GetAcquisitionId();

                // Compares against the Guid's default string form (lowercase, hyphenated), so a
                // message holding the id in another format still triggers the warning.
                if (!message.Contains(guid.ToString()))
                {
                    _logger.Warn("Batch order found skipping", new object[]
                    {
                        msg,
                        this.GetAcquisitionId()
                    });
                }

                _logger.Info("Rescue1 detected, skip progress notifying: {0} != {1}", new object[]
                    {
                        ((AcqSrvOrder)this.Order).JobUID,
                        this.GetAcquisitionId()
                    }
                );

                return;
            }

            if (type == OrderType.Import)
            {
                _logger.Info("batch order found, no progress notification: {0} != {1}", new object[]
                    {
                        ((AcqSrvOrder)this.Order).JobUID,
                        this.GetAcquisitionId()
                    }
                );
            }
        }

        #endregion Misc. protected methods

        /// <summary>
        /// Covers five device types; any other value, including an undefined enum value, throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        protected static string GetDeviceTypeName(DEVICE_TYPE deviceType)
        {
            switch (deviceType)
            {
                case DEVICE_TYPE.DEVICE_TYPE_OP_SL:
                    return "OP20";
                case DEVICE_TYPE.DEVICE_TYPE_OP_S:
                    return "OP22";
                case DEVICE_TYPE.DEVICE_TYPE_AXEOS:
                    return "Axeos";
                case DEVICE_TYPE.DEVICE_TYPE_OP_XG:
                    return "Xg";
                case DEVICE_TYPE.DEVICE_TYPE_OP_E:
                    return "OPE";
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }
    }
}
