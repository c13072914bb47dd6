using DPManager_GRPCService.Model;
using Google.Protobuf.WellKnownTypes;
using Grpc.Core;
using Microsoft.AspNetCore.Authorization;
using Microsoft.Extensions.Logging;
using Evvovik.DataProcessing.DPManagerServer;
using Evvovik.DataProcessing.DPManagerService;
using System;
using System.IO;
using System.IO.MemoryMappedFiles;
using System.Threading;
using System.Threading.Tasks;
using System.Threading.Tasks.Dataflow;

namespace DPManager_GRPCService.Services
{
    /// <summary>
    /// Class serving the DPManagerService grpc server
    /// </summary>
    public class DPManagerServiceServer : DPManagerService.DPManagerServiceBase
    {
        private readonly DPManagerSession _session;
        private readonly ILogger<DPManagerServiceServer> _logger;

        /// <summary>
        /// Counts open sessions so that only one caller can use the engine; 1 means a session is
        /// held. Static, because the service is created per call.
        /// </summary>
        static int _openSessions;

        public DPManagerServiceServer(DPManagerSession dpManagerSession, ILogger<DPManagerServiceServer> logger)
        {
            _session = dpManagerSession;
            _logger = logger;
        }

        /// <summary>
        /// Open Session
        /// 
        /// Here the user can create a session to DPM.
        /// A valid token is neccessary to get a correct answer.
        /// The token is used for all upcoming actions
        /// </summary>
        /// <param name="request"></param>
        /// <param name="context"></param>
        /// <returns></returns>
        [AllowAnonymous]
        public override async Task<OpenSessionResponse> OpenSession(OpenSessionRequest request, ServerCallContext context)
        {
            // Care must be taken that only one caller can use DPManager at a time.
            if (Interlocked.Increment(ref _openSessions) == 1)
            {

                string token = _session.OpenSession((int)request.Lcid);

                return await Task.FromResult(new OpenSessionResponse
                {
                    Token = token,
                });
            }
            else
            {
                // Undoes this caller's increment so that the counter again reflects only the
                // session already held.
                Interlocked.Decrement(ref _openSessions);
                _logger.LogError("Session already open");
                return null;
            }
        }

        /// <summary>
        /// Get Status
        /// 
        /// Simple function to query DPManager current status. Useful to track progress or errors
        /// </summary>
        /// <param name="request"></param>
        /// <param name="context"></param>
        /// <returns></returns>
        [Authorize(Policy = "RecoXUser")]
        public override async Task<AckResponse> GetStatus(GetStatusRequest request, ServerCallContext context)
        {
            // The token has already passed authorization, but it must also belong to the session
            // that is open now.
            if (CheckSessionID(context))
            {
                return await Task.FromResult(new AckResponse
                {
                    State = _session.GetStatus(),
                });
            }
            else
            {
                return InvalidSessionResponse();
            }
        }

        /// <summary>
        /// Initialize DPManager. Must be called before any data can be received.
        /// </summary>
        /// <param name="request"></param>
        /// <param name="context"></param>
        /// <returns></returns>
        [Authorize(Policy = "RecoXUser")]
        public override async Task<AckResponse> Initialize(InitializeRequest request, ServerCallContext context)
        {
            if (CheckSessionID(context))
            {
                return await _session.Initialize(request);
            }
            else
            {
                return InvalidSessionResponse();
            }
        }

        /// <summary>
        /// Reset DPManager. This will delete all processing data. Mostly used to restart acquisition
        /// </summary>
        /// <param name="request"></param>
        /// <param name="context"></param>
        /// <returns></returns>
        [Authorize(Policy = "RecoXUser")]
        public override async Task<AckResponse> Reset(ResetRequest request, ServerCallContext context)
        {
            if (CheckSessionID(context))
            {
                return await _session.Reset();
            }
            else
            {
                return InvalidSessionResponse();
            }
        }

        /// <summary>
        /// Set DPManager to DataComplete State. This Function means the data processing is finished.
        /// (DPManager will start to read the reconstruction data from disk - the next expected action is "Release")
        /// </summary>
        /// <param name="request"></param>
        /// <param name="context"></param>
        /// <returns></returns>
        [Authorize(Policy = "RecoXUser")]
        public override async Task<AckResponse> DataComplete(DataCompleteRequest request, ServerCallContext context)
        {
            if (CheckSessionID(context))
            {
                return await _session.DataComplete();
            }
            else
            {
                return InvalidSessionResponse();
            }
        }

        /// <summary>
        /// Release DPManager. Deletes all data and free's memory. Must be called to free resources
        /// </summary>
        /// <param name="request"></param>
        /// <param name="context"></param>
        /// <returns></returns>
        [Authorize(Policy = "RecoXUser")]
        public override async Task<AckResponse> Release(ReleaseRequest request, ServerCallContext context)
        {
            if (CheckSessionID(context))
            {
                var response = await _session.Release();
                // The slot is freed only after Release has completed, so a new OpenSession cannot
                // start during cleanup.
                Interlocked.Decrement(ref _openSessions);
                return response;
            }
            else
            {
                return InvalidSessionResponse();
            }
        }

        /// <summary>
        /// Start Data processing via Memory Mapped File
        /// </summary>
        /// <param name="request"></param>
        /// <param name="context"></param>
        /// <returns></returns>
        [Authorize(Policy = "RecoXUser")]
        public override async Task<AckResponse> ProcessDataMMF(MMF_Message request, ServerCallContext context)
        {
            if (CheckSessionID(context))
            {
                var memoryMappedFileId = request.MMFId;
                var length = request.FileInfo.Size;
                var offset = request.Offset;

                // The length must fit in an int because the byte array and ReadArray take int
                // sizes.
                if (offset < 0 || length < 0 || length > int.MaxValue)
                {
                    throw new RpcException(new Status(StatusCode.InvalidArgument, "Invalid offset or size"));
                }

                byte[] buffer;

                // Open the existing memory-mapped file (file-backed, named by its id in the temp folder).
                // The view is created before the buffer is allocated, so the requested range must lie within the mapped file.
                using (var mmf = MemoryMappedFile.CreateFromFile(ServerStatics.GetMMFPath(memoryMappedFileId), FileMode.Open))
                using (MemoryMappedViewAccessor accessor = mmf.CreateViewAccessor(offset, length))
                {
                    // Copies the data out of the view so the mapped file can be closed before
                    // processing starts.
                    buffer = new byte[length];
                    accessor.ReadArray(0, buffer, 0, (int)length);
                }

                return await _session.ProcessData(memoryMappedFileId, request.FileInfo.Type, buffer, 0, length);
            }
            else
            {
                return InvalidSessionResponse();
            }
        }

        /// <summary>
        /// Acknowledge the data handover from server to RecoX... (must be called for output buffer)
        /// </summary>
        /// <param name="request"></param>
        /// <param name="context"></param>
        /// <returns></returns>
        [Authorize(Policy = "RecoXUser")]
        public override async Task<AckResponse> AcknowledgeData(MMF_Acknowledge request, ServerCallContext context)
        {
            if (CheckSessionID(context))
            {
                var returnStatus = await _session.AcknowledgeData(request);

                return returnStatus;
            }
            else
            {
                return InvalidSessionResponse();
            }
        }

        /// <summary>
        /// Receive (Output) Messages. Stream is ended when processing is done
        /// </summary>
        /// <param name="req"></param>
        /// <param name="responseStream"></param>
        /// <param name="context"></param>
        /// <returns></returns>
        [Authorize(Policy = "RecoXUser")]
        public override async Task ReceiveMessages(Empty req, IServerStreamWriter<DPM_ServerResponse> responseStream, ServerCallContext context)
        {
            if (CheckSessionID(context))
            {
                // WriteAsync is awaited synchronously because a gRPC stream allows only one write
                // at a time; the block's default parallelism of one sends messages in order.
                ActionBlock<DPM_ServerResponse> sender = new ActionBlock<DPM_ServerResponse>((response) =>
                {
                    _logger.LogDebug(string.Format("Sending message {0}", response));
                    responseStream.WriteAsync(response).Wait();
                    return;
                });

                // connect dataflow block with output queue
                using var link = _session.ResponseBuffer.LinkTo(sender);

                // decouple server completion wait and sender buffer - a call of Complete results in an InvalidOperationException
                // if one wants to call LinkTo afterwards...
                _session.ResponseBuffer.Completion.ContinueWith(task => sender.Complete());  // (Complete == Stop message processing)

                bool finish;
                // Loops until the buffer is completed and empty; a client cancel throws out of the
                // loop and ends the stream.
                do
                {
                    // serve messages
                    finish = await _session.ResponseBuffer.OutputAvailableAsync(context.CancellationToken);
                }
                while (finish);

                // Waits until every message passed to the sender has been written before the
                // stream closes.
                await sender.Completion;
            }
            //nothing to return...
        }

        /// <summary>
        /// Get maxSize information. Return a struct of size 25 MiB
        /// </summary>
        /// <param name="req"></param>
        /// <param name="context"></param>
        /// <returns></returns>
        [Authorize(Policy = "RecoXUser")]
        public override Task<DataResponse> GetUploadChunkSize(Empty req, ServerCallContext context)
        {
            return Task.FromResult(
                new DataResponse
                {
                    FileInfo = new FileMetaData
                    {
                        Size = 25 * 1024 * 1024,    // 25 MiB (smaller than max grpc message size)
                    },
                });
        }

        /// <summary>
        /// Upload data to GRPC Server. File Must be smaller then maxSize (all chunks). The FileInfo Package must be send first.
        /// </summary>
        /// <param name="requestStream"></param>
        /// <param name="context"></param>
        /// <returns></returns>
        [Authorize(Policy = "RecoXUser")]
        public override async Task<DataResponse> UploadData(IAsyncStreamReader<FileTransferPackage> requestStream, ServerCallContext context)
        {
            if (CheckSessionID(context))
            {
                // The file information must arrive before any chunk; the first one received is
                // kept and later ones are ignored.
                FileMetaData fileInfo = null;
                long pos = 0;

                await foreach (var package in requestStream.ReadAllAsync(context.CancellationToken))
                {
                    switch (package.ContentCase)
                    {
                        case FileTransferPackage.ContentOneofCase.FileInfo:
                            if (fileInfo != null)
                            {
                                _logger.LogWarning("Received FileInfo package again, ignoring");
                                break;
                            }

                            fileInfo = package.FileInfo;

                            break;

                        case FileTransferPackage.ContentOneofCase.Chunk:
                            if (fileInfo == null)
                            {
                                _logger.LogWarning("Received chunk before fileInfo, ignoring");
                                break;
                            }

                            var buffer = package.Chunk.ToByteArray();

                            _logger.LogDebug(string.Format("Processing Bytes {0} to {1} of {2} bytes", pos, pos + buffer.Length, fileInfo.Size));

                            // Chunks are passed on one at a time, in stream order, with their byte
                            // offset in the file.
                            await _session.ProcessChunk(fileInfo.Name, buffer, fileInfo.Type, pos, fileInfo.Size);

                            // The position advances by the bytes actually received, e.g. chunks of
                            // 25 MiB and 1 MiB lead to offsets 0 and 26,214,400.
                            pos += buffer.Length;

                            break;

                        case FileTransferPackage.ContentOneofCase.None:
                        default:
                            _logger.LogWarning("Received unknown package type during upload, ignoring");
                            break;
                    }
                }

                // A stream without a file information package falls through to the -1 size
                // response.
                if (fileInfo != null)
                {
                    return new DataResponse
                    {
                        FileInfo = fileInfo,
                    };
                }
            }

            //Invalid transfer return invalid size

            return new DataResponse
            {
                FileInfo = new FileMetaData
                {
                    Name = "",
                    Size = -1,
                    Type = ProtoFileType.Unknown,
                },
            };
        }

        /// <summary>
        /// Download data from GRPC Server. File Must be smaller then maxSize (all chunks) and available as MMF File. The FileInfo Package is sent first.
        /// </summary>
        /// <param name="request"></param>
        /// <param name="responseStream"></param>
        /// <param name="context"></param>
        /// <returns></returns>
        [Authorize(Policy = "RecoXUser")]
        public override async Task DownloadData(DownloadRequest request, IServerStreamWriter<FileTransferPackage> responseStream, ServerCallContext context)
        {
            if (CheckSessionID(context))
            {
                // A chunk size of zero or less would never let the read loop finish.
                if (request.ChunkSize <= 0 || request.InfoMMF.Offset < 0 || request.InfoMMF.FileInfo.Size < 0)
                {
                    throw new RpcException(new Status(StatusCode.InvalidArgument, "Invalid chunk size, offset or size"));
                }

                // Open the existing memory-mapped file (file-backed, named by its id in the temp folder).
                using (var mmf = MemoryMappedFile.CreateFromFile(ServerStatics.GetMMFPath(request.InfoMMF.MMFId), FileMode.Open, null, 0, MemoryMappedFileAccess.Read))
                {
                    // Send the info package first
                    FileTransferPackage package = new FileTransferPackage
                    {
                        FileInfo = request.InfoMMF.FileInfo,
                    };
                    // The file information goes first, matching the order that UploadData expects.
                    await responseStream.WriteAsync(package);

                    // Create a stream view
                    using (MemoryMappedViewStream mmfStream =
                    mmf.CreateViewStream(
                        offset: request.InfoMMF.Offset,
                        size: request.InfoMMF.FileInfo.Size,
                        access: MemoryMappedFileAccess.Read))
                    {
                        long bytesRemain = request.InfoMMF.FileInfo.Size;
                        int bytesToRead;
                        do
                        {
                            // The last chunk is shortened to the remaining bytes, e.g. 10 MiB in 4
                            // MiB chunks gives 4, 4 and 2 MiB.
                            bytesToRead = (int)Math.Min(request.ChunkSize, bytesRemain);
                            byte[] buffer = new byte[bytesToRead];

                            var bytesRead = await mmfStream.ReadAsync(buffer, 0, bytesToRead, context.CancellationToken);

                            package = new FileTransferPackage
                            {
                                Chunk = Google.Protobuf.UnsafeByteOperations.UnsafeWrap(buffer),
                            };

                            await responseStream.WriteAsync(package);

                            bytesRemain -= bytesRead;

                            // Also ends the loop for a size of zero, after one empty chunk has
                            // been sent.
                            if (bytesRemain <= 0)
                            {
                                break;
                            }
                        }
                        while (!context.CancellationToken.IsCancellationRequested);
                    }
                }
            }
            // nothing to return - the stream gets closed...
        }

        /// <summary>
        /// Check the session id of actual session
        /// </summary>
        /// <param name="context"></param>
        /// <returns></returns>
        private bool CheckSessionID(ServerCallContext context)
        {
            // do a check if we have a valid session id
            var httpContext = context.GetHttpContext();

            if (!httpContext.Request.Headers.ContainsKey("Authorization"))
            {
                return false;
            }

            // get session
            var session = TokenProvider.GetSessionFromToken(context.GetHttpContext().Request.Headers["Authorization"].ToString().Replace("Bearer ", ""));
            return _session.SessionValid(session);
        }

        /// <summary>
        /// Invalid session response
        /// </summary>
        /// <returns></returns>
        private AckResponse InvalidSessionResponse()
        {
            var status = new DPM_Status { DPState = DataProcessingState.Error };
            status.Messages.Add(new DPM_Message { Code = DP_Code.ErrcGeneralError, Message = "Invalid session", AdditionalInformation = "Try to open session first" });

            return new AckResponse { State = status };
        }
    }
}
