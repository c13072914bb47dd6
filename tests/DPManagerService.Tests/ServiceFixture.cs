using Evvovik.Acquisition.Common.Defines.DataProcessing;
using Evvovik.DataProcessing.DPManagerService;
using Google.Protobuf;
using Grpc.Core;
using Grpc.Net.Client;
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Security.Cryptography.X509Certificates;
using System.Threading.Tasks;
using System.Xml.Serialization;
using Xunit;

namespace DPManagerService.Tests
{
    /// <summary>
    /// Starts the real service (DPManager_GRPCService.dll from its output folder, with its appsettings.json)
    /// on a free loopback port, after making and installing the test certificates with the part's script
    /// when they are not installed yet.
    /// </summary>
    public sealed class ServiceFixture : IDisposable
    {
        public string Url { get; }
        public X509Certificate2 ClientCertificate { get; }
        private readonly Process _process;
        private readonly StringWriter _output = new StringWriter();

        public ServiceFixture()
        {
            var repo = new DirectoryInfo(AppContext.BaseDirectory);
            // Walks up to the folder holding Evvovik.sln. If there is none, repo becomes null and
            // the loop throws.
            while (!File.Exists(Path.Combine(repo.FullName, "Evvovik.sln")))
                repo = repo.Parent;
            var part = Path.Combine(repo.FullName, "006_DPManagerGRPCService");

            var certDir = Path.Combine(Path.GetTempPath(), "dpmanager-test-certs");
            // The script runs when any of client.pfx, ca.crt or their store entries is missing,
            // with a 120 s limit.
            if (!CertificatesInstalled(certDir))
                Run("bash", $"\"{Path.Combine(part, "make-test-certs.sh")}\" \"{certDir}\"", part, 120000);
            // Loaded after the script, so a freshly made client.pfx is the one read.
            ClientCertificate = X509CertificateLoader.LoadPkcs12FromFile(Path.Combine(certDir, "client.pfx"), "");

            // Port 0 lets the OS choose a free port. The listener is stopped so the service can
            // bind it, though another process could take it in between.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            Url = $"https://127.0.0.1:{port}";

            // same configuration (Debug/Release) as this test assembly
            var configuration = new DirectoryInfo(AppContext.BaseDirectory.TrimEnd('/')).Parent.Name;
            var exeDir = Path.Combine(part, "bin", "DPManager_GRPCService", configuration, "net10.0");
            // The command-line setting overrides the Kestrel HTTPS endpoint from appsettings.json
            // with the chosen port.
            var start = new ProcessStartInfo("dotnet", $"DPManager_GRPCService.dll --Kestrel:Endpoints:Https:Url={Url}")
            {
                WorkingDirectory = exeDir,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
            };
            // The constructor blocks until the service logs "Now listening on", for at most 60 s.
            var listening = new TaskCompletionSource();
            _process = new Process { StartInfo = start };
            _process.OutputDataReceived += (s, e) =>
            {
                // Output and error events arrive on different threads, so both writers share this
                // lock. e.Data is null at end of stream.
                lock (_output) _output.WriteLine(e.Data);
                if (e.Data != null && e.Data.Contains("Now listening on"))
                    listening.TrySetResult();
            };
            _process.ErrorDataReceived += (s, e) => { lock (_output) _output.WriteLine(e.Data); };
            _process.Start();
            _process.BeginOutputReadLine();
            _process.BeginErrorReadLine();
            if (!listening.Task.Wait(60000))
                throw new Exception("Service did not start:\n" + Output);
        }

        public string Output { get { lock (_output) return _output.ToString(); } }

        private static bool CertificatesInstalled(string certDir)
        {
            // Both files must exist, and the client and CA certificates must be in the CurrentUser
            // My and Root stores.
            if (!File.Exists(Path.Combine(certDir, "client.pfx")) || !File.Exists(Path.Combine(certDir, "ca.crt")))
                return false;
            using var client = X509CertificateLoader.LoadPkcs12FromFile(Path.Combine(certDir, "client.pfx"), "");
            using var ca = X509CertificateLoader.LoadCertificateFromFile(Path.Combine(certDir, "ca.crt"));
            using var my = new X509Store(StoreName.My, StoreLocation.CurrentUser);
            using var root = new X509Store(StoreName.Root, StoreLocation.CurrentUser);
            my.Open(OpenFlags.ReadOnly);
            root.Open(OpenFlags.ReadOnly);
            return my.Certificates.Find(X509FindType.FindByThumbprint, client.Thumbprint, false).Count > 0
                && my.Certificates.Find(X509FindType.FindBySubjectName, "DPManagerService", false).Count > 0
                && root.Certificates.Find(X509FindType.FindByThumbprint, ca.Thumbprint, false).Count > 0;
        }

        private static void Run(string file, string args, string dir, int timeoutMs)
        {
            using var p = Process.Start(new ProcessStartInfo(file, args) { WorkingDirectory = dir, RedirectStandardOutput = true, RedirectStandardError = true });
            // Both streams are drained concurrently so a chatty script cannot block on a full
            // pipe.
            var stdout = p.StandardOutput.ReadToEndAsync();
            var stderr = p.StandardError.ReadToEndAsync();
            if (!p.WaitForExit(timeoutMs) || p.ExitCode != 0)
                throw new Exception($"{file} {args} failed:\n{stdout.Result}\n{stderr.Result}");
        }

        /// <summary>Handler presenting the client certificate; the server certificate is checked against the trusted test CA.</summary>
        public SocketsHttpHandler CreateHandler()
        {
            var handler = new SocketsHttpHandler();
            handler.SslOptions.ClientCertificates = new X509CertificateCollection { ClientCertificate };
            // The client certificate is returned whatever issuers the server lists.
            handler.SslOptions.LocalCertificateSelectionCallback = (sender, host, local, remote, issuers) => ClientCertificate;
            return handler;
        }

        public Evvovik.DataProcessing.DPManagerService.DPManagerService.DPManagerServiceClient CreateClient(SocketsHttpHandler handler = null)
        {
            // Without a handler, each client gets a new handler and so its own connections.
            var channel = GrpcChannel.ForAddress(Url, new GrpcChannelOptions { HttpHandler = handler ?? CreateHandler() });
            return new Evvovik.DataProcessing.DPManagerService.DPManagerService.DPManagerServiceClient(channel);
        }

        public void Dispose()
        {
            // The whole tree is killed because the service runs under the dotnet host. The wait is
            // capped at 10 s.
            if (!_process.HasExited)
                _process.Kill(entireProcessTree: true);
            _process.WaitForExit(10000);
            _process.Dispose();
        }

        public static Metadata Bearer(string token) => new Metadata { { "Authorization", "Bearer " + token } };

        public static string DPConfig(DataProcessingConfiguration config = null)
        {
            config ??= new DataProcessingConfiguration();
            using var writer = new StringWriter();
            new XmlSerializer(typeof(DataProcessingConfiguration)).Serialize(writer, config);
            return writer.ToString();
        }

        public static async Task<DataResponse> Upload(Evvovik.DataProcessing.DPManagerService.DPManagerService.DPManagerServiceClient client, Metadata auth, string name, ProtoFileType type, byte[] data)
        {
            using var call = client.UploadData(auth);
            // The protocol is one metadata message carrying the total size, then the bytes in a
            // single chunk, then completion. Awaiting the call returns the server's response or
            // throws RpcException.
            await call.RequestStream.WriteAsync(new FileTransferPackage { FileInfo = new FileMetaData { Name = name, Type = type, Size = data.Length } });
            await call.RequestStream.WriteAsync(new FileTransferPackage { Chunk = ByteString.CopyFrom(data) });
            await call.RequestStream.CompleteAsync();
            return await call;
        }
    }

    /// <summary>
    /// Every class in the "Service" collection shares one running service, and xUnit does not run
    /// that collection's tests in parallel.
    /// </summary>
    [CollectionDefinition("Service")]
    public class ServiceCollection : ICollectionFixture<ServiceFixture> { }
}
