// Stand-in for the local system service that registers acquisition servers and keeps their configuration
// (http://localhost:23999/api/v0/Services/sidexis/...). Listens on loopback only and records every request.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace SidexisLocalService
{
    public class LocalServiceStandIn : IDisposable
    {
        public const int DefaultPort = 23999;
        public const string DefaultSecret = "<registration-secret>";

        private const string BasePath = "/api/v0/Services/sidexis/";

        private readonly HttpListener _listener = new HttpListener();
        private readonly string _secret;
        private readonly object _lock = new object();

        public LocalServiceStandIn(string configXml, int port = DefaultPort, string secret = DefaultSecret)
        {
            ConfigXml = configXml;
            _secret = secret;
            _listener.Prefixes.Add($"http://localhost:{port}/");
            _listener.Start();
            Task.Run(ServeAsync);
        }

        /// <summary>The registered acquisition server as "host:port", or null.</summary>
        public string Registration { get; private set; }

        /// <summary>The stored server configuration.</summary>
        public string ConfigXml { get; private set; }

        public string ConfigTypeIdentifier { get; private set; }

        /// <summary>Every request as "Operation body", in arrival order.</summary>
        public List<string> Requests { get; } = new List<string>();

        /// <summary>Called with each request and its answer status.</summary>
        public Action<string> Log { get; set; }

        private async Task ServeAsync()
        {
            while (_listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = await _listener.GetContextAsync();
                }
                catch (Exception) when (!_listener.IsListening)
                {
                    return;
                }

                string body;
                using (var reader = new StreamReader(context.Request.InputStream, Encoding.UTF8))
                {
                    body = await reader.ReadToEndAsync();
                }

                var path = context.Request.Url.AbsolutePath;
                var operation = path.StartsWith(BasePath, StringComparison.OrdinalIgnoreCase) ? path.Substring(BasePath.Length) : path;
                int status;
                object answer;
                lock (_lock)
                {
                    Requests.Add(operation + " " + body);
                    (status, answer) = context.Request.HttpMethod == "POST" ? Handle(operation, body) : (404, null);
                }

                Log?.Invoke($"{operation} {body} -> {status}");
                context.Response.StatusCode = status;
                context.Response.ContentType = "application/json";
                var bytes = Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(answer ?? new object()));
                await context.Response.OutputStream.WriteAsync(bytes, 0, bytes.Length);
                context.Response.Close();
            }
        }

        private (int, object) Handle(string operation, string body)
        {
            var request = string.IsNullOrEmpty(body) ? new JObject() : JObject.Parse(body);
            switch (operation)
            {
                case "RegisterAcquisitionServer":
                    if ((string)request["Secret"] != _secret)
                    {
                        return (400, new { Message = "INVALID_SECRET" });
                    }

                    var registration = $"{request["Hostname"]}:{request["Port"]}";
                    if (registration == Registration)
                    {
                        return (400, new { Message = "NO_ACTION: " + registration + " is already registered" });
                    }

                    Registration = registration;
                    return (200, null);
                case "UnregisterAcquisitionServer":
                    Registration = null;
                    return (200, null);
                case "GetServerLogicalLocations":
                    return (200, new { ConfigXml });
                case "UpdateServerConfiguration":
                    var parameter = request["Parameter"]?[0];
                    if (parameter == null)
                    {
                        return (400, new { Message = "Parameter missing" });
                    }

                    ConfigXml = (string)parameter["ConfigXml"];
                    ConfigTypeIdentifier = (string)parameter["TypeIdentifier"];
                    return (200, null);
                default:
                    return (404, null);
            }
        }

        public void Dispose()
        {
            _listener.Stop();
            _listener.Close();
        }
    }
}
