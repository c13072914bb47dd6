/*
 * Holds the state of one processing session and connects the HTTP and gRPC layers to a
 * DPManager_Server. OpenSession has to run first: it creates the session id, the response buffer,
 * the translator and the server, and wires the server's data and status events into ResponseBuffer
 * so they can be streamed out. The remaining calls forward to the server and wrap its status in an
 * AckResponse. Files sent in pieces are assembled in memory-mapped files keyed by data id until
 * the final chunk arrives, then handed to the server whole and removed; Release completes the
 * buffer and drops the server.
 */
using Google.Protobuf;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Logging;
using Evvovik.Acquisition.Common.Defines;
using Evvovik.DataProcessing.Base.Definitions;
using Evvovik.DataProcessing.DPManagerServer;
using Evvovik.DataProcessing.DPManagerService;
using Evvovik.DataProcessing.Tools.CommonUtils;
using Evvovik.DataProcessing.Tools.Translation;
using System;
using System.Collections.Concurrent;
using System.IO;
using System.IO.MemoryMappedFiles;
using System.Security.Cryptography.X509Certificates;
using System.Threading.Tasks;
using System.Threading.Tasks.Dataflow;

namespace DPManager_GRPCService.Model
{
    public class DPManagerSession
    {
        /// <summary>
        /// Created in OpenSession and set to null in Release; the forwarding methods dereference
        /// it, so they need an open session.
        /// </summary>
        private DPManager_Server _dpManager_Server;
        private readonly IConfiguration _config;
        private readonly ILogger<DPManagerSession> _logger;


        /// <summary>
        /// One memory-mapped file per data id for uploads still being assembled; the entry and its
        /// backing file are removed once the final chunk has been processed.
        /// </summary>
        private readonly ConcurrentDictionary<string, MemoryMappedFile> DataChunks = new ConcurrentDictionary<string, MemoryMappedFile>();

        /// <summary>
        /// Receives server events and chunk acknowledgements; a new buffer is created on every
        /// OpenSession and completed on Release, after which further posts are declined.
        /// </summary>
        public BufferBlock<DPM_ServerResponse> ResponseBuffer;
        /// <summary>
        /// Only the most recent id is kept, so opening a new session makes tokens of the previous
        /// one fail SessionValid.
        /// </summary>
        private string _sessionID;
		private Translator _translator;
        public DPManagerSession(IConfiguration  config, ILogger<DPManagerSession> logger)
        {
            _config = config;
            _logger = logger;
        }

        public string OpenSession( int lcid)
        {
            // The certificate named in the Kestrel default certificate settings also signs the
            // session token.
            var certificateSection = _config.GetSection("Kestrel:Certificates:Default");
            var cert = ServerStatics.LoadCertificate(Enum.Parse<StoreLocation>(certificateSection.GetValue<string>("Location")),
                                                     certificateSection.GetValue<string>("Subject"),
                                                     X509FindType.FindBySubjectName);

            ResponseBuffer = new BufferBlock<DPM_ServerResponse>();
            _sessionID = Guid.NewGuid().ToString();
            var catalogPath = _config.GetValue<string>("CatalogPath");
            var loggingSettings = _config.GetValue<string>("Logging:LogLevel:DataProcessing");

			// The culture for translated messages comes from the lcid; a warning returned by the
			// lookup is only logged.
			var culture = MiscStaticTools.GetCulture(lcid, out string warnMessage);
			if (warnMessage != null)
				_logger.LogWarning(warnMessage);
			_translator = new Translator(culture);



			_dpManager_Server = new DPManager_Server(catalogPath, loggingSettings,lcid);
            // Events are posted rather than awaited, so the server's event handlers return without
            // waiting for a reader of ResponseBuffer.
            _dpManager_Server.OnDataAvailable += (sender, data) =>
            {
                ResponseBuffer.Post(new DPM_ServerResponse
                {
                    DataTransfer = ConversionFunctions.ConvertFromMMFAvailable(data)
                });
            };
            _dpManager_Server.OnStatusChange += (sender, state) =>
            {
                ResponseBuffer.Post(new DPM_ServerResponse
                {
                    DPState = ConversionFunctions.ConvertFromDataProcessingStatus(state)
                });
            };

            _logger.LogInformation("Open Session " + _sessionID);
            // The returned JWT carries the session id that later requests present for
            // SessionValid.
            return TokenProvider.GetToken(_sessionID,cert);
        }


        public async Task<AckResponse> Initialize(InitializeRequest request)
        {
            var memInfo = MemoryMetricsCLI.GetMetrics();
            // The 15.5 GB default survives only when reading the setting throws, such as for a
            // value that is not a number; a missing key gives 0.
            float memAvailNeeded = 15.5f;
            try
            {
                memAvailNeeded = _config.GetValue<float>("GBMemAvailNeeded");
            }
            catch { }
            _logger.LogInformation( $"Requested available memory: {memAvailNeeded} GB");

            // The check uses total memory: with the 15.5 GB default, a 16 GB machine passes and an
            // 8 GB machine gets an Error status without the server being initialised.
            if (memInfo.TotalGB < memAvailNeeded)
            {
                _logger.LogError($"Insufficient available Memory. Expected at least {memAvailNeeded} GB, found {memInfo.TotalGB} GB");
                
                var stat = new DPM_Status { DPState = DataProcessingState.Error };
                stat.Messages.Add(new DPM_Message
                {
                    Code = DP_Code.ErrcGeneralError,
                    Message = new OutOfMemoryException().Message,
					AdditionalInformation = _translator.DPMANAGER_OOM_2PARAMSFormatted(memAvailNeeded, memInfo.FreeGB)
				});
															
				return new AckResponse { State = stat };
            }
            
            // Free and total memory are passed on to the server; GPU use comes from configuration
            // and is false when unset.
            var systemSettings = new SystemOptions(memInfo.FreeGB, memInfo.TotalGB) { GPUReconEnabled = _config.GetValue<bool>("GPUReconEnabled") };          
            _logger.LogInformation($"Initializing {systemSettings}");
            var state = await _dpManager_Server.Initialize(request.DPConfig, systemSettings);
            
            return CreateFromStatus(state);
        }   

        public async Task<AckResponse> Reset()
        {
            var state = await _dpManager_Server.Reset();
            return CreateFromStatus(state);
        }
        public async Task<AckResponse> DataComplete()
        {
            var state = await _dpManager_Server.DataComplete();
            return CreateFromStatus(state);
        }
   
        
        /// <summary>
        /// The acknowledgement is posted only after the chunk that completes the data: for a
        /// 3000-byte file sent as 1000-byte chunks, the chunk at pos 2000 triggers it because 2000
        /// + 1000 = 3000, and a file sent in one piece is acknowledged at once.
        /// </summary>
        public async  Task<AckResponse> ProcessData(string id, ProtoFileType fileType , byte[] data,long pos, long totalLength)
        {
            var state = await ProcessChunk(id, data, fileType, pos, totalLength);
            if (pos + data.Length == totalLength)
            {                 
                //Send Response to DataRequest
                ResponseBuffer.Post(new DPM_ServerResponse
                {
                    DataAcknowledge = new MMF_Acknowledge { Id = id }
                });
            }
            
            return CreateFromStatus(state);
        }

        public async Task<AckResponse> AcknowledgeData(MMF_Acknowledge request)
        {
            var state = await _dpManager_Server.AcknowledgeData(request.Id);
            return CreateFromStatus(state);
        }

        /// <summary>
        /// After Release the server and session id are null, so SessionValid fails for every token
        /// and the other calls need a new OpenSession.
        /// </summary>
        public async Task<AckResponse> Release()
        {
            _logger.LogInformation("Received Release Request");
            var state = await _dpManager_Server.Release();
            ResponseBuffer.Complete();
            _sessionID = null;
            _dpManager_Server = null;

            return CreateFromStatus(state);
        }

        public DPM_Status  GetStatus()
        {
            return ConversionFunctions.ConvertFromDataProcessingStatus(_dpManager_Server.CurrentState);
        }



        private AckResponse CreateFromStatus(DataProcessingStatus state)
        {
            return new AckResponse { State = ConversionFunctions.ConvertFromDataProcessingStatus(state) };
        }

        public async Task<DataProcessingStatus> ProcessChunk(string dataId, byte[] data, ProtoFileType fileType, long pos, long totalLength)
        {
            // Example: with totalLength 3000 and a 1000-byte chunk, pos may range from 0 to 2000;
            // pos 2500 would run past the end and throws.
            if (pos < 0 || totalLength < 0 || pos > totalLength - data.Length)
                throw new ArgumentOutOfRangeException(nameof(pos));

            // A chunk covering the whole file goes straight to the server and skips the mapped
            // file entirely.
            if (data.Length == totalLength)
            {
                var ft = (FileType)fileType;
                var state =await _dpManager_Server.ProcessData(ft, data);
                return state;
            }
            var isLast = pos + data.Length == totalLength;

            // The first chunk of a data id creates a mapped file sized to the full length, so
            // later chunks at any offset fit inside it.
            if (!DataChunks.ContainsKey(dataId))
            {
                DataChunks.TryAdd(dataId, MemoryMappedFile.CreateFromFile(ServerStatics.GetMMFPath(dataId), FileMode.Create, null, totalLength));
            }

            if (DataChunks.TryGetValue(dataId, out var mmf))
            {
                using var chunkViewStream = mmf.CreateViewStream(pos, data.Length);
                await chunkViewStream.WriteAsync(data, 0, data.Length);
            }

            // The whole file is processed as soon as the chunk ending at totalLength arrives, so
            // every other chunk of this id has to be written before it.
            if (isLast )
            {
                byte[] allData;
                using (var chunkViewStream = mmf.CreateViewStream(0, totalLength))
                {
                    allData = new byte[totalLength];
                    using (var ms = new MemoryStream(allData))
                        await chunkViewStream.CopyToAsync(ms);
                }
				
                var ft = (FileType)fileType ;
                var state = await _dpManager_Server.ProcessData(ft, allData);
                // Removing the entry and deleting the file lets the same id be uploaded again from
                // scratch.
                DataChunks.TryRemove(dataId, out var f);
                f.Dispose();
                File.Delete(ServerStatics.GetMMFPath(dataId));
                return state;
            }
            else
            {
                // Intermediate chunks only report the server's current state.
                return _dpManager_Server.CurrentState;
            }
        }

        /// <summary>
        /// Ordinal comparison against the current session id; it returns false once Release has
        /// cleared that id.
        /// </summary>
        public bool SessionValid(string sessionID)
        {
            return sessionID.Equals(_sessionID);
        }
    }
}
