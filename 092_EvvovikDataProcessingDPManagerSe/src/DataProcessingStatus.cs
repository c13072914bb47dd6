/*
 * Holds a processing state, a progress value and a list of error messages, with factory methods
 * that create a status in a given state and value-based comparison.
 */
using Evvovik.DataProcessing.Base.Interfaces;
using Evvovik.DataProcessing.DPManagerServer;
using System.Collections.Generic;

namespace Evvovik.DataProcessing.DPManagerServer
{
    public class DataProcessingStatus
    {
        public DPState DPState;
        public float Progress;
        public readonly List<IErrorMessage> Messages = new List<IErrorMessage>();

        public DataProcessingStatus(DPState state)
        {
            DPState = state;
        }

        /// <summary>
        /// Each factory returns a fresh instance whose Progress is 0 and whose Messages list is
        /// empty.
        /// </summary>
        public static DataProcessingStatus NotInitialized()
        {
            return new DataProcessingStatus(DPState.DP_NOTINITIALIZED);
        }

        public static DataProcessingStatus Ready()
        {
            return new DataProcessingStatus(DPState.DP_READY);
        }

        public static DataProcessingStatus Initialized()
        {
            return new DataProcessingStatus(DPState.DP_INITIALIZED);
        }

        public static DataProcessingStatus Error()
        {
            return new DataProcessingStatus(DPState.DP_ERROR);
        }
        public override string ToString()
        {
            return $"{DPState} {Progress} {Messages.Count} Messages";
        }

        /// <summary>
        /// Two statuses match when state, exact float progress and message count agree; message
        /// contents are not compared, and rhs must not be null.
        /// </summary>
        public bool Equals(DataProcessingStatus rhs)
        {
            return DPState == rhs.DPState && Progress == rhs.Progress && Messages.Count == rhs.Messages.Count;
        }
    }
}
