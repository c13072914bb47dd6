// Stand-in for the SIDEXIS server that the Device Manager's SidexisAdapter asks for its version: answers
// GET /v6/environment/version with {"Major":..,"Minor":..,"Build":..} and every other request with 404.
// Usage: SidexisServer [port=8080] [version=4.3.2]
using System;
using System.Net;
using System.Text;

var port = args.Length > 0 ? int.Parse(args[0]) : 8080;
var version = new Version(args.Length > 1 ? args[1] : "4.3.2");

var listener = new HttpListener();
listener.Prefixes.Add($"http://+:{port}/");
listener.Start();
Console.WriteLine($"SIDEXIS server stand-in, version {version}, on port {port}");

while (listener.IsListening)
{
    var context = listener.GetContext();
    var found = context.Request.HttpMethod == "GET" && context.Request.Url.AbsolutePath.TrimEnd('/') == "/v6/environment/version";
    context.Response.StatusCode = found ? 200 : 404;
    if (found)
    {
        var body = Encoding.UTF8.GetBytes($"{{\"Major\":{version.Major},\"Minor\":{version.Minor},\"Build\":{Math.Max(version.Build, 0)}}}");
        context.Response.ContentType = "application/json";
        context.Response.OutputStream.Write(body, 0, body.Length);
    }

    Console.WriteLine($"{context.Request.HttpMethod} {context.Request.Url.AbsolutePath} -> {context.Response.StatusCode}");
    context.Response.Close();
}
