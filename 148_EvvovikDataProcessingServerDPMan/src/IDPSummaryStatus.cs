/*
 * Declares the settable status snapshot that DPSummaryStatus implements, with GetState folding the
 * flags and progress into one EStateTypes value.
 */
using Evvovik.DataProcessing.Base.ComponentTypes;
using Evvovik.DataProcessing.Base.Exceptions;

namespace Evvovik.DataProcessing.Server.DPManager
{
    public interface IDPSummaryStatus
    {
        double Progress { get; set; }
        bool Initialized { get; set; }
        long ResetCount { get; set; }

        IErrorMessage[] Errors { get; set; }

        IErrorMessage[] Warnings { get; set; }

        bool Released { get; set; }

        bool DataComplete { get; set; }

        bool Stopped { get; set; }

        DataAvailableEventArguments[] DataObjects { get; set; }

        EStateTypes GetState();
    }
}
