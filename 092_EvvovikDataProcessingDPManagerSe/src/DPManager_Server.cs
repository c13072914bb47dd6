/*
 * Runs one data-processing session on the server: it takes recording blobs from a caller, builds a
 * processing chain from them and hands the chain's results back through memory-mapped files.
 * ProcessData stores metadata blobs and queues begin and image blobs in a blocking queue, which a
 * background consumer drains: it builds or resets the chain and feeds images into the chain's
 * start component. Each result from the chain goes through HandleDataAvailable, a dataflow buffer
 * and a single ActionBlock into SendData, which writes it to a file-backed map and raises
 * OnDataAvailable, and AcknowledgeData frees it. Status callbacks update CurrentState and cancel
 * the shared token on error. The expected call order is Initialize, ProcessData, DataComplete and
 * Release, while Reset recreates the queue, the token and the consumer.
 */
using Evvovik.Acquisition.Common.Defines;
using Evvovik.Acquisition.Common.Defines.DataProcessing;
using Evvovik.DataProcessing.Base.ComponentTypes;
using Evvovik.DataProcessing.Base.Definitions;
using Evvovik.DataProcessing.Base.Exceptions;
using Evvovik.DataProcessing.Base.Interfaces;
using Evvovik.DataProcessing.Server.DPManager;
using Evvovik.DataProcessing.Server.Interfaces;
using Evvovik.DataProcessing.Tools.ChainConfig;
using Evvovik.DataProcessing.Tools.ChainConfigInterfaces;
using Evvovik.DataProcessing.Tools.CommonUtils;
using Evvovik.DataProcessing.Tools.DPMetaDataStorage;
using Evvovik.DataProcessing.Tools.Logging;
using Evvovik.DataProcessing.Tools.Translation;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.IO.MemoryMappedFiles;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using System.Threading.Tasks.Dataflow;
using Evvovik.DataProcessing.Base.DataTypes;

namespace Evvovik.DataProcessing.DPManagerServer
{
    public class DPManager_Server
    {
        #region members
        /// <summary>
        /// Receives the chain's data-complete, error, initialized, progress and released callbacks;
        /// its OnStatusChanged event is what moves CurrentState.
        /// </summary>
        private IStatusHandler _statusHandler;

        private ILogger _logger = new Logger("DPManager_Server");
        /// <summary>
        /// An ActionBlock runs one message at a time by default, so payloads are written to maps
        /// one after another in the order they were posted.
        /// </summary>
        private ActionBlock<DataAvailableEventArguments> _sender;
        private IDPChainBuilder _chainBuilder;
        private DPMetaDataStorage _dPMetaDataStorage;

        #region statusgetter/state

        private DataProcessingStatus _currentState;

        public DataProcessingStatus CurrentState
        {
            get { return _currentState; }
            // The setter swaps the whole status object atomically, because the consumer task,
            // dataflow threads and callers all change it.
            private set { Interlocked.Exchange(ref _currentState, value); }
        }

        #endregion statusgetter/state

        /// <summary>
        /// Payloads posted for sending and not yet acknowledged: HandleDataAvailable raises it,
        /// AcknowledgeData lowers it and Release polls it.
        /// </summary>
        private int _openFiles = 0;
        private DataProcessingConfiguration _dpconfig;
        private SystemOptions _sysConfig;
        private Task _inputBufferConsumingTask = null;
        /// <summary>
        /// Counts begin V2 blobs; it is non-zero when an end blob is accepted and tells Initialize
        /// that a chain build may already be pending.
        /// </summary>
        private int _recordingBeginReceived = 0;

        #region Datatransfer

        /// <summary>
        /// SendData invokes this without a null check, so a subscriber must be attached before the
        /// first payload is sent.
        /// </summary>
        public event EventHandler<MMFAvailable> OnDataAvailable;

        /// <summary>
        /// Keeps each map alive, keyed by its GUID id, until the client acknowledges that id.
        /// </summary>
        private ConcurrentDictionary<string, MemoryMappedFile> _mmfList = new ConcurrentDictionary<string, MemoryMappedFile>();

        /// <summary>
        /// An unbounded buffer, so chain callbacks return at once instead of waiting for a map to
        /// be written.
        /// </summary>
        private BufferBlock<DataAvailableEventArguments> _dataBuffer;

        public event EventHandler<DataProcessingStatus> OnStatusChange;

        #endregion Datatransfer

        #region computedata

        /// <summary>
        /// Holds begin V2 and raw image blobs in arrival order for ConsumeInputBufferAsync.
        /// </summary>
        private BlockingCollection<Tuple<FileType, byte[]>> _inputBuffer = new BlockingCollection<Tuple<FileType, byte[]>>();

        /// <summary>
        /// Shared by the consumer loop and AwaitState; it is cancelled on DP_ERROR and by
        /// StopInputBufferConsumer, then replaced or disposed by Reset and Release.
        /// </summary>
        private CancellationTokenSource _cts = new CancellationTokenSource();

        #endregion computedata

        private Translator _translator;

        #endregion members

        #region ctor/init

        /// <summary>
        /// It is started by each chain build and stopped in Release; Start on a running stopwatch
        /// does nothing, so the elapsed time counts from the first start.
        /// </summary>
        private readonly Stopwatch _stopWatch = new Stopwatch();

        /// <summary>
        /// Sets up the status handler, the send pipeline, metadata, translation and the chain
        /// builder, and wires the builder's callbacks; no chain is built here.
        /// </summary>
        public DPManager_Server(string catalogPath, string logLevelString, int lcid)
        {
            string _catalogPath = catalogPath;

            _logger.SetLevel(logLevelString);

            // An empty path falls back to a plugin folder under the runtime directory named by an
            // environment variable.
            if (string.IsNullOrEmpty(catalogPath))
            {
                _catalogPath = Path.Combine(Environment.GetEnvironmentVariable("RecoXRuntimeDir"), "x64", "Release", "Plugins");
            }

            //init local state to not initialized
            this._currentState = DataProcessingStatus.NotInitialized();

            //custom status handler is used to create and save all information from the IStatushandler
            this._statusHandler = new StatusHandler(1);

            ((StatusHandler)_statusHandler).OnStatusChanged += HandleStatusChanged;

            // Runs for each buffered payload, mapping its result type to a file type before
            // SendData writes it.
            _sender = new ActionBlock<DataAvailableEventArguments>(args =>
            {
                SendData(args.DataBytes, ServerStatics.ConvertDORTToFileType(args.DataType), args.UID);
            });

            _dataBuffer = new BufferBlock<DataAvailableEventArguments>();
            // LinkTo is used without completion propagation, so the continuation below completes
            // _sender; Release relies on this when it completes _dataBuffer and awaits
            // _sender.Completion.
            _dataBuffer.LinkTo(_sender);

            // Propagate completion.
            _dataBuffer.Completion.ContinueWith((task) =>
            {
                _sender.Complete();
            });

            _dPMetaDataStorage = new DPMetaDataStorage();

            // The locale id is stored as metadata so chain components can read it.
            _dPMetaDataStorage.SetMetaData("culture", lcid);

            // GetCulture hands back a note through its out parameter when it has something to
            // report, and only a non-null note is logged.
            var culture = MiscStaticTools.GetCulture(lcid, out var comment);

            if (comment != null)
                _logger.Warn(comment);

            _translator = new Translator(culture);

            if (!String.IsNullOrEmpty(catalogPath))
                _catalogPath = catalogPath;

            // A missing catalog folder is reported through the status handler rather than thrown,
            // so construction goes on and the builder is still created.
            if (!Directory.Exists(_catalogPath))
            {
                var exception = new DataProcessingException($"CatalogPath {_catalogPath} not found", new DirectoryNotFoundException(_catalogPath));
                _statusHandler.HandleError(this, new ErrorMessage(exception, _translator.GENERAL_INTERNALERROR, LogLevel.ERROR));
            }

            _chainBuilder = new DPChainBuilder(_catalogPath, _dPMetaDataStorage);

            // Results from chain components reach HandleDataAvailable, and every other callback
            // goes to the status handler, which in turn raises HandleStatusChanged.
            _chainBuilder.RegisterOnDataAvailable(HandleDataAvailable);
            _chainBuilder.RegisterOnDataCompleteHandler(_statusHandler.HandleDataComplete);
            _chainBuilder.RegisterOnErrorHandler(_statusHandler.HandleError);
            _chainBuilder.RegisterOnInitializedHandler(_statusHandler.HandleInitialized);
            _chainBuilder.RegisterOnProgressHandler(_statusHandler.HandleProgress);
            _chainBuilder.RegisterOnReleasedHandler(_statusHandler.HandleReleased);
        }

        /// <summary>
        /// Called both by the status handler and directly by this class to force Ready or
        /// NotInitialized; OnStatusChange is invoked without a null check, so it needs a
        /// subscriber.
        /// </summary>
        private void HandleStatusChanged(object sender, DataProcessingStatus state)
        {
            this.CurrentState = state;
            this.OnStatusChange.Invoke(null, state);

            // Cancelling the token stops the consumer's blocking wait and every AwaitState loop,
            // so nothing keeps waiting for a state an errored chain will not reach.
            if (state.DPState == DPState.DP_ERROR)
                _cts.Cancel();
        }

        /// <summary>
        /// Every outgoing payload passes through here: chain results, the chain XML and the log
        /// file.
        /// </summary>
        private void HandleDataAvailable(object sender, DataAvailableEventArguments e)
        {
            if (sender is IDPComponent component)
                _logger.Info($"Data available from {component?.GetUniqueName()}");
            else
                _logger.Info("Data available");
            // The count goes up before the post, so Release sees the payload as pending even
            // before SendData has run.
            Interlocked.Increment(ref _openFiles);
            _dataBuffer.Post(e);
            _logger.Info("Data sent to buffer");
        }

        /// <summary>
        /// Peels off wrapper targets layer by layer and returns null when the innermost target is
        /// not a file target.
        /// </summary>
        private NLog.Targets.FileTarget UnwrapFileTarget(NLog.Targets.Target target)
        {
            while (target is NLog.Targets.Wrappers.WrapperTargetBase wrapper)
                target = wrapper.WrappedTarget;

            return target as NLog.Targets.FileTarget;
        }

        /// <summary>
        /// Returns the first file target in AllTargets order; when no named targets are configured
        /// it returns null without searching.
        /// </summary>
        private NLog.Targets.FileTarget GetFirstLogFileTarget()
        {
            if (NLog.LogManager.Configuration != null && NLog.LogManager.Configuration.ConfiguredNamedTargets.Count != 0)
            {
                foreach (var rawTarget in NLog.LogManager.Configuration.AllTargets)
                {
                    var target = UnwrapFileTarget(rawTarget);
                    if (target != null)
                    {
                        _logger.Info("filetarget = " + target.Name);
                        return target;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Applies the configured retention to every NLog file target, so NLog deletes archives
        /// older than that many days.
        /// </summary>
        private void CleanupLogFiles()
        {
            // A retention of zero or less turns cleanup off, and so does a session that was never
            // initialized (no _dpconfig).
            if (NLog.LogManager.Configuration == null || _dpconfig == null || _dpconfig.LogfileRetentionDays <= 0)
                return;

            int fileTargetCount = 0;

            foreach (var rawTarget in NLog.LogManager.Configuration.AllTargets)
            {
                var target = UnwrapFileTarget(rawTarget);
                if (target != null)
                {
                    fileTargetCount++;
                    _logger.Debug("filetarget = " + target.Name);

                    // Use preserved .NLog logrolling features if possible to cleanup files.
                    target.MaxArchiveDays = _dpconfig.LogfileRetentionDays;
                    target.ArchiveNumbering = NLog.Targets.ArchiveNumberingMode.Date;

                    // When the target has no archive name or date format, both are taken from the
                    // current log file name. For example, "X.200101_120000.log" gives the format
                    // yyMMdd_HHmmss and the archive name "X.{#}.log".
                    if (target.ArchiveFileName == null || String.IsNullOrEmpty(target.ArchiveDateFormat))
                    {
                        // Translates <local-app-data>\Evvovik Dental\Log\DP_Services.260820-171205.log
                        // to   <local- appp - data > \Evvovik Dental\Log\DP_Services.{#}.log  and ArchiveDateFormat = yyMMdd-HHmmss
                        string logFileName = target.FileName.Render(new NLog.LogEventInfo(NLog.LogLevel.Trace, "null", ""));

                        // If neither pattern matches, the date format stays as it was and the
                        // replace below leaves the name unchanged.
                        if (Regex.Match(logFileName, @"\d{6}-\d{6}.log").Success)
                            target.ArchiveDateFormat = "yyMMdd-HHmmss";
                        else if (Regex.Match(logFileName, @"\d{6}_\d{6}.log").Success)
                            target.ArchiveDateFormat = "yyMMdd_HHmmss";
                        target.ArchiveFileName = Regex.Replace(logFileName, @"\d{6}[_-]\d{6}.log", "{#}.log");
                    }
                }
            }

            if (fileTargetCount > 0)
            {
                _logger.Info($"Cleanup Logfiles, MaxArchiveDays = {_dpconfig.LogfileRetentionDays}, number of log fileTargets = {fileTargetCount}");
                // Pending entries are flushed before the loggers are reconfigured, so the changed
                // target settings take effect, and then flushed again.
                NLog.LogManager.Flush();
                NLog.LogManager.ReconfigExistingLoggers();
                NLog.LogManager.Flush();
            }
            else
            {
                _logger.Info($"No cleanup of Logfiles MaxArchiveDays = {_dpconfig.LogfileRetentionDays}, number of log fileTargets = {fileTargetCount}");
            }
        }
        #endregion ctor/init

        #region public
        /// <summary>
        /// Initializes the Data processing with a given Chain
        /// </summary>
        /// <param name="dpConfig"></param>
        /// <param name="sysOpts"></param>
        /// <returns>local state</returns>
        public async Task<DataProcessingStatus> Initialize(string dpConfig, SystemOptions sysOpts)
        {
            // A session in DP_ERROR is returned as it is; only Reset clears that state.
            _logger.Info("Received Initialize Request");
            if (CurrentState.DPState == DPState.DP_ERROR)
            {
                return this.CurrentState;
            }

            _dpconfig = Evvovik.DataProcessing.Tools.CommonUtils.XmlHelper<DataProcessingConfiguration>.DeserializeFromString(dpConfig);
            _sysConfig = sysOpts;

            // Components read the inverse flag: GPU reconstruction enabled gives false.
            _dPMetaDataStorage.SetMetaData("Global_GPU_Disabled", !_sysConfig.GPUReconEnabled);

            // The consumer builds a chain only in DP_READY, so this has to happen before the
            // consumer starts. A begin blob that was queued earlier is then handled right away.
            HandleStatusChanged(this, DataProcessingStatus.Ready());

            // Starts a consumer only when none is running, so a consumer already started by Reset
            // keeps its queue and its isInitial value.
            if (_inputBufferConsumingTask == null || _inputBufferConsumingTask.IsCompleted)
                _inputBufferConsumingTask = Task.Run(() => ConsumeInputBufferAsync(isInitial: true));

            // When a begin blob has already arrived, this call returns only after the chain is
            // initialized or the wait is cancelled, for example by an error.
            if (_recordingBeginReceived > 0)            // received already ImageBegin before?
            {
                _logger.Info($"Reached current State: {_currentState}");
                await AwaitState(DPState.DP_INITIALIZED);
            }

            return CurrentState;
        }

        /// <summary>
        /// Initializes the Data processing with the given Chain for Nonreconstruction Mode
        /// </summary>
        /// <param name="order"></param>
        /// <returns>local state</returns>
        public DataProcessingStatus Initialize(IDPOrder order)
        {
            if (CurrentState.DPState == DPState.DP_ERROR)
            {
                return this.CurrentState;
            }
            _logger.Info("Initializing with " + order.ConfigurationName);

            HandleStatusChanged(this, DataProcessingStatus.Ready());
            HandleStatusChanged(this, DataProcessingStatus.Ready());

            // The consumer started here forwards images once DP_INITIALIZED is reached and holds
            // them back until then.
            if (_inputBufferConsumingTask == null || _inputBufferConsumingTask.IsCompleted)
                _inputBufferConsumingTask = Task.Run(() => ConsumeInputBufferAsync(isInitial: false));
            try
            {
                _stopWatch.Start();

                var chain = new ChainConfig(order);

                // The total is set from the order first and then corrected to the number of
                // components the builder actually created.
                _statusHandler.SetTotalComponents(chain.ComponentList.Count());
                this._chainBuilder.Initialize(chain);

                _statusHandler.SetTotalComponents(this._chainBuilder.Chain.Count);

                // The chain XML goes to the client as an ordinary payload and counts toward
                // _openFiles like any result.
                var data = new DataAvailableEventArguments(chain.XMLString, DataObjectResultType.CHAIN_CONFIG_XML, "");

                HandleDataAvailable(this, data);
                // This blocks the calling thread until initialization completes or the token is
                // cancelled.
                AwaitState(DPState.DP_INITIALIZED).Wait();
            }
            catch (Exception ex)
            {
                // A failure here is reported at WARN level, while the begin-blob path reports at
                // ERROR.
                var message = new ErrorMessage(ex, _translator.GENERAL_INITIALIZATION, LogLevel.WARN);
                _statusHandler.HandleError(this, message);
            }
            return CurrentState;
        }

        /// <summary>
        /// Called from the consumer for the first begin blob; the order comes from the begin data
        /// and both configurations.
        /// </summary>
        private void InitializeChain(DataProcessingConfiguration dpconfig, SystemOptions sysConfig, RecordingBeginV2 imageBegin)
        {
            try
            {
                _stopWatch.Start();

                var chain = new ChainConfig(_chainBuilder.ConfigCreator.GetOrder(imageBegin, dpconfig, sysConfig));

                // The extra one is for the HandleInitialized call this method makes itself, two
                // lines further down.
                _statusHandler.SetTotalComponents(chain.ComponentList.Count() + 1);
                this._chainBuilder.Initialize(chain);

                _statusHandler.HandleInitialized(this, null);

                // After that call the total is set back to the builder's real chain size.
                _statusHandler.SetTotalComponents(this._chainBuilder.Chain.Count);

                var data = new DataAvailableEventArguments(chain.XMLString, DataObjectResultType.CHAIN_CONFIG_XML, "");

                HandleDataAvailable(this, data);
            }
            catch (Exception ex)
            {
                var message = new ErrorMessage(ex, _translator.GENERAL_INITIALIZATION, LogLevel.ERROR);
                _statusHandler.HandleError(this, message);
            }
        }

        /// <summary>
        /// Used for a later begin blob: the existing chain is reset with the new order instead of
        /// being built again.
        /// </summary>
        private void ResetChain(DataProcessingConfiguration dpconfig, SystemOptions sysConfig, RecordingBeginV2 imageBegin)
        {
            try
            {
                _stopWatch.Start();

                var chain = new ChainConfig(_chainBuilder.ConfigCreator.GetOrder(imageBegin, dpconfig, sysConfig));

                _statusHandler.SetTotalComponents(chain.ComponentList.Count());
                this._chainBuilder.Reset(chain);

                var data = new DataAvailableEventArguments(chain.XMLString, DataObjectResultType.CHAIN_CONFIG_XML, "");

                HandleDataAvailable(this, data);
            }
            catch (Exception ex)
            {
                var message = new ErrorMessage(ex, _translator.GENERAL_INTERNALERROR, LogLevel.ERROR);
                _statusHandler.HandleError(this, message);
            }
        }

        /// <summary>
        /// Reset the Data processing after a finished Recording
        /// </summary>
        /// <returns>local state</returns>
        public async Task<DataProcessingStatus> Reset()
        {
            _logger.Info("Received Reset Request");
            HandleStatusChanged(this, DataProcessingStatus.NotInitialized());

            this._statusHandler.Reset();
            _recordingBeginReceived = 0;

            // The old consumer must be finished before its queue and token are disposed, or it
            // could touch disposed objects.
            await StopInputBufferConsumer();        // finish off pending Reconstruction

            // Dispose here to reconstruct ( = garbage collect) waiting/running dataobjects
            MiscStaticTools.SafeDispose(ref _cts);
            MiscStaticTools.SafeDispose(ref _inputBuffer);
            MiscStaticTools.SafeDispose(ref _inputBufferConsumingTask);

            _cts = new CancellationTokenSource();
            _inputBuffer = new BlockingCollection<Tuple<FileType, byte[]>>();

            // The consumer starts while the state is still NotInitialized, and the Ready status
            // below lets it build a chain when the next begin blob arrives.
            _inputBufferConsumingTask = Task.Run(() => ConsumeInputBufferAsync(isInitial: true));

            HandleStatusChanged(this, DataProcessingStatus.Ready());
            return await Task.FromResult(CurrentState);
        }

        /// <summary>
        /// Datacomplete finishes processing of image and track data
        /// </summary>
        /// <returns></returns>
        public async Task<DataProcessingStatus> DataComplete()
        {
            // Yields so the caller gets a task back before any blocking work starts.
            await Task.Yield();
            _logger.Info("Received DataComplete Request");
            // After this the queue accepts nothing more (Add on a completed BlockingCollection
            // throws), and the consumer leaves its loop once the queue is empty.
            _inputBuffer.CompleteAdding();
            if (_inputBufferConsumingTask != null)
            {
                // Awaiting the consumer means every held-back image has reached the start
                // component before it gets DataComplete.
                await _inputBufferConsumingTask;
            }

            // No chain was built (no recording begin, or building it failed and set DP_ERROR):
            // there is nothing to complete.
            if (this._chainBuilder.StartComponent == null)
                return CurrentState;

            // The null argument is passed for DataComplete on the start component.
            this._chainBuilder.StartComponent.DataComplete(null);
            await AwaitState(DPState.DP_DATACOMPLETE);

            _logger.Info($"DataComplete() call, Reached current State: {CurrentState}");
            return CurrentState;
        }

        /// <summary>
        /// Sends the current log file to the client as a LOG_FILE payload named "RecoLog".
        /// </summary>
        private async Task SendLogFile()
        {
            var fileTarget = GetFirstLogFileTarget();
            if (fileTarget != null)
            {
                string logFileName = fileTarget.FileName.Render(new NLog.LogEventInfo(NLog.LogLevel.Trace, "null", ""));
                if (File.Exists(logFileName))
                {
                    // Flushing first puts the entries written up to now into the file before it is
                    // copied.
                    NLog.LogManager.Flush();

                    // The copy is read instead of the live file, which NLog still holds open.
                    var tmpFile = Path.GetTempFileName();
                    File.Copy(logFileName, tmpFile, true);

                    var args = new DataAvailableEventArguments(await File.ReadAllTextAsync(tmpFile),
                        DataObjectResultType.LOG_FILE, "RecoLog");

                    HandleDataAvailable(this, args);
                    File.Delete(tmpFile);
                }
            }
        }

        /// <summary>
        /// Releases the Data processing after every Recording --> clean up states, clears all memory and transmitted Data
        /// </summary>
        /// <returns></returns>
        public async Task<DataProcessingStatus> Release()
        {
            await Task.Yield();
            _logger.Info($"Received Release Request, {_openFiles} waiting for download");

            // In error the consumer is stopped first, so no new images reach the chain while
            // transfers are drained.
            if (this.CurrentState.DPState == DPState.DP_ERROR)
            {
                _logger.Warn("Error state, waiting only 3 seconds for data to be retrieved");
                await StopInputBufferConsumer();        // finish off pending Reconstruction
            }

            // The counter grows only in DP_ERROR. Otherwise the loop waits a second at a time
            // until every payload is acknowledged, and in error it gives up after about three
            // seconds.
            for (int i = 0; _openFiles > 0 && i < 3;)
            {
                _logger.Info($"Waiting for {_openFiles} datatransfers to finish");
                if (this.CurrentState.DPState == DPState.DP_ERROR)      // caller already received error state, will not read further mmfs
                    i++;
                await Task.Delay(1000);
            }

            // In error the caller will not read the remaining maps, so the counter is cleared to
            // stop the waits below.
            if (this.CurrentState.DPState == DPState.DP_ERROR)
                _openFiles = 0;

            this._stopWatch.Stop();
            _logger.Info("TotalProcessorTime: " + Process.GetCurrentProcess().TotalProcessorTime.ToString());
            _logger.Info("PrivilegedProcessorTime: " + Process.GetCurrentProcess().PrivilegedProcessorTime.ToString());
            _logger.Info("UserProcessorTime: " + Process.GetCurrentProcess().UserProcessorTime.ToString());
            _logger.Info("ProcessName: " + Process.GetCurrentProcess().ProcessName.ToString());
            _logger.Info("PeakWorkingSet64: {0:F3} GB", MiscStaticTools.ConvertByteToGigaByte((ulong)Process.GetCurrentProcess().PeakWorkingSet64));
            _logger.Info("Elapsed seconds: " + (_stopWatch.ElapsedMilliseconds / 1000.0).ToString());

            _logger.Info("Waiting another 3 seconds for log file to be retrieved");
            await SendLogFile();

            // Completing the buffer ends _sender through the continuation set up in the
            // constructor, and awaiting it means every posted payload, the log file included, has
            // been written.
            _dataBuffer.Complete();
            await _sender.Completion;                            // flush out remaining dataavailable events (eg. masterslavextransform)

            // Gives the client up to three more seconds to acknowledge the last payloads.
            for (int i = 0; _openFiles > 0 && i < 3; i++)
            {
                await Task.Delay(1000);
            }

            // Each component's Release is called, and the call then waits until the state reaches
            // DP_RELEASED or the token is cancelled.
            if (this._chainBuilder != null && this._chainBuilder.Chain != null)
            {
                foreach (var part in this._chainBuilder.Chain)
                {
                    part.Value.Release();
                }

                await AwaitState(DPState.DP_RELEASED);
                _logger.Info($"Release() call, Reached current State: {CurrentState}");
            }

            CleanupLogFiles();

            // Stops a consumer that still waits, for input (after Reset or Initialize alone) or for
            // DP_INITIALIZED, so that it is complete when it is disposed.
            await StopInputBufferConsumer();

            // Release here to avoid waiting for Reconstructions to finish killed = closed DLLs and access violations
            MiscStaticTools.SafeDispose(ref _cts);
            MiscStaticTools.SafeDispose(ref _inputBuffer);
            MiscStaticTools.SafeDispose(ref _inputBufferConsumingTask);

            return this.CurrentState;
        }

        /// <summary>
        /// Ends the input consumer: no more input, its waits cancelled; returns once it has finished.
        /// </summary>
        private async Task StopInputBufferConsumer()
        {
            if (_inputBufferConsumingTask != null && !_inputBufferConsumingTask.IsCompleted)
            {
                _inputBuffer.CompleteAdding();
                _cts.Cancel();

                // Waiting for the consumer to finish lets callers dispose the queue and the token
                // afterwards.
                await _inputBufferConsumingTask;
            }
        }

        #region dataprocessing

        /// <summary>
        /// Sorts one incoming blob by type. Only begin V2 and raw images go to the consumer queue;
        /// track, end and calibration blobs are stored as non-persistent metadata, and all other
        /// types are logged and ignored.
        /// </summary>
        public async Task<DataProcessingStatus> ProcessData(FileType type, byte[] data)
        {
            switch (type)
            {
                case FileType.FILE_TYPE_RECORDINGDATA_BEGINV1:
                    _logger.Info("Received recording data begin V1 - ignored");
                    break;

                case FileType.FILE_TYPE_RECORDINGDATA_BEGINV2:
                    // The count goes up before the blob is queued, so an end blob checked right
                    // after still sees it.
                    Interlocked.Increment(ref _recordingBeginReceived);
                    _inputBuffer.Add(Tuple.Create(type, data));
                    break;

                case FileType.FILE_TYPE_TRACKDATA:
                    // The track blob goes to the global (not persistent) meta data.
                    _dPMetaDataStorage.SetMetaData("TrackDataBlob", data, persistent: false);
                    break;

                case FileType.FILE_TYPE_RECORDINGDATA_END:
                    _dPMetaDataStorage.SetMetaData("RecordingDataEndBlob", data, persistent: false);
                    // An end blob with no begin before it is reported to the status handler and
                    // also thrown to the caller; the blob itself is stored before this check.
                    if (_recordingBeginReceived == 0)
                    {
                        var ex = new DataProcessingException("No ImageBegin received before ImageEnd");
                        _statusHandler.HandleError(this, new ErrorMessage(ex, _translator.RECORDINGBEGIN_DECODEERROR, LogLevel.ERROR));
                        throw ex;
                    }

                    break;

                case FileType.FILE_TYPE_DEVICEDATA:
                    _logger.Info("Received device data - ignored");
                    break;

                case FileType.FILE_TYPE_CALIBDATA:
                    try
                    {
                        var file = DataProcessing.Base.DataTypes.DeviceCalibrationFile.ConvertFromByteArray(data);
                        var calibType = file.Info.CalibType;
                        // The metadata key comes from the calibration file's main and sub type, so
                        // a second file of the same types is stored under the same key.
                        var key = DataProcessing.Base.DataTypes.DeviceCalibrationFile.GetMetadataKey(calibType.MainType, calibType.SubType);
                        var deviceCalibFile = file as IDeviceCalibrationFile;

                        _dPMetaDataStorage.SetMetaData(key, deviceCalibFile, persistent: false);
                        _logger.Info($"Received Calib File {key}");
                    }
                    catch (Exception ex)
                    {
                        _logger.Error("Error while processing Calib File");
                        var message = new ErrorMessage(ex, _translator.GENERAL_MISSINGPREREQ, LogLevel.WARN);
                        // A calibration file that cannot be parsed is reported at WARN level, and
                        // the call still returns the current state.
                        _statusHandler.HandleError(this, message);
                    }
                    break;

                case FileType.FILE_TYPE_RAWIMAGEDATA:
                    _logger.Info("Received Image data");
                    // Images arriving after DataComplete, after release or in error are dropped
                    // with a warning instead of being queued.
                    switch (this.CurrentState.DPState)
                    {
                        case DPState.DP_DATACOMPLETE:
                        case DPState.DP_RELEASED:
                        case DPState.DP_ERROR:
                            _logger.Warn($"DataProcessing State is {_currentState.DPState} not accepting image data");
                            break;

                        default:
                            _inputBuffer.Add(Tuple.Create(type, data));
                            break;
                    }

                    break;

                case FileType.FILE_TYPE_UNKNOWN:
                default:
                    _logger.Info($"Unknwon data type encountered, ignoring");
                    break;
            }

            return await Task.FromResult(CurrentState);
        }

        /// <summary>
        /// Frees the map for an acknowledged id and deletes its backing file on the thread pool.
        /// </summary>
        public async Task<DataProcessingStatus> AcknowledgeData(string Id)
        {
            await Task.Run(() =>
            {
                _logger.Info($"Client acknowledged {Id}");

                if (_mmfList.TryRemove(Id, out var mmf))
                {
                    mmf.Dispose();
                    File.Delete(ServerStatics.GetMMFPath(Id));
                }
                else
                {
                    _logger.Error($"Error removing {Id} from mmf list");
                }

                // The counter goes down even when the id is unknown, for example on a second
                // acknowledgement of the same id.
                Interlocked.Decrement(ref _openFiles);
            });

            return CurrentState;
        }

        /// <summary>
        /// Writes one payload into a new file-backed map, registers the map and then tells
        /// subscribers where to find it.
        /// </summary>
        private void SendData(byte[] data, FileType type, string name)
        {
            var token = Guid.NewGuid();
            int size = data.Length;
            var id = token.ToString();
            // Each payload gets a fresh GUID as its name, so names never collide. The map is
            // backed by a file of that name in the temp folder (named maps do not exist on every
            // platform); readers open the same path (ServerStatics.GetMMFPath). The mapping
            // stays in _mmfList, alive for readers, until the client acknowledges the id. An empty
            // data array makes CreateFromFile throw, because capacity must be greater than zero.
            var mmf = MemoryMappedFile.CreateFromFile(ServerStatics.GetMMFPath(id), FileMode.CreateNew, null, size);
            // Readers get the id, which also gives them the file path, along with the size, offset
            // 0, file type and display name.
            var arg = new MMFAvailable
            {
                Id = id,
                Size = size,
                Offset = 0,
                Type = type,
                FileName = name
            };

            if (!_mmfList.TryAdd(id, mmf))
            {
                _logger.Error($"Error adding mmf {id} to list");
            }

            // The view is disposed before the event is raised, so the data is in the map before
            // any reader is told about it.
            using (var accessor = mmf.CreateViewAccessor(0, size, MemoryMappedFileAccess.Write))
            {
                accessor.WriteArray(0, data, 0, size);
            }

            OnDataAvailable.Invoke(null, arg);
        }

        #endregion dataprocessing

        #endregion public

        /// <summary>
        /// Holds images in dataList until the chain is initialized, then passes them to the start
        /// component in arrival order. For example, if images A and B arrive in DP_READY and C
        /// arrives after DP_INITIALIZED, all three are sent in that order when C is taken.
        /// </summary>
        private async Task ConsumeInputBufferAsync(bool isInitial)
        {
            var dataList = new List<byte[]>();
            try
            {
                // The loop ends normally after CompleteAdding once the queue is empty, and with
                // OperationCanceledException when the token is cancelled.
                foreach (var message in _inputBuffer.GetConsumingEnumerable(_cts.Token))       // blocking consumption !
                {
                    switch (message.Item1)
                    {
                        case FileType.FILE_TYPE_RAWIMAGEDATA:
                            dataList.Add(message.Item2);
                            // This comparison relies on the order of the state enum: any state at
                            // or after DP_INITIALIZED counts as ready for images.
                            if (this.CurrentState.DPState >= DPState.DP_INITIALIZED)  // single or bulk send images
                            {
                                foreach (var data in dataList)
                                {
                                    _chainBuilder.StartComponent.ProcessDataObject(null, data);
                                }

                                dataList.Clear();
                            }

                            break;

                        case FileType.FILE_TYPE_RECORDINGDATA_BEGINV2:
                            {
                                // The returned number tells a first begin blob (0) apart from
                                // later ones, and that choice picks between InitializeChain and
                                // ResetChain.
                                var iField = _dPMetaDataStorage.SetMetaData("RecordingDataBeginV2Blob", message.Item2, persistent: false);
                                _logger.Info($"Received recordingdatabeginv2Blob {iField}");

                                // A begin blob builds a chain only in DP_READY; in any other state
                                // it is only stored as metadata.
                                if (this.CurrentState.DPState == DPState.DP_READY)
                                {
                                    // The blob is deserialized on the thread pool.
                                    var imageBegin = await Task.Run(() =>
                                        XmlHelper<RecordingBeginV2>.DeserializeFromBlob(message.Item2));

                                    _logger.Info("ImageBegin received and converted");

                                    if (isInitial)
                                    {
                                        if (iField == 0)
                                        {
                                            _logger.Info("Starting initializeChain");
                                            InitializeChain(_dpconfig, _sysConfig, imageBegin);
                                        }
                                        else
                                        {
                                            _logger.Info("Starting resetChain");
                                            ResetChain(_dpconfig, _sysConfig, imageBegin);
                                        }

                                        // While this waits, the consumer takes nothing from the
                                        // queue, so images arriving during the build stay queued
                                        // in order.
                                        await AwaitState(DPState.DP_INITIALIZED);
                                        _logger.Info("InitializeChain done");
                                    }
                                }
                            }
                            break;
                    }
                }

                // Remaining bulk send images (common path)
                foreach (var data in dataList)
                {
                    // Images still held when the loop ends normally are sent here; after a
                    // cancellation they are not sent.
                    _chainBuilder.StartComponent.ProcessDataObject(null, data);
                }
            }
            catch (OperationCanceledException)
            {
            }
            catch (Exception exc1)
            {
                // Any other failure, for example from chain building or image forwarding, ends the
                // consumer and is reported at WARN level.
                var message = new ErrorMessage(exc1, _translator.GENERAL_INTERNALERROR, LogLevel.WARN);
                _statusHandler.HandleError(this, message);
            }
        }

        /// <summary>
        /// Polls every 100 ms until the state is at or past the target in enum order, or until the
        /// token taken at entry is cancelled; it never throws and only logs when it ends in
        /// DP_ERROR.
        /// </summary>
        private async Task AwaitState(DPState state)
        {
            // The token is read once at the start, so a wait keeps following that token even after
            // Reset replaces _cts.
            var cancellationToken = _cts.Token;
            try
            {
                while (CurrentState.DPState < state && !cancellationToken.IsCancellationRequested)
                {
                    // A cancelled delay throws TaskCanceledException, which ends the wait quietly
                    // through the catch below.
                    await Task.Delay(100, cancellationToken);
                }
            }
            catch (TaskCanceledException)
            {
                //dont do anything in this case.
            }

            if (CurrentState.DPState == DPState.DP_ERROR)
            {
                _logger.Error($"DP_ERROR State encountered, cancel waiting for desired state {state}");
            }
        }
    }
}
