/*
 * Holds a snapshot of progress, status flags, collected errors, warnings and data objects, and
 * reduces them to one state value. GetState checks the flags in a fixed precedence, so several
 * flags can be set at once and the highest one wins.
 */
using System;
using Evvovik.DataProcessing.Base.ComponentTypes;
using Evvovik.DataProcessing.Base.Exceptions;
using Evvovik.DataProcessing.Tools.Logging;
using Evvovik.DataProcessing.Base.Interfaces;
using Evvovik.DataProcessing.Server.Interfaces;

namespace Evvovik.DataProcessing.Server.DPManager
{
    public class DPSummaryStatus : IDPSummaryStatus
    {
        public DPSummaryStatus()
        {
            // The three arrays start empty rather than null, so readers can take Length or
            // enumerate them before anything is assigned.
            Errors = new IErrorMessage[0];
            Warnings = new IErrorMessage[0];
            DataObjects = new DataAvailableEventArguments[0];
            _logger = new Logger("DPSummaryStatus");
        }
        public double Progress { get; set; }
        public bool Initialized { get; set; }

        public long ResetCount { get; set; }

        public IErrorMessage[] Errors { get; set; }

        public IErrorMessage[] Warnings { get; set; }

        public bool Released { get; set; }

        public bool DataComplete { get; set; }

        public bool Stopped { get; set; }

        public DataAvailableEventArguments[] DataObjects { get; set; }

        public EStateTypes GetState()
        {
            // Precedence is Stopped, Release, DataComplete, Processing, Initialized. For example,
            // Initialized true with Progress 0.4 gives Processing, and DataComplete with Stopped
            // gives Stopped. A Progress of exactly zero does not count as Processing.
            if (Stopped) { _logger.Debug("State Stopped"); return EStateTypes.Stopped; }
            if (Released) { _logger.Debug("State Release"); return EStateTypes.Release; }
            if (DataComplete) { _logger.Debug("State DataComplete"); return EStateTypes.DataComplete; }
            if (Progress > 0) { _logger.Debug("State Processing"); return EStateTypes.Processing; }
            if (Initialized) { _logger.Debug("State Initialized"); return EStateTypes.Initialized; }
            _logger.Debug("State NotInitialized"); return EStateTypes.NotInitialized;
        }
        private readonly Logger _logger;
    }
}
