using System;

using Evvovik.DataProcessing.Base.ComponentTypes;
using Evvovik.DataProcessing.Base.Definitions;
using Evvovik.DataProcessing.Base.Exceptions;
using Evvovik.DataProcessing.Base.Interfaces;

namespace Evvovik.DataProcessing.Server.Interfaces
{
    /// <summary>
    /// Delegate for updated progress state (percent).
    /// </summary>
    public delegate void TotalProgressHandler(object sender, StatusHandlerTypes.OnTotalProgressEventArgs e);

    /// <summary>
    /// Delegate for initialization complete event.
    /// </summary>
    public delegate void AllInitializedHandler(object sender, EventArgs e);

    /// <summary>
    /// Delegate for release complete event.
    /// </summary>
    public delegate void AllReleasedHandler(object sender, EventArgs e);

    /// <summary>
    /// Delegate for stopped complete event.
    /// </summary>
    public delegate void AllStoppedHandler(object sender, EventArgs e);

    /// <summary>
    /// Delegate for new data event.
    /// </summary>
    public delegate void NewDataHandler(object sender, DataAvailableEventArguments e);

    /// <summary>
    /// Delegate for data complete event indicating no new data objects will appear
    /// </summary>
    public delegate void AllDataCompleteHandler(object sender, EventArgs e);

    /// <summary>
    /// Delegate for error and warning events.
    /// </summary>
    public delegate void ErrorHandler(object sender, StatusHandlerTypes.OnErrorHandlerEventArgs e);

    /// <summary>
    /// Container for the status, error and progress types shared by the status handler delegates
    /// and events.
    /// </summary>
    public class StatusHandlerTypes
    {
        /// <summary>
        /// class for internal handling of status
        /// </summary>
        public class ComponentStatus
        {
            /// <summary>
            /// These three flags are kept consistent through the property setters below, so set
            /// them through the properties outside the constructor.
            /// </summary>
            private bool _initialized;
            private bool _released;
            private bool _stopped;

            /// <summary>
            /// Initializes a new instance of the <see cref="ComponentStatus" /> class.
            /// </summary>
            public ComponentStatus(IDPComponent component, double progress)
            {
                // Progress comes from the caller (0.0 by default) while every state flag starts
                // false, so a new entry always reads as not initialized.
                Component = component;
                Initialized = false;
                Progress = progress;
                DataComplete = false;
                Released = false;
                Stopped = false;
                // Local time; consumers comparing LastUpdate across entries should use the same
                // clock.
                LastUpdate = DateTime.Now;
            }

            /// <summary>
            /// Initializes a new instance of the <see cref="ComponentStatus" /> class.
            /// </summary>
            public ComponentStatus(IDPComponent component)
                : this(component, 0.0)
            { }

            /// <summary>
            /// reference to the concerned component
            /// </summary>
            public IDPComponent Component { get; set; }

            /// <summary>
            /// Gets or sets a value indicating whether data complete.
            /// </summary>
            public bool DataComplete { get; set; }

            /// <summary>
            /// Gets or sets a value indicating whether initialized.
            /// </summary>
            public bool Initialized
            {
                get { return _initialized; }
                set
                {
                    // Setting Initialized to false leaves Released and Stopped untouched; only a
                    // true value clears them.
                    _initialized = value;

                    // no wait stage for implizit initialization
                    if (_initialized)
                    {
                        // Becoming initialized ends any released or stopped phase, so a component
                        // can go straight from released or stopped back to initialized without an
                        // explicit reset.
                        _released = false;
                        _stopped = false;
                    }
                }
            }

            /// <summary>
            /// Gets or sets the last update.
            /// </summary>
            public DateTime LastUpdate { get; set; }

            /// <summary>
            /// Gets or sets the progress.
            /// </summary>
            public double Progress { get; set; }

            /// <summary>
            /// Gets or sets a value indicating whether released.
            /// </summary>
            public bool Released
            {
                // Released and Stopped can both be true at once; neither setter clears the other.
                get { return _released; }
                set
                {
                    _released = value;
                    if (_released)
                    {
                        // A released component is no longer initialized; writes the field directly
                        // so the Initialized setter's clearing of Released is not triggered.
                        _initialized = false;
                    }
                }
            }

            /// <summary>
            /// Gets or sets a value indicating whether stopped.
            /// </summary>
            public bool Stopped
            {
                get { return _stopped; }
                set
                {
                    _stopped = value;
                    if (_stopped)
                    {
                        // A stopped component is no longer initialized; the field is written
                        // directly for the same reason as in Released.
                        _initialized = false;
                    }
                }
            }
        }

        /// <summary>
        /// Event arguments for both the Error and Warning events; Severity tells them apart for
        /// consumers.
        /// </summary>
        public class OnErrorHandlerEventArgs : EventArgs, IErrorMessage
        {
            /// <summary>
            /// Initializes a new instance of the <see cref="OnErrorHandlerEventArgs" /> class.
            /// </summary>
            public OnErrorHandlerEventArgs(IErrorMessage error)
            {
                // Copies the three fields from error, so later changes to error do not show up
                // here; a null error throws.
                Assign(this, error);
            }

            /// <summary>
            /// Gets or sets additionalInformation.
            /// </summary>
            public string AdditionalInformation { get; set; }
            public Exception Exception { get; set; }
            public LogLevel Severity { get; set; }

            /// <summary>
            /// Copies only Exception, AdditionalInformation and Severity from rhs to lhs; any other
            /// state on either object is not touched.
            /// </summary>
            public static void Assign(IErrorMessage lhs, IErrorMessage rhs)
            {
                lhs.Exception = rhs.Exception;
                lhs.AdditionalInformation = rhs.AdditionalInformation;
                lhs.Severity = rhs.Severity;
            }

            /// <summary>
            /// Formatting is delegated to ErrorMessage so errors read the same whether they arrive
            /// as events or as IErrorMessage.
            /// </summary>
            public override string ToString()
            {
                return new ErrorMessage(this).ToString();
            }
        }

        /// <summary>
        /// Progress is passed on as given; this type does not clamp it to any range.
        /// </summary>
        public class OnTotalProgressEventArgs : EventArgs
        {
            /// <summary>
            /// Initializes a new instance of the <see cref="OnTotalProgressEventArgs" /> class.
            /// </summary>
            public OnTotalProgressEventArgs(double progress)
            {
                Progress = progress;
            }

            /// <summary>
            /// Gets or sets the progress.
            /// </summary>
            public double Progress { get; set; }
        }
    }
}
