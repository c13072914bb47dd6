using Evvovik.Acquisition.Common.Defines;
using Evvovik.DataProcessing.DPManagerService;
using Evvovik.DataProcessing.Tools.CommonUtils;
using Google.Protobuf;
using Grpc.Core;
using System;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Xunit;

namespace DPManagerService.Tests
{
    /// <summary>
    /// The service allows one open session at a time, so these tests must not overlap. Each one
    /// releases its sessions before it ends.
    /// </summary>
    [Collection("Service")]
    public class ServiceTests
    {
        private readonly ServiceFixture _service;

        public ServiceTests(ServiceFixture service)
        {
            _service = service;
        }

        [Fact]
        public async Task GetStatus_ReportsTheError_AndReset_MakesTheServerReadyAgain()
        {
            // Creating a Session opens a session on the server, which is why a second one is
            // refused while this one exists.
            var session = new Session(_service.CreateClient());
            Assert.Equal(DataProcessingState.Ready, session.Initialize(ServiceFixture.DPConfig()).DPState);

            // a recording end without a recording begin is refused and puts the server in error
            await Assert.ThrowsAsync<RpcException>(() => ServiceFixture.Upload(session.Client, session.Auth, "end.xml", ProtoFileType.RecordingdataEnd, Encoding.UTF8.GetBytes("<RecordingEnd/>")));
            // Uploading a recording end without a recording begin fails and leaves the server in
            // Error with a general error message.
            var status = session.Client.GetStatus(new GetStatusRequest(), session.Auth).State;
            Assert.Equal(DataProcessingState.Error, status.DPState);
            Assert.Contains(status.Messages, m => m.Code == DP_Code.ErrcGeneralError && m.Message.Contains("No ImageBegin received before ImageEnd"));

            // Reset returns Ready and also clears the message list, as the next status shows.
            Assert.Equal(DataProcessingState.Ready, session.Client.Reset(new ResetRequest(), session.Auth).State.DPState);
            status = session.Client.GetStatus(new GetStatusRequest(), session.Auth).State;
            Assert.Equal(DataProcessingState.Ready, status.DPState);
            Assert.Empty(status.Messages);

            // Without Release, the next test's OpenSession would be refused.
            await session.ReleaseAsync();
        }

        [Fact]
        public async Task Release_AfterReset_OrRightAfterOpenSession_EndsTheSession_SoTheNextOneOpens()
        {
            var session = new Session(_service.CreateClient());
            Assert.Equal(DataProcessingState.Ready, session.Initialize(ServiceFixture.DPConfig()).DPState);
            Assert.Equal(DataProcessingState.Ready, session.Client.Reset(new ResetRequest(), session.Auth).State.DPState);
            await session.ReleaseAsync();

            // the next OpenSession succeeds, and that session, released before any Initialize, ends too
            await new Session(_service.CreateClient()).ReleaseAsync();
            // A session released before Initialize also ends, so a further one can open.
            await new Session(_service.CreateClient()).ReleaseAsync();
        }

        /// <summary>
        /// A recording begin for a sensor the chain creator has no configuration for: no chain is built. The client
        /// sees the error (DataComplete returns it, the message stream reports it), then releases and opens anew.
        /// </summary>
        [Fact]
        public async Task AChainThatCannotBeBuilt_ReportsTheError_AndTheSessionCanBeReleased()
        {
            var session = new Session(_service.CreateClient());
            session.Initialize(ServiceFixture.DPConfig());
            var begin = new RecordingBeginV2();
            // A LESCAN sensor with a ceph program has no chain configuration, so no chain is
            // built.
            begin.Device.SensorTypeLong = (long)P2K_SENSOR_TYPE.LESCAN;
            begin.Image.RecordingKindLong = (uint)P2K_EO_FCTID_TYPE.P2K_EO_FCTID_RECORD_KIND_CEPH;
            begin.Image.ProgramNrLong = (uint)P2K_EO_FCTID_TYPE.P2K_EO_FCT_CEPH_LATERAL_HA;
            await ServiceFixture.Upload(session.Client, session.Auth, "begin.xml", ProtoFileType.RecordingdataBeginv2, XmlHelper<RecordingBeginV2>.SerializeToBlob(begin));

            // The one-minute deadline makes a hung call fail the test.
            var state = session.Client.DataComplete(new DataCompleteRequest(), session.Auth, DateTime.UtcNow.AddMinutes(1)).State;
            Assert.Equal(DataProcessingState.Error, state.DPState);
            Assert.NotEmpty(state.Messages);
            await session.ReleaseAsync();
            // States collects every state the session saw, and the Error from the message stream
            // must be among them.
            Assert.Contains(session.States, s => s.DPState == DataProcessingState.Error);

            var next = new Session(_service.CreateClient());
            Assert.Equal(DataProcessingState.Ready, next.Initialize(ServiceFixture.DPConfig()).DPState);
            await next.ReleaseAsync();
        }

        [Fact]
        public async Task Download_ThenSendData_OnOneHttpClient_BothSucceed_AndTheChunksAreAssembled()
        {
            using var http = new HttpClient(_service.CreateHandler()) { BaseAddress = new Uri(_service.Url) };
            string token = null;
            // RunContinuationsAsynchronously keeps the test's await from resuming inline inside
            // the download callback.
            var downloaded = new TaskCompletionSource<HttpStatusCode>(TaskCreationOptions.RunContinuationsAsynchronously);
            var session = new Session(_service.CreateClient(), async (s, info) =>
            {
                // GET /Download: the body is the notification's MMF_Message
                var request = new HttpRequestMessage(HttpMethod.Get, "/Download") { Content = new ByteArrayContent(info.ToByteArray()) };
                // The token is read when the callback runs. It is set further down, after the
                // session is constructed and before any download.
                request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", token);
                var response = await http.SendAsync(request);
                var data = await response.Content.ReadAsByteArrayAsync();
                downloaded.TrySetResult(response.StatusCode);
                return data;
            });
            // The bearer token is the Authorization metadata value without its "Bearer " prefix.
            token = session.Auth.Get("Authorization").Value.Substring("Bearer ".Length);
            session.Initialize(ServiceFixture.DPConfig());

            // a ceph recording begin: the chain built from it comes back as a result, downloaded through GET /Download
            var begin = new RecordingBeginV2();
            // Unlike the LESCAN case, a CEPH sensor has a chain, and that chain is returned as a
            // result.
            begin.Device.SensorTypeLong = (long)P2K_SENSOR_TYPE.CEPH;
            begin.Image.RecordingKindLong = (uint)P2K_EO_FCTID_TYPE.P2K_EO_FCTID_RECORD_KIND_CEPH;
            begin.Image.ProgramNrLong = (uint)P2K_EO_FCTID_TYPE.P2K_EO_FCT_CEPH_LATERAL_HA;
            await ServiceFixture.Upload(session.Client, session.Auth, "begin.xml", ProtoFileType.RecordingdataBeginv2, XmlHelper<RecordingBeginV2>.SerializeToBlob(begin));
            Assert.Equal(HttpStatusCode.OK, await downloaded.Task.WaitAsync(TimeSpan.FromMinutes(1)));

            // then, on the same HttpClient, POST /SendData: device data in two chunks (Content-Range from-to/length, "to" exclusive)
            var deviceData = Encoding.ASCII.GetBytes("EEPROM 0123456789");
            // The chunks are bytes 0-7/17 and 7-17/17: the first 7 bytes, then the remaining 10.
            foreach (var (from, to) in new[] { (0, 7), (7, deviceData.Length) })
            {
                var form = new MultipartFormDataContent();
                var part = new ByteArrayContent(deviceData[from..to]);
                part.Headers.ContentDisposition = new ContentDispositionHeaderValue("form-data") { Name = "File" };
                form.Add(part);
                var request = new HttpRequestMessage(HttpMethod.Post, "/SendData") { Content = form };
                request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", token);
                request.Headers.Add("Id", "device.bin");
                request.Headers.Add("FileType", nameof(ProtoFileType.Devicedata));
                // Added without validation so the value is sent exactly as written.
                form.Headers.TryAddWithoutValidation("Content-Range", $"bytes {from}-{to}/{deviceData.Length}");
                var response = await http.SendAsync(request);
                Assert.Equal(HttpStatusCode.OK, response.StatusCode);
            }

            // Release returns the server's log file as a result: it was downloaded through GET /Download
            await session.ReleaseAsync();
            // The size announced in the notification must equal the bytes downloaded.
            var (info, data) = Assert.Single(session.Results, r => r.Info.FileInfo.Name.StartsWith("RecoLog"));
            Assert.Equal(info.FileInfo.Size, data.Length);
            // the two chunks reached the server as one device data file
            Assert.Single(Regex.Matches(Encoding.UTF8.GetString(data), "Received device data - ignored"));
        }

        [Fact]
        public async Task CallsWithoutToken_OrWithTheTokenOfAReleasedSession_AreRefused()
        {
            var client = _service.CreateClient();
            // A call without Authorization metadata fails as Unauthenticated.
            var ex = Assert.Throws<RpcException>(() => client.GetStatus(new GetStatusRequest()));
            Assert.Equal(StatusCode.Unauthenticated, ex.StatusCode);

            var session = new Session(client);
            session.Initialize(ServiceFixture.DPConfig());
            await session.ReleaseAsync();
            // A released session's token is not rejected as Unauthenticated; the call returns an
            // Error state with the single message "Invalid session".
            var status = client.GetStatus(new GetStatusRequest(), session.Auth).State;
            Assert.Equal(DataProcessingState.Error, status.DPState);
            Assert.Equal("Invalid session", status.Messages.Single().Message);
        }

        [Fact]
        public async Task SecondOpenSession_IsRefused_WhileOneIsOpen()
        {
            var first = new Session(_service.CreateClient());
            // While the first session is open, a second OpenSession throws.
            Assert.Throws<RpcException>(() => _service.CreateClient().OpenSession(new OpenSessionRequest { Lcid = 1033 }));
            first.Initialize(ServiceFixture.DPConfig());
            await first.ReleaseAsync();

            // after Release the next client gets a session
            var second = new Session(_service.CreateClient());
            // This Initialize succeeding shows that the first session's Release freed the server.
            second.Initialize(ServiceFixture.DPConfig());
            await second.ReleaseAsync();
        }
    }
}
