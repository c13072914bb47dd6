using Evvovik.DataProcessing.DPManagerService;
using Google.Protobuf.WellKnownTypes;
using Grpc.Core;
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using Client = Evvovik.DataProcessing.DPManagerService.DPManagerService.DPManagerServiceClient;

namespace DPManagerService.Tests
{
    /// <summary>
    /// An open session as a client holds it: token, and ReceiveMessages read in the background, where every
    /// result notification is downloaded and acknowledged (Release waits for the acknowledgements).
    /// </summary>
    public sealed class Session
    {
        public Client Client { get; }
        public Metadata Auth { get; }
        /// <summary>
        /// The background reader adds to these lists, so lock the list before reading it while the
        /// session is still open.
        /// </summary>
        public List<(MMF_Message Info, byte[] Data)> Results { get; } = new List<(MMF_Message, byte[])>();
        public List<DPM_Status> States { get; } = new List<DPM_Status>();
        private readonly Task _receiving;

        public Session(Client client, Func<Session, MMF_Message, Task<byte[]>> download = null)
        {
            Client = client;
            Auth = ServiceFixture.Bearer(client.OpenSession(new OpenSessionRequest { Lcid = 1033 }).Token);
            // Without a custom downloader, each notification is fetched through DownloadAsync on
            // this session.
            download ??= (s, info) => s.DownloadAsync(info);
            _receiving = Task.Run(async () =>
            {
                using var call = Client.ReceiveMessages(new Empty(), Auth);
                await foreach (var response in call.ResponseStream.ReadAllAsync())
                {
                    if (response.ResponseCase == DPM_ServerResponse.ResponseOneofCase.DataTransfer)
                    {
                        // The data is stored before it is acknowledged. By the time ReleaseAsync
                        // returns, every result is in Results and has been acknowledged.
                        var data = await download(this, response.DataTransfer);
                        lock (Results) Results.Add((response.DataTransfer, data));
                        await Client.AcknowledgeDataAsync(new MMF_Acknowledge { Id = response.DataTransfer.MMFId }, Auth);
                    }
                    else if (response.ResponseCase == DPM_ServerResponse.ResponseOneofCase.DPState)
                    {
                        lock (States) States.Add(response.DPState);
                    }
                }
            });
        }

        public async Task<byte[]> DownloadAsync(MMF_Message info)
        {
            // Data comes back in chunks of up to 64 * 1024 = 65536 bytes. The stream is ordered,
            // so writing chunks as they arrive rebuilds the payload.
            using var call = Client.DownloadData(new DownloadRequest { InfoMMF = info, ChunkSize = 64 * 1024 }, Auth);
            var data = new MemoryStream();
            await foreach (var package in call.ResponseStream.ReadAllAsync())
            {
                // Only chunk packages carry payload. Any other content case is skipped.
                if (package.ContentCase == FileTransferPackage.ContentOneofCase.Chunk)
                    package.Chunk.WriteTo(data);
            }
            return data.ToArray();
        }

        public DPM_Status Initialize(string dpConfig) => Client.Initialize(new InitializeRequest { DPConfig = dpConfig }, Auth).State;

        /// <summary>Release; returns once the message stream has ended.</summary>
        public async Task<DPM_Status> ReleaseAsync()
        {
            // The deadline is one minute, so a server that never answers fails the call instead of
            // hanging the test.
            var state = (await Client.ReleaseAsync(new ReleaseRequest(), Auth, DateTime.UtcNow.AddMinutes(1))).State;
            // The reader ends when the server closes ReceiveMessages. Awaiting it also rethrows
            // any download or acknowledgement failure.
            await _receiving;
            return state;
        }
    }
}
