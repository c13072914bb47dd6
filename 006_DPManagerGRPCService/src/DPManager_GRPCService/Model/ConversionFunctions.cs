/*
 * Converts data-processing results into gRPC messages: a status and its message list become a
 * DPM_Status, and an MMFAvailable notice becomes an MMF_Message with file metadata. Each status
 * message is converted in its own try/catch, so a message that fails to convert becomes a
 * general-error entry and the rest of the status still goes through. GetErrorCode picks the error
 * code from the exception's type.
 */
using Evvovik.DataProcessing.Base.Exceptions;
using Evvovik.DataProcessing.Base.Interfaces;
using Evvovik.DataProcessing.DPManagerServer;
using Evvovik.DataProcessing.DPManagerService;
using System;

namespace DPManager_GRPCService.Model
{
    /// <summary>
    /// static class to convert grpc and dpmanager entities back and forth
    /// </summary>
    public static class ConversionFunctions
    {
        /// <summary>
        /// Convert from DataProcessingStatus (local) to GRPC
        /// </summary>
        /// <param name="state"></param>
        /// <returns></returns>
        public static DPM_Status ConvertFromDataProcessingStatus(DataProcessingStatus state)
        {
            // Enum casts go by underlying number, so local and gRPC state values must line up.
            var dpmStatus = new DPM_Status
            {
                DPState = (DataProcessingState)state.DPState,
                Progress = state.Progress,
            };

            foreach (var item in state.Messages)
            {
                DPM_Message msg = null;

                // A null Exception makes the Message read throw NullReferenceException, which the
                // catch records as a conversion error.
                try
                {
                    // If exception is empty or does not contain anything make something up...
                    msg = new DPM_Message
                    {
                        Message = item.Exception.Message.ToString(),
                        Code = GetErrorCode(item),
                        AdditionalInformation = string.IsNullOrEmpty(item.AdditionalInformation) ? "" : item.AdditionalInformation,
                    };
                }
                catch (Exception ex)
                {
                    // Conversion error
                    msg = new DPM_Message
                    {
                        Message = ex.Message.ToString(),
                        Code = DP_Code.ErrcGeneralError,
                        AdditionalInformation = "Exception in Conversion",
                    };
                }
                finally
                {
                    // Adding in finally means the fallback entry is kept too, one per input
                    // message.
                    dpmStatus.Messages.Add(msg);
                }
            }
            return dpmStatus;
        }

        public static MMF_Message ConvertFromMMFAvailable(MMFAvailable message)
        {
            // The file type is cast by number, like DPState above.
            var info = new FileMetaData { Name = message.FileName, Size = message.Size, Type = (ProtoFileType)message.Type };
            MMF_Message grpc_msg = new MMF_Message { MMFId = message.Id, Offset = message.Offset, FileInfo = info };

            return grpc_msg;
        }

        /// <summary>
        /// "is" also matches subclasses of DataProcessingNoXRayException; any other exception type,
        /// or null, gives the general error.
        /// </summary>
        private static DP_Code GetErrorCode(IErrorMessage message)
        {
            if (message.Exception is DataProcessingNoXRayException)
            {
                return DP_Code.ErrcNoXrayError;
            }
            else
            {
                return DP_Code.ErrcGeneralError;
            }
        }
    }
}
