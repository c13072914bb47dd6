using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Xml.Linq;
using System.Xml.Serialization;
using Evvovik.DataProcessing.Base.Definitions;
using Evvovik.DataProcessing.Base.Exceptions;
using Evvovik.DataProcessing.Base.Interfaces;
using Evvovik.DataProcessing.Tools.CommonUtils;
using Evvovik.DataProcessing.Tools.DPMetaDataStorage;
using Evvovik.DataProcessing.Tools.Logging;
using Evvovik.DataProcessing.Tools.Translation;

namespace Evvovik.DataProcessing.Base.ComponentTypes
{
    /// <summary>
    /// Base of all data processing components: chain wiring (successors, input channels,
    /// data complete counting), forwarding of data objects, events, meta data access, translation,
    /// cancellation and the shared GPU lock.
    /// </summary>
    public abstract class BasicDPComponent : IDPComponent, IDisposable
    {
        /// <summary>
        /// Outcome of FilterDataObject. Only PROCESSOBJECT queues the object and FORWARD passes it
        /// on unchanged to the next components; the other three release it, differing in whether a
        /// warning, an error or nothing is reported.
        /// </summary>
        protected enum FilterDataObjectResultType
        {
            PROCESSOBJECT = 0,
            UNEXPECTED_WARN,
            UNEXPECTED_ERROR,
            OMIT_OBJECT,
            FORWARD
        }

        /// <summary>
        /// Held by the task queue of every component whose DPComponentAttribute says GPU_OPTIONS.Mandatory,
        /// so only one of them uses the GPU at a time.
        /// </summary>
        public static readonly object GPU_LOCK = new object();

        private static readonly ConcurrentDictionary<Type, DPComponentAttribute> ComponentAttributes =
            new ConcurrentDictionary<Type, DPComponentAttribute>();

        private readonly List<IDPComponent> _nextComponents = new List<IDPComponent>();
        private CancellationTokenSource _cts = new CancellationTokenSource();
        private string _name;
        private XElement _xmlConfig;
        private DPMetaDataStorage _globalMetaData;
        private int _inputChannels;
        private int _dataCompleteCount;
        private Logger _logger;
        private Translator _translator;

        public event EventHandler<IErrorMessage> Error;

        public event EventHandler Initialized;

        public event EventHandler<double> Progress;

        public event EventHandler DataCompleted;

        public event EventHandler Released;

        public event EventHandler Stopped;

        public event EventHandler<DataAvailableEventArguments> DataAvailable;

        public Logger Logger
        {
            get
            {
                if (_logger == null)
                    _logger = new Logger(GetType().Name);

                return _logger;
            }
        }

        /// <summary>
        /// Stores name, configuration and the global meta data; counters and cancellation start anew.
        /// Derived classes raise OnInitialized when they are ready.
        /// </summary>
        public virtual void Initialize(string name, XElement xmlConfig, DPMetaDataStorage globalMetaData)
        {
            _name = name;
            _xmlConfig = xmlConfig;
            _globalMetaData = globalMetaData;
            _translator = null;
            Interlocked.Exchange(ref _inputChannels, 0);
            Interlocked.Exchange(ref _dataCompleteCount, 0);
            if (_cts.IsCancellationRequested)
            {
                var old = Interlocked.Exchange(ref _cts, new CancellationTokenSource());
                old.Dispose();
            }
        }

        public string GetUniqueName()
        {
            return _name;
        }

        public XElement GetConfiguration()
        {
            return _xmlConfig;
        }

        public void RegisterNextComponent(IDPComponent nextComponent)
        {
            if (nextComponent == null)
                throw new ArgumentNullException("nextComponent");

            lock (_nextComponents)
                _nextComponents.Add(nextComponent);
        }

        public List<IDPComponent> GetNextComponents()
        {
            lock (_nextComponents)
                return new List<IDPComponent>(_nextComponents);
        }

        /// <summary>
        /// Called once by every predecessor (by the chain builder for the start component). The first
        /// call passes the counting on, so every successor learns how many DataComplete calls to expect.
        /// </summary>
        public void CountInputChannels()
        {
            if (Interlocked.Increment(ref _inputChannels) == 1)
            {
                foreach (var next in GetNextComponents())
                    next.CountInputChannels();
            }
        }

        /// <summary>
        /// Number of input channels counted by CountInputChannels.
        /// </summary>
        protected int GetInputChannelNo()
        {
            return _inputChannels;
        }

        /// <summary>
        /// Counts one finished input channel; true exactly for the call that completes the last one.
        /// </summary>
        public bool IncrementDataCompleteAndCheckAllCompleted()
        {
            int completed = Interlocked.Increment(ref _dataCompleteCount);
            return completed == Math.Max(1, _inputChannels);
        }

        /// <summary>
        /// True once all input channels reported DataComplete.
        /// </summary>
        public bool CheckDataCompleteReceived()
        {
            return _dataCompleteCount >= Math.Max(1, _inputChannels);
        }

        public virtual void DataComplete(IDPComponent caller)
        {
            if (IncrementDataCompleteAndCheckAllCompleted())
            {
                ForwardDataComplete();
                OnDataCompleted();
            }
        }

        /// <summary>
        /// The default passes every object on unchanged.
        /// </summary>
        public virtual void ProcessDataObject(IDPComponent caller, object dataObject)
        {
            ForwardDataObject(dataObject);
        }

        public virtual void Release()
        {
            CancelToken();
            OnReleased();
        }

        public virtual void Stop()
        {
            CancelToken();
            OnStopped();
        }

        /// <summary>
        /// Passes the object to every next component; each gets its own reference (one Claim per
        /// extra successor). With several successors, one that overwrites its input gets a copy.
        /// A successor that does not accept image stacks gets the slices one by one.
        /// Without successors the object is released.
        /// </summary>
        public void ForwardDataObject(object dataObject)
        {
            if (dataObject == null)
                return;

            var nextComponents = GetNextComponents();
            var dpDataObject = dataObject as IDPDataObject;
            if (nextComponents.Count == 0)
            {
                dpDataObject?.Release("ForwardDataObject");
                return;
            }

            for (int i = 1; i < nextComponents.Count; i++)
                dpDataObject?.Claim("ForwardDataObject");

            foreach (var next in nextComponents)
            {
                object item = dataObject;
                var attribute = GetComponentAttribute(next);
                if (dpDataObject != null && nextComponents.Count > 1 && (attribute?.OverwritesInput ?? true))
                {
                    item = dpDataObject.GetWriteableInstance();
                    dpDataObject.Release("ForwardDataObject");
                }

                if (attribute != null && !attribute.AcceptImageStack && item.IsImageStack() && !(item is IVolume<float>))
                {
                    foreach (IDPDataObject slice in GetStackSlices(item))
                    {
                        slice.Claim("ForwardDataObject");
                        next.ProcessDataObject(this, slice);
                    }
                    ((IDPDataObject)item).Release("ForwardDataObject");
                }
                else
                {
                    next.ProcessDataObject(this, item);
                }
            }
        }

        public void ForwardDataComplete()
        {
            foreach (var next in GetNextComponents())
                next.DataComplete(this);
        }

        /// <summary>
        /// Logs the error and raises the Error event with the user message.
        /// </summary>
        public void OnError(Exception exception, LogLevel severity, string userMessage)
        {
            string text = Logger.Format("{0}: {1}", userMessage, exception);
            switch (severity)
            {
                case LogLevel.DEBUG:
                    Logger.Debug(text);
                    break;
                case LogLevel.INFO:
                    Logger.Info(text);
                    break;
                case LogLevel.WARN:
                    Logger.Warn(text);
                    break;
                case LogLevel.FATAL:
                    Logger.Fatal(text);
                    break;
                default:
                    Logger.Error(text);
                    break;
            }

            Error?.Invoke(this, new ErrorMessage(exception, userMessage, severity));
        }

        public Translator GetTranslator()
        {
            var translator = _translator;
            if (translator == null)
            {
                int lcid = GetMetaData("culture", -1, -1);
                translator = new Translator(MiscStaticTools.GetCulture(lcid, out _));
                _translator = translator;
            }
            return translator;
        }

        public object GetMetaData(string key, int index = -1)
        {
            return _globalMetaData?.GetMetaData(key, index);
        }

        /// <summary>
        /// The meta data value as T; defValue when it is missing or not convertible to T.
        /// </summary>
        public T GetMetaData<T>(string key, int index = -1, T defValue = default(T))
        {
            object value = GetMetaData(key, index);
            if (value == null)
                return defValue;

            if (value is T typedValue)
                return typedValue;

            try
            {
                var targetType = Nullable.GetUnderlyingType(typeof(T)) ?? typeof(T);
                if (value is IConvertible && typeof(IConvertible).IsAssignableFrom(targetType))
                {
                    if (targetType.IsEnum)
                        return value is string text ? (T)Enum.Parse(targetType, text) : (T)Enum.ToObject(targetType, value);

                    return (T)Convert.ChangeType(value, targetType, System.Globalization.CultureInfo.InvariantCulture);
                }
            }
            catch (Exception ex) when (ex is FormatException || ex is InvalidCastException || ex is OverflowException || ex is ArgumentException)
            {
                Logger.Warn("GetMetaData({0}): value of type {1} is not convertible to {2}", key, value.GetType(), typeof(T));
            }
            return defValue;
        }

        /// <summary>
        /// Waits until the value is set (polling every pollDelay ms) or the component is cancelled.
        /// </summary>
        public Task<T> GetMetaDataAsync<T>(string key, CancellationToken token, int pollDelay = 100)
        {
            if (_globalMetaData == null)
                throw new InvalidOperationException("GetMetaDataAsync: component is not initialized");

            return _globalMetaData.GetMetaDataAsync<T>(key, token, pollDelay);
        }

        public int SetMetaData(string key, object obj, bool persistent = false)
        {
            if (_globalMetaData == null)
                throw new InvalidOperationException("SetMetaData: component is not initialized");

            return _globalMetaData.SetMetaData(key, obj, persistent);
        }

        public string GetStringFromMetaData(string key, int index = -1, string defaultValue = null)
        {
            return GetMetaData(key, index)?.ToString() ?? defaultValue;
        }

        /// <summary>
        /// Reads the component parameters from the &lt;Params&gt; element (XmlSerializer of T).
        /// Without an element the defaults of T are used, unless the parameters are required.
        /// </summary>
        protected T DeserializeParams<T>(XElement xmlConfig, bool required = false) where T : new()
        {
            if (xmlConfig == null)
            {
                if (required)
                    throw new DataProcessingException(string.Format("{0}: parameters {1} are required but missing", GetUniqueName(), typeof(T).Name));

                return new T();
            }

            var serializer = new XmlSerializer(typeof(T));
            using (var reader = xmlConfig.CreateReader())
            {
                return (T)serializer.Deserialize(reader);
            }
        }

        public CancellationToken GetCancellationToken()
        {
            return _cts.Token;
        }

        public void CancelToken()
        {
            try
            {
                _cts.Cancel();
            }
            catch (ObjectDisposedException)
            {
            }
        }

        /// <summary>
        /// Gives up the GPU lock early (from within a job that no longer needs the GPU).
        /// </summary>
        protected void ReleaseGPULock()
        {
            if (Monitor.IsEntered(GPU_LOCK))
                Monitor.Exit(GPU_LOCK);
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
                _cts.Dispose();
        }

        protected virtual void OnInitialized()
        {
            Initialized?.Invoke(this, EventArgs.Empty);
        }

        protected virtual void OnProgress(double progress)
        {
            Progress?.Invoke(this, progress);
        }

        protected void OnProgress(int index, int total)
        {
            OnProgress(total > 0 ? (double)index / total : 1.0);
        }

        protected virtual void OnDataCompleted()
        {
            DataCompleted?.Invoke(this, EventArgs.Empty);
        }

        protected virtual void OnReleased()
        {
            Released?.Invoke(this, EventArgs.Empty);
        }

        protected virtual void OnStopped()
        {
            Stopped?.Invoke(this, EventArgs.Empty);
        }

        protected void OnDataAvailable(object data, DataObjectResultType type, string prefix = "")
        {
            DataAvailable?.Invoke(this, new DataAvailableEventArguments(data, type, prefix));
        }

        private static DPComponentAttribute GetComponentAttribute(IDPComponent component)
        {
            return ComponentAttributes.GetOrAdd(component.GetType(),
                type => type.GetCustomAttributes(typeof(DPComponentAttribute), true).FirstOrDefault() as DPComponentAttribute);
        }

        private static IEnumerable GetStackSlices(object stack)
        {
            var stackInterface = stack.GetType().GetInterfaces()
                .First(i => i.IsGenericType && i.GetGenericTypeDefinition() == typeof(IImageStack<,>));
            return (IEnumerable)stackInterface.GetMethod("GetISlices").Invoke(stack, null);
        }
    }
}
