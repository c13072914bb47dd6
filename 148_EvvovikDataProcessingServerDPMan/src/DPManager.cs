namespace Evvovik.DataProcessing.Server.DPManager
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.IO;
    using System.Reflection;
    using System.Text.RegularExpressions;
    using System.Threading;
    using System.Threading.Tasks;
    using System.Xml.Linq;

    using Evvovik.Acquisition.Common.Defines;
    using Evvovik.Acquisition.Common.Defines.DataProcessing;
    using Evvovik.Acquisition.Common.Defines.Order.OrderInfos;
    using static Evvovik.Acquisition.Common.Defines.XMLInfo;
    using Evvovik.DataProcessing.Base.ComponentTypes;
    using Evvovik.DataProcessing.Base.DataTypes;
    using Evvovik.DataProcessing.Base.Definitions;
    using Evvovik.DataProcessing.Base.Exceptions;
    using Evvovik.DataProcessing.Base.Interfaces;
    using Evvovik.DataProcessing.Server.Interfaces;
    using Evvovik.DataProcessing.Tools.ChainConfig;
    using Evvovik.DataProcessing.Tools.ChainConfigInterfaces;
    using Evvovik.DataProcessing.Tools.CommonUtils;
    using Evvovik.DataProcessing.Tools.DPMetaDataStorage;
    using Evvovik.DataProcessing.Tools.Logging;
    using Evvovik.DataProcessing.Tools.Reorderer;

    /// <summary>
    /// Manages the data processing chain
    /// </summary>
    public partial class DPManager : IDPManager, IDisposable
    {
        /// <summary>
        /// instance of DPChainBuilder
        /// </summary>
        private IDPChainBuilder _chainBuilder;

        /// <summary>
        /// stores the status of the second initialization
        /// </summary>
        private volatile ESecondInitStatus _secondInitStatus;

        /// <summary>
        /// Instance of IDPStatusHandler
        /// </summary>
        private IDPStatusHandler _statusHandler;

        /// <summary>
        /// local instance of logger
        /// </summary>
        private Logger _logger;

        /// <summary>
        /// the current order (contains the recipe xml file)
        /// </summary>
        private IDPOrder _order;

        /// <summary>
        /// dictionary with metadata of the whole task
        /// </summary>
        private DPMetaDataStorage _globalMetaData;

        /// <summary>
        /// queue to store the data which will be sent to the data processing first after initialisation is ready
        /// </summary>
        private Queue<DataPackage> _secondInitQueue;

        /// <summary>
        /// reorderer component for images
        /// </summary>
        private Reorderer<DataPackage> _reorderer;

        /// <summary>
        /// Have any image data been received?
        /// </summary>
        private bool _imageDataReceived;

        /// <summary>
        /// An int, so Interlocked.CompareExchange can use it: 0 means the chain config XML is not
        /// yet published, 1 means it has been.
        /// </summary>
        private int _chainConfigXmlStored; // Interlocked -- atomic access!

        /// <summary>
        /// Currently applied ChainGraphStructure
        /// </summary>
        private DPChainBuilder.ChainGraphStructure _currentCgs;

        private CancellationTokenSource _cts;

        /// <summary>
        /// Captures the whole run of trailing digits as "index", so only names that end in a digit
        /// match. For example, "scan_0042" gives "0042", and the reorder key below parses that to
        /// 42. PassPackageToChain checks IsMatch before adding a package, so the key selector never
        /// parses an empty group. A digit run larger than int.MaxValue still makes int.Parse throw
        /// OverflowException.
        /// </summary>
        private readonly Regex FileNameRegEx = new Regex(@".*?(?'index'\d+?)$", RegexOptions.Compiled, Regex.InfiniteMatchTimeout);

        /// <summary>
        /// Initializes the new instance of the DPManager class
        /// </summary>
        /// <param name="waitForDeviceProgram">wait for the dev prog response</param>
        /// <param name="statusHandler">status handler</param>
        /// <param name="chainBuilder">custom chain builder (used for unit testing)</param>
        public DPManager(bool waitForDeviceProgram, IDPStatusHandler statusHandler, IDPChainBuilder chainBuilder)
        {
            // Only the chain builder is required. statusHandler may be null, but most paths use
            // _statusHandler without a check, so InitStatusHandler must be called before any
            // processing.
            if (chainBuilder == null)
            {
                throw new ArgumentNullException("chainBuilder");
            }

            _logger = new Logger("DPManager");
            _cts = new CancellationTokenSource();
            _logger.Info("Version: {0}", Assembly.GetExecutingAssembly().GetName().Version);

            // Cannot be checked via .csproj, do it this way
            if (Type.GetType("System.Reflection.ReflectionContext", false) == null)
            {
                // ReflectionContext first appeared in .NET 4.5, so its absence means an older
                // runtime.
                _logger.Error("DataProcessing requires .NET >= 4.5");
                throw new DataProcessingException("DataProcessing requires .NET >= 4.5");
            }

            _statusHandler = statusHandler;
            _chainBuilder = chainBuilder;

            this.WaitForDeviceProgram = waitForDeviceProgram;

            this.SecondInitStatus = ESecondInitStatus.NOT_INITIALIZED;

            // Publishes NOT_INITIALIZED at once so the handler knows the state before any order
            // arrives.
            if (_statusHandler != null)
            {
                (_statusHandler as DPStatusHandler)?.HandleSecondInitStatusChanged(this.SecondInitStatus);
            }
            
            _secondInitQueue = new Queue<DataPackage>();

            _globalMetaData = new DPMetaDataStorage();
            // The chain builder and the language manager share this one storage instance, so
            // metadata set here is visible to the components.
            _chainBuilder.GlobalMetaData = _globalMetaData;
            this.LanguageManager = new DPLanguageManager(_globalMetaData);

            // Images leave the reorderer through Dequeued, which calls ForwardToStartComponent.
            // That is the only route by which a reordered image reaches the chain.
            _reorderer = new Reorderer<DataPackage>(dp => int.Parse(FileNameRegEx.Match(dp.FileName).Groups["index"].ToString()), 0);
            _reorderer.Dequeued += this.ForwardToStartComponent;
            // Defaults to true. Setting it to false forwards image packages without reordering.
            this.ImageReorderActive = true;

            _imageDataReceived = false;

            // Vorgabe: base directory in dem die exe (bzw. alles was dazugehoert liegt)
            this.BaseDirectory = AppDomain.CurrentDomain.BaseDirectory;
            // Receives the directory value at construction, so assigning BaseDirectory later does
            // not change what the checker was given.
            this.RessourceChecker = new DPRessourceChecker(this.LanguageManager, this.BaseDirectory);
}

        /// <summary>
        /// Initializes a new instance of the DPManager class
        /// </summary>
        /// <param name="waitForDeviceProgram">wait for the dev prog response</param>
        /// <param name="initStatusHandler">initiailze a default status handler</param>
        public DPManager(bool waitForDeviceProgram = false, bool initStatusHandler = true)
            : this(
                waitForDeviceProgram,
                initStatusHandler ? new DPStatusHandler() : null,
                new DPChainBuilder(null))
        {
        }

        /// <summary>
        /// Public properties of DPManager  //////////////////////////////////
        /// </summary>
        public bool ImageReorderActive { get; set; }

        /// <summary>
        ///  flag to indicate if the last order package is waited for, default is false
        /// </summary>
        public bool WaitForDeviceProgram { get; set; }

        /// <summary>
        /// get the instance of the language manager
        /// </summary>
        public IDPLanguageManager LanguageManager { get; private set; }

        /// <summary>
        /// get the instance of the ressource checker
        /// </summary>
        public IDPRessourceChecker RessourceChecker { get; private set; }

        /// <summary>
        /// get the instance of the global meta data storage
        /// </summary>
        public DPMetaDataStorage GlobalMetaData
        {
            get { return _globalMetaData; }
        }

        /// <summary>
        /// get the instance of the chain builder
        /// </summary>
        public IDPChainBuilder ChainBuilder
        {
            get { return _chainBuilder; }
        }

        /// <summary>
        /// gets/sets the current base directory
        /// </summary>
        public string BaseDirectory { get; set; }

        /// <summary>
        /// The backing field is volatile because SecondInitialize writes it on a background task
        /// while the DataComplete wait loop polls it on another thread.
        /// </summary>
        public ESecondInitStatus SecondInitStatus
        {
            get { return _secondInitStatus; }
            set { _secondInitStatus = value; }
        }

        /// <summary>
        /// Initialize a new StatusHandler instance
        /// </summary>
        /// <exception cref="DataProcessingException">When this StatusHandler is already initialized</exception>
        public void InitStatusHandler()
        {
            // Only for instances built without a handler; a second handler is refused.
            if (_statusHandler != null)
            {
                throw new DataProcessingException("InitStatusHandler: DPStatusHandler already exists.");
            }

            _statusHandler = new DPStatusHandler();
            (_statusHandler as DPStatusHandler)?.HandleSecondInitStatusChanged(this.SecondInitStatus);
        }

        /// <summary>
        /// SetPrerequisite
        /// Wrapping function, which is able to process prerequisite for data processing (normally zipped files as byte array).
        /// The given data is extracted from the byte array, converted into the right format and copied into global MetaData.
        /// </summary>
        /// <param name="dataPackage">according prerequisite as byte array</param>
        /// <param name="type">type of the prerequisite</param>
        /// <param name="fileName">
        /// name of the prerequisite.
        /// this parameter is optional only for CalibData or QualityData prerequisite (it is normally a fix name)
        /// </param>
        public void SetPrerequisite(byte[] dataPackage, PackageType type, string fileName)
        {
            string key;
            object data;
            // Calibration data is keyed by its main and sub calibration type, and APKP data by a
            // fixed key. Every other type is keyed by fileName, so fileName is required there.
            switch (type)
            {
                case PackageType.CalibData:
                    DeviceCalibrationFile calibData = DeviceCalibrationFile.ConvertFromByteArray(dataPackage, true);
                    CalibrationType calibType = calibData.Info.CalibType;
                    key = DeviceCalibrationFile.GetMetadataKey(calibType.MainType, calibType.SubType);
                    data = calibData;
                    break;
                case PackageType.APKPData:
                    key = "QualityCheckInfo";
                    data = XmlHelper<QualityCheckInfo>.DeserializeFromBlob(dataPackage);
                    break;
                default:
                    key = fileName;
                    data = dataPackage;
                    break;
            }
            GlobalMetaData.SetMetaData(key, data, true);
            _logger.Debug("Set {0} to MetaData", key);
        }

        /// <summary>
        /// Initialize DPManager
        /// </summary>
        /// <param name="order">Order received from WLAN</param>
        /// <returns>
        /// A task representing the initialization
        /// </returns>
        public Task Initialize(IDPOrder order)
        {
            // Returns the work task itself, so a caller awaiting it sees the fault, and TaskDone
            // also reports it. Resources are checked only on this path, not on reinitialization
            // from SecondInitialize.
            Task task = new Task(() => { Initialize_BGWorker(order, true); });
            task.ContinueWith(TaskDone);
            task.Start();

            return task;
        }

        /// <summary>
        /// Soft reset: avoid recreating and reinitializing the chain;
        /// has drawbacks (currently IFDM bug SPAXDEVTOOL-18499).
        /// Assumption: the chain structure does not change after it has been
        /// build once.
        /// You probably don't want to call this method, we just include it for
        /// future bug fixing and so that the unit tests can use this feature.
        /// </summary>
        /// <param name="order"></param>
        public void Reset(IDPOrder order)
        {
            // Nothing is returned, so failures are visible only through TaskDone and the status
            // handler.
            Task task = new Task(() => { Reset_BGWorker(order); });
            task.ContinueWith(TaskDone);
            task.Start();
        }

        /// <summary>
        /// Process a received data package
        /// </summary>
        /// <param name="dataPackage">The data package received</param>
        /// <exception cref="DataProcessingException">Called before initialization</exception>
        public void ProcessDataPackage(byte[] data, PackageType type, string fileName)
        {
            ProcessDataPackage(new DataPackage(data, type, fileName));
        }

        /// <summary>
        /// Process a data object e.g. an event
        /// </summary>
        /// <param name="dataPackage">The data object received</param>
        /// <exception cref="DataProcessingException">Called before initialization</exception>
        public void ProcessDataObject(IDPDataObject dataObject)
        {
            // No reorder for .NET CommBlocks
            _imageDataReceived = true;
            // Bypasses both the reorderer and the second-init queue, so the chain must already be
            // built. It counts as received data, so DataComplete will proceed.
            _chainBuilder.StartComponent.ProcessDataObject(null, dataObject);
        }

        /// <summary>
        /// Handles the data complete from WLAN
        /// </summary>
        /// <exception cref="DataProcessingException">Second initialization failed</exception>
        public void DataComplete()
        {
            // With WaitForDeviceProgram set and no recording-begin message seen, DataComplete
            // fails synchronously after reporting a Fatal error.
            if (this.SecondInitStatus == ESecondInitStatus.NOT_INITIALIZED && this.WaitForDeviceProgram)
            {
                string msgforuser = "DataComplete: No second order received. No data package was sent to queue";
                DataProcessingException exception = new DataProcessingException(msgforuser);
                _logger.Error(msgforuser);
                _statusHandler.HandleError(this, new ErrorMessage(exception, LanguageManager.GetTranslator().DPMANAGER_NO2NDORDER_RECEIVED, LogLevel.FATAL));
                throw exception;
            }

            if (this.WaitForDeviceProgram == false)
            {
                if (_imageDataReceived)
                {
                    if (_reorderer != null)
                    {
                        // Flushes images still held by the reorderer. This must happen before
                        // DataComplete, or those images would reach the chain after it.
                        _reorderer.ForceDequeue();
                    }
                    _chainBuilder.StartComponent.DataComplete(null);
                }
                else
                {
                    string msg = "DPManager.DataComplete: No Image Data received before data complete, not sending data complete directly to chain";
                    // Without any image or data object, DataComplete is not forwarded to the
                    // chain. The caller gets an exception instead.
                    DataProcessingException exception = new DataProcessingException(msg);
                    _logger.Error(msg);
                    ErrorMessage dpmError = new ErrorMessage(exception, LanguageManager.GetTranslator().DPMANAGER_NO_DATA_BEFORE_DC, LogLevel.ERROR);
                    _statusHandler.HandleError(this, dpmError);
                    throw exception;
                }
            }
            else // Handle WaitForDeviceProgram option
            {
                CancellationToken token = _cts.Token;
                // Runs in the background so the caller is not blocked. It polls every 500 ms until
                // the second init is INITIALIZED and the replay queue is empty. Release cancels
                // _cts, which ends the loop without sending DataComplete. Exceptions thrown in
                // here reach the caller only through TaskDone.
                Task task = new Task(
                    () =>
                        {
                            bool isInitialized = false;
                            do
                            {
                                if (token.IsCancellationRequested)
                                {
                                    _logger.Warn("Cancellation requested before Second Initialization finished");
                                    break;
                                }

                                isInitialized = (this.SecondInitStatus == ESecondInitStatus.INITIALIZED);
                                lock (_secondInitQueue)
                                {
                                    isInitialized = isInitialized && (_secondInitQueue.Count == 0);
                                }
                                if (!isInitialized)
                                {
                                    Thread.Sleep(500);
                                }
                            } 
                            while (!isInitialized);

                            // False only when the loop was left through cancellation.
                            if (isInitialized)
                            {
                                if (this._imageDataReceived == false)
                                {
                                    string msg = "DPManager.DataComplete (freeToSend): No Image Data received before data complete, not sending data complete to chain"; 
                                    DataProcessingException exception = new DataProcessingException(msg);
                                    _logger.Error(msg);
                                    ErrorMessage dpmError = new ErrorMessage(exception, LanguageManager.GetTranslator().DPMANAGER_NO_DATA_BEFORE_DC, LogLevel.ERROR);
                                    _statusHandler.HandleError(this, dpmError);
                                    throw exception;
                                }

                                if (_reorderer != null)
                                {
                                    _reorderer.ForceDequeue();
                                }
                                _chainBuilder.StartComponent.DataComplete(null);
                            }
                        });
                task.ContinueWith(TaskDone);
                task.Start();
            }
        }

        /// <summary>
        /// First, the received data object is released in the DPStatusHandler, everything else will be done in the data processing chain.
        /// </summary>
        public void Acknowledge(string uid)
        {
            _statusHandler.DeleteDataObject(uid);
        }

        /// <summary>
        /// Stop the current data processing task.
        /// This is a hard stop which should be used to abort data processing.
        /// </summary>
        public Task Stop()
        {
            _logger.Info("Stop started");
            Task task = new Task(
                () =>
                    {
                        foreach (var component in _chainBuilder.Chain.Values)
                        {
                            component.Stop();
                        }
                        _logger.Info("Stop complete");
                    });
            // Returns the continuation rather than the stop task. Awaiting it finishes after
            // TaskDone has reported any fault, and it does not itself fault.
            Task retVal = task.ContinueWith(TaskDone);
            task.Start();
            return retVal;
        }

        public void ReleaseBlocking()
        {
            // Components are released before the status handler is stopped, so errors raised
            // during release are still delivered.
            ReleaseComponents();
            LogStatistics();
            var sh = _statusHandler;
            if (null != sh)
            {
                sh.Stop();
            }
            _logger.Info("ReleaseBlocking complete");
        }

        /// <summary>
        /// Releases DP Chain, Reset of DP Chain, changing the Chain Config is possible after this method is called.
        /// </summary>
        public Task Release()
        {
            _logger.Info("Release started");

            // Cancelled first so a pending DataComplete wait loop stops before the chain is
            // released.
            _cts.Cancel();
            _cts = new CancellationTokenSource();

            // Statistics are logged here on the calling thread and again inside ReleaseBlocking.
            LogStatistics();

            Task task = new Task(
                () =>
                    {
                        ReleaseBlocking();
                    });
            Task retVal = task.ContinueWith(TaskDone);
            task.Start();
            return retVal;
        }

        /// <summary>
        /// get an received data object
        /// </summary>
        public object GetDataObject(string uid)
        {
            return _statusHandler.GetDataObject(uid);
        }

        /// <summary>
        /// Gets the status handler.
        /// </summary>
        public IDPStatusHandler GetStatusHandler()
        {
            return _statusHandler;
        }

        #region IDisposable implementation

        /// <summary>
        /// Dispose interface methode
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// dispose method
        /// </summary>
        /// <param name="disposing">disposing flag</param>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Release and the DataComplete wait loop use _cts, so they must not run after
                // Dispose.
                if (_cts != null)
                {
                    _cts.Dispose();
                    _cts = null;
                }
                MiscStaticTools.SafeDispose(ref _chainBuilder);
                MiscStaticTools.SafeDispose(ref _statusHandler);
            }
        }
        #endregion

        /// <summary>
        /// Process a received data package
        /// (private) real implementation, hook for recursion when queue is read (2nd initialization complete message arrived last)
        /// </summary>
        /// <param name="dataPackage">The data package received</param>
        private void ProcessDataPackage(DataPackage dataPackage)
        {
            _logger.Info(
                "Received data package {0} Bytes Type={1} {2}.", 
                (dataPackage.Data != null) ? dataPackage.Data.Length : 0, 
                dataPackage.Type,
                dataPackage.FileName);

            // Without WaitForDeviceProgram nothing is queued. The chain config XML is published on
            // the first package.
            if (this.WaitForDeviceProgram == false)
            {
                PublishChainConfigXml(); // not in ctor, because of tests
                _logger.Debug("Sending package {0} directly to chain", dataPackage.FileName);
                PassPackageToChain(dataPackage);
                return;
            }

            lock (_secondInitQueue)
            {
            switch (this.SecondInitStatus)
            {
                case ESecondInitStatus.NOT_INITIALIZED:
                    _logger.Debug("Queueing data package {0}", dataPackage.FileName);
                    _secondInitQueue.Enqueue(dataPackage);
                    // Only a recording-begin package arriving in NOT_INITIALIZED starts the second
                    // init. In STARTED, further packages, including repeated recording-begin
                    // packages, are only queued. The package is also queued itself, so it is
                    // replayed after init.
                    if (dataPackage.Type == PackageType.RecordingDataBeginV2)
                    {
                        _logger.Debug("Recording data received");
                        GlobalMetaData.SetMetaData("RecordingDataBeginV2Blob", dataPackage.Data, true);

                        // Starting second initialization in background, because RecordingBegin may arrive after the data in this
                        // workflow (ctrl)
                        var task = new Task(() => { this.SecondInitialize(dataPackage.Data); });
                        // STARTED is set inside the task, not here. Faults go to TaskDone.
                        task.Start();

                        // chaining task here!
                        task.ContinueWith(TaskDone);
                    }
                    break;

                case ESecondInitStatus.STARTED:
                    _logger.Debug("Queueing data package {0}", dataPackage.FileName);
                    _secondInitQueue.Enqueue(dataPackage);
                    break;

                case ESecondInitStatus.INITIALIZED:
                    _logger.Debug("Passing package {0} to chain", dataPackage.FileName);
                    PassPackageToChain(dataPackage);
                    break;
            }
            }
        }

        private void ReleaseComponents()
        {
            if (_chainBuilder == null)
            {
                _logger.Debug("Chainbuilder is null. No components are released");
                return;
            }

            if (_chainBuilder.Chain != null) // chainbuilder.chain is null when the initialize methode fail!
            {
                _logger.Info("Release {0} components", _chainBuilder.Chain.Count);
                foreach (var component in _chainBuilder.Chain.Values)
                {
                    try
                    {
                        _logger.Info("ReleaseComponents: Releasing {0}", component.GetUniqueName());
                        component.Release();
                    }
                    catch (Exception ex)
                    {
                        _logger.Warn("ReleaseComponents: {0}.Release() catched \"{1}\"", component.GetUniqueName(), ex);
                        // Each failure is reported as a warning and the loop continues, so the
                        // remaining components are still released.
                        AggregateException releaseException = new AggregateException(string.Format("An exception occurred while releasing component {0}", component.GetUniqueName()), ex);
                        _logger.Warn(releaseException.Message);
                        ErrorMessage dpmError = new ErrorMessage(releaseException, LanguageManager.GetTranslator().GENERAL_INTERNALERROR, LogLevel.WARN);
                        _statusHandler.HandleError(this, dpmError);
                    }
                }
            }
            else
            {
                _logger.Debug("Chain is null. No components are released");
            }

            if (_statusHandler != null)
            {
                _statusHandler.SetStatusReleased();
                // safe distpose is not possible -- for the processing of the last errors and status messages a correctly initialzed statushandler is needed
            }
        }

        /// <summary>
        /// Second Initalization routine started in a seperate task
        /// </summary>
        /// <param name="order">The order received (must contain the recording begin message)</param>
        private void SecondInitialize(byte[] recordingBeginXML)
        {
            try
            {
                _logger.Debug("Starting second initialization");

                // Set state and notify about this state (not set or known after ctor!)
                this.SecondInitStatus = ESecondInitStatus.STARTED;
                // Status changes are reported in order: STARTED here, then INITIALIZED once the
                // chain is ready.
                (_statusHandler as DPStatusHandler)?.HandleSecondInitStatusChanged(this.SecondInitStatus);

                // Read new Recording Begin V2
                RecordingBeginV2 recordingBegin = XmlHelper<RecordingBeginV2>.DeserializeFromBlob(recordingBeginXML);
                // DataProcessingConfiguration must already be in the global metadata when the
                // recording-begin message arrives.
                DataProcessingConfiguration dpConfig = 
                    (DataProcessingConfiguration)GlobalMetaData.GetMetaData("DataProcessingConfiguration", -1);

                IDPOrder newOrder = _chainBuilder.ConfigCreator.GetOrder(recordingBegin, dpConfig, this.SystemOptions);

                // Reinitialize chain if new order file is different
                if (_order.Differ(newOrder))
                {
                    // Differ compares only the recipe XML. A changed recipe releases the old
                    // chain, restarts the status handler that ReleaseBlocking stopped, and
                    // rebuilds the chain without a resource check.
                    _logger.Debug("Orders differ -> reinitialization");
                    ReleaseBlocking();

                    // release already queued data
                    GlobalMetaData.ClearMetaData();

                    _statusHandler.Start();
                    Initialize_BGWorker(newOrder, false);
                }
                else
                {
                    _logger.Debug("Orders do not differ");
                    // Same recipe: the existing chain is kept and only the order object is
                    // replaced.
                    _order = newOrder;
                }

                lock (_secondInitQueue)
                {
                // Set new init status
                this.SecondInitStatus = ESecondInitStatus.INITIALIZED;
                (_statusHandler as DPStatusHandler)?.HandleSecondInitStatusChanged(this.SecondInitStatus);
                _logger.Debug("Second initialization done");

                // not available in constructor because of tests
                PublishChainConfigXml();

                // Process queued data first
                _logger.Debug("Sending queued packages to chain");
                // Status is already INITIALIZED, so each replayed package goes to
                // PassPackageToChain in arrival order. This includes the recording-begin package
                // itself, which stores its blob again under the same key. That second store is
                // wrapped in a catch for ArgumentException. The DataComplete wait loop needs this
                // queue to be empty before it proceeds.
                while (_secondInitQueue.Count > 0)
                {
                    DataPackage dp = _secondInitQueue.Dequeue();
                    this.ProcessDataPackage(dp);
                }
                }
            }
            catch (Exception ex)
            {
                // If this throws before the status is set to INITIALIZED, the status stays
                // STARTED. Later packages then keep queueing, and a pending DataComplete keeps
                // waiting until Release cancels it.
                _logger.Fatal("SecondInitialize: Exception \"{0}\"", ex);
                ErrorMessage dpmError = new ErrorMessage(ex, LanguageManager.GetTranslator().GENERAL_INTERNALERROR, LogLevel.FATAL);
                _statusHandler.HandleError(this, dpmError);
                return;
            }
        }

        private void PublishChainConfigXml()
        {
            // Returns without touching the flag, so a later call made once an order is set can
            // still publish.
            if (_order == null || _order.XMLConfiguration == null)
            {
                _logger.Info("PublishChainConfigXml _order.XMLConfiguration is null _order: {0}", _order == null ? 0 : 1);
                return;
            }

            // Ensure this is only called once per chain configuration
            if (Interlocked.CompareExchange(ref _chainConfigXmlStored, 1, 0) != 0)
            {
                // Only a warning in WaitForDeviceProgram mode. In direct mode this method runs for
                // every incoming package, so repeated calls are expected there.
                if (this.WaitForDeviceProgram)
                {
                    _logger.Warn("PublishChainConfigXml called again and WaitForDeviceProgram is true");
                }
                return;
            }

            XDocument xdoc;
            using (StringReader sr = new StringReader(_order.XMLConfiguration))
            {
                // Loading with PreserveWhitespace and saving with DisableFormatting keeps the
                // recipe text content as it was; only its byte form changes. Malformed recipe XML
                // throws here.
                xdoc = XDocument.Load(sr, LoadOptions.PreserveWhitespace);
            }
            byte[] bytes = null;
            using (MemoryStream ms = new MemoryStream())
            {
                xdoc.Save(ms, SaveOptions.DisableFormatting);
                bytes = ms.ToArray();
            }

            _statusHandler.HandleDataAvailable(
                this, 
                new DataAvailableEventArguments(bytes, DataObjectResultType.CHAIN_CONFIG_XML, string.Empty));
        }

        private SchemeGlobalParams GetGlobalParams(IDPOrder order)
        {
            return new SchemeGlobalParams(order.XMLConfiguration);
        }

        private void Reset_BGWorker(IDPOrder order)
        {
            string context = string.Format(@"Reset(ConfigurationName=""{0}"")", order.ConfigurationName);

            _logger.Info("Reset_BGWorker called for " + context);
            // Reset requires a completed Initialize, which sets _currentCgs, and an unchanged
            // chain structure. Otherwise it throws inside the task.
            if (_currentCgs == null)
            {
                throw new DataProcessingException("Error: DPManager.Reset call canceled because DPManager is not initialized. Context: " + context);
            }

            SchemeGlobalParams sgp = GetGlobalParams(order);
            DPChainBuilder.ChainGraphStructure newCgs = DPChainBuilder.MakeChainGraphStructure(sgp);
            if (_currentCgs == null)
            {
                _currentCgs = newCgs;
            }
            else
            {
                bool corruptGraph;
                // corruptGraph is only logged; only a structural change stops the reset.
                bool cgsChanged = !_currentCgs.EqualsNotNull(newCgs, out corruptGraph);
                if (corruptGraph)
                {
                    _logger.Warn("Reset_BGWorker: Corrupt chain graph, found a ComponentLink==null, cgsChanged={0}", cgsChanged);
                }

                if (cgsChanged)
                {
                    _logger.Error("Error: Structure changed in Chain Configuration XML. Context: {0}, Chain Configuration XML: \"{1}\"", context, sgp.ChainConfiguration);
                    throw new DataProcessingException("Error: ChainConfiguration structure changed. Context: " + context);
                }

                // Unfortunately, we cannot use order.ConfigurationName and therefore this.Initialize(), because
                // this can change and will cause wrong results.

                // so insted, this hack to readjust the parameters "in place":
                // (instances are not changed, only given parameters)
                this.GetStatusHandler().HandleCallerReset();
                // The reorderer is reset so image indices can start over for the new run.
                _reorderer.Reset();
                foreach (var compNode in sgp.GetComponentList())
                {
                    string compName = compNode.Attribute("name").Value;
                    IDPComponent component;
                    // Chain keys are lower-case, so recipe component names match regardless of
                    // case.
                    if (!_chainBuilder.Chain.TryGetValue(compName.ToLowerInvariant(), out component))
                    {
                        throw new DataProcessingException(string.Format("Internal error: Component not found in chain, name = \"{0}\". Context: {1}", compName, context));
                    }

                    var param = compNode.Element("Params");
                    // The same component instances are re-initialized with the new parameters; no
                    // component is created or removed.
                    component.Initialize(compName, param, this.GlobalMetaData); 
                }
                this.GetStatusHandler().HandleCallerInitializationComplete();

                _logger.Info("All reset");
            }
        }

        /// <summary>
        /// worker routine to parse the config file and create the chain as a .NET background tast
        /// </summary>
        /// <param name="order">Order object containing the XML recipe</param>
        private void Initialize_BGWorker(IDPOrder order, bool checkResources)
        {
            _logger.Info(@"Starting initialization (Initialize(ConfigurationName=""{0}""))", order.ConfigurationName);

            // Set before anything else can throw, so PublishChainConfigXml and the Differ check in
            // SecondInitialize see this order even after a failed build.
            _order = order;

            // Read configuration xml
            SchemeGlobalParams sgp = this.GetGlobalParams(order);

            // add all global parameter to the globalmetadata
            foreach (var key in sgp.GetGlobalParameterList())
            {
                var val = sgp.GetGlobalParameter(key);

                int intVal;
                double doubleVal;
                // Each value is tried as int, then double, then kept as a string, using the
                // current culture. For example, "5" becomes int 5, "3000000000" overflows int and
                // becomes double 3E9, and "abc" stays a string. The decimal separator depends on
                // the machine culture.
                if (int.TryParse(val, out intVal))
                {
                    _globalMetaData.SetMetaData(key, intVal, false);
                }
                else if (double.TryParse(val, out doubleVal))
                {
                    _globalMetaData.SetMetaData(key, doubleVal, false);
                }
                else
                {
                    _globalMetaData.SetMetaData(key, val, false);
                }

                _logger.Info(string.Format("Added {0} to global meta data", key));
            }

            // Vorgabe: base directory in dem die exe (bzw. alles was dazugehoert liegt)
            if (_globalMetaData.GetMetaData("baseDirectory", -1) == null)
            {
                // Applies only when the recipe's global parameters did not already set
                // baseDirectory.
                if (this.BaseDirectory == null)
                {
                    this.BaseDirectory = AppDomain.CurrentDomain.BaseDirectory;
                }
                _globalMetaData.SetMetaData("baseDirectory", this.BaseDirectory, true);
            }

            if (checkResources)
            {
                RessourceChecker.Check();
            }

            // Registered before the chain is built, so events raised during chain initialization
            // reach the status handler.
            _chainBuilder.RegisterOnInitializedHandler(_statusHandler.HandleInitialized);
            _chainBuilder.RegisterOnStoppedHandler(_statusHandler.HandleStopped);
            _chainBuilder.RegisterOnDataCompleteHandler(_statusHandler.HandleDataComplete);
            _chainBuilder.RegisterOnProgressHandler(_statusHandler.HandleProgress);
            _chainBuilder.RegisterOnErrorHandler(_statusHandler.HandleError);
            _chainBuilder.RegisterOnReleasedHandler(_statusHandler.HandleReleased);
            _chainBuilder.RegisterOnDataAvailable(_statusHandler.HandleDataAvailable);

            // Stored before the build so Reset has a structure to compare against.
            _currentCgs = DPChainBuilder.MakeChainGraphStructure(sgp);

            // Build and initialize the chain
            _logger.Debug("Starting Chain Initialization");
            _chainBuilder.Initialize(new ChainConfig(order));
            _statusHandler.NumberOfComponents = _chainBuilder.Chain.Count;

            // Create chain graph in the base directory if requested in the order file
            if (order.CreateChainGraph)
            {
                // The graph goes to BaseDirectory\chainconfig. config.xml is written even when no
                // GraphVizPath is set.
                string graphDestinationFolder = Path.Combine(this.BaseDirectory, "chainconfig");
                Directory.CreateDirectory(graphDestinationFolder);
                object graphVizPath = _globalMetaData.GetMetaData("GraphVizPath", -1);
                if (graphVizPath != null)
                {
                    ExtendedChainGraph ecg = new ExtendedChainGraph(_chainBuilder.Chain, graphVizPath.ToString());
                    ecg.WriteWorkflowGraph(graphDestinationFolder);
                }
                else
                {
                    _logger.Info("No path for graph viz specified");
                }

                File.WriteAllText(Path.Combine(graphDestinationFolder, "config.xml"), order.XMLConfiguration);
            }

            _logger.Info("All initialized");
            
            // Signalled last, after the chain and the optional graph files exist.
            this.GetStatusHandler().HandleCallerInitializationComplete();
        }

        #region HelperMethods

        /// <summary>
        /// Async task callback methode to check if a DP exception occurred and
        /// handle it the right way.
        /// All exceptions are AggregratedException instances
        /// </summary>
        private void TaskDone(Task task)
        {
            if (task.IsFaulted)
            {
                // Calculate message
                var aex = task.Exception;
                string outmsg = null;

                // try to find a message in the aggregrated exception
                if (aex != null && aex.InnerExceptions.Count == 1)
                {
                    // Only a single DataProcessingI18nException supplies user-facing text. Every
                    // other fault, including several inner exceptions, is reported as a generic
                    // internal error at Fatal level.
                    var ex = aex.InnerExceptions[0];
                    if (ex is DataProcessingException)
                    {
                        var i18nException = ex as DataProcessingI18nException;
                        if (null != i18nException)
                        {
                            outmsg = i18nException.DisplayMessage;
                        }
                    }
                }
                
                if (null == outmsg)
                {
                    outmsg = LanguageManager.GetTranslator().GENERAL_INTERNALERROR;
                }

                var plcError = new ErrorMessage(aex, outmsg, LogLevel.FATAL);

                // A fault in a manager created without a status handler is only logged.
                if (_statusHandler == null)
                {
                    _logger.Fatal("TaskDone: _statusHandler is null and \"{0}\"", plcError);
                } 
                else
                {
                    // set error status
                    _statusHandler.HandleError(this, plcError);
                }
            }
        }

        /// <summary>
        /// pass the data package to the chain
        /// </summary>
        /// <param name="dataPackage">data package to pass to the chain</param>
        private void PassPackageToChain(DataPackage dataPackage)
        {
            switch (dataPackage.Type)
            {
                case PackageType.ImageData:
                    this._imageDataReceived = true;
                    if (this.ImageReorderActive)
                    {
                        // put image package in queue
                        _logger.Debug("Received image file '{0}', passing it to queue", dataPackage.FileName);
                        // Names without trailing digits are discarded. Names containing "rcd" in
                        // any case are discarded even when they carry an index. For example,
                        // "scan_0007" is reordered by key 7.
                        if (this.FileNameRegEx.IsMatch(dataPackage.FileName))
                        {
                            if (dataPackage.FileName.IndexOf("rcd", StringComparison.CurrentCultureIgnoreCase) >= 0)
                            {
                                _logger.Warn("Ignoring {0} since it contains rcd", dataPackage.FileName);
                                // Leaves the switch, so the package is dropped.
                                break;
                            }

                            _reorderer.Add(dataPackage);
                        }
                        else
                        {
                            _logger.Warn("Filename '{0}' has incorrect pattern. Discarding", dataPackage.FileName);
                        }
                    }
                    else
                    {
                        // only for testing, pass it firectly
                        this.ForwardToStartComponent(dataPackage);
                    }

                    break;

                case PackageType.TrackData:
                    _logger.Debug("Received track data");
                    GlobalMetaData.SetMetaData("TrackDataBlob", dataPackage.Data, true);
                    break;

                case PackageType.RecordingDataBeginV1:
                    _logger.Info("Received recording data begin V1 - ignored");
                    break;

                case PackageType.RecordingDataBeginV2:
                    _logger.Debug("Received recording data begin V2");
                    try
                    {
                        GlobalMetaData.SetMetaData("RecordingDataBeginV2Blob", dataPackage.Data, true);
                    }
                    catch (ArgumentException)
                    {
                        // Von der Software Integration kommen manchmal doppelte Nachrichten, deshalb kommt hier manchmal der Fehler
                        // "Ein gleichnamiger Schlüssel wurde bereits hinzugefügt."
                    }
                    break;

                case PackageType.RecordingDataEnd:
                    _logger.Debug("Received recording data end");
                    GlobalMetaData.SetMetaData("RecordingDataEndBlob", dataPackage.Data, true);
                    break;

                case PackageType.DeviceData:
                    // Dont know how this is used in the DeviceProgram but no reorder is needed everything is processed in the
                    // moment it arrives
                    _logger.Debug("Received device data");
                    break;

                case PackageType.Unknown:
                default:
                    // Unknown file, just pass it
                    _logger.Warn("Received data of unknown type ({0})", dataPackage.Type);
                    // Unknown types bypass the reorderer and go straight to the chain.
                    ForwardToStartComponent(dataPackage);
                    break;
            }
        }

        /// <summary>
        /// forwards a data package to the start component.
        /// </summary>
        /// <param name="package">package</param>
        private void ForwardToStartComponent(DataPackage package)
        {
            // Also set here because reordered images arrive through the Dequeued event, not
            // through PassPackageToChain.
            if (package.Type == PackageType.ImageData)
            {
                this._imageDataReceived = true;
            }

            var startComponent = _chainBuilder.StartComponent;
            _logger.Debug(
                "Forwarding '{0}' to components, start component is {1}",
                package.FileName,
                startComponent.GetUniqueName());
            // Only the payload is forwarded; file name and type stay here.
            startComponent.ProcessDataObject(null, package.Data);
        }

        /// <summary>
        /// log useful cpu, memory and user time statistics
        /// </summary>
        private void LogStatistics()
        {
            _logger.Debug("LogStatistics start");

            // CPU usage - basic information
            Process currentProcess = Process.GetCurrentProcess();

            // the current amount of physical memory (in bytes, 64 bit) the associated process is using
            _logger.Debug("ProcessorAffinity: {0}", currentProcess.ProcessorAffinity);
            _logger.Debug("physical memory usage: {0}", currentProcess.WorkingSet64);

            // the base priority of the associated process
            _logger.Debug("base priority: {0}", currentProcess.BasePriority);

            // the current priority class associated with the process
            _logger.Debug("priority class: {0}", currentProcess.PriorityClass);

            // the amount of time that the associated process has spent running code inside the application portion of the
            // process (not the operating system core)
            _logger.Debug("user processor time: {0}", currentProcess.UserProcessorTime);

            // the amount of time the process has spent running code inside the operating system core
            _logger.Debug("privileged processor time: {0}", currentProcess.PrivilegedProcessorTime);

            // the amount of time the associated process has spent utilizing the CPU. 
            // It is the sum of the System.Diagnostics.Process.UserProcessorTime and System.Diagnostics.Process.PrivilegedProcessorTime.
            _logger.Debug("total processor time: {0}", currentProcess.TotalProcessorTime);

            // Paged memory usage
            _logger.Debug("PagedSystemMemorySize64: {0}", currentProcess.PagedSystemMemorySize64);
            _logger.Debug("PagedMemorySize64: {0}", currentProcess.PagedMemorySize64);

            _logger.Debug("LogStatistics end");

            GlobalMetaData.LogStatistics();
        }

        /// <summary>
        /// Second Initialization states enum
        /// </summary>
        public enum ESecondInitStatus
        {
            /// <summary>
            /// The status only moves forward: NOT_INITIALIZED, then STARTED, then INITIALIZED.
            /// </summary>
            NOT_INITIALIZED,

            STARTED,

            INITIALIZED
        }

        #endregion

        /// <summary>
        /// private class to store input data for reorder
        /// </summary>
        private class DataPackage
        {
            /// <summary>
            /// Keeps type and file name alongside the payload so packages can be queued and
            /// reordered before they reach the chain.
            /// </summary>
            public DataPackage(byte[] data, PackageType type, string fileName)
            {
                this.Data = data;
                this.Type = type;
                this.FileName = fileName;
            }

            public byte[] Data { get; set; }

            public PackageType Type { get; set; }

            public string FileName { get; set; }
        }
    }
}
