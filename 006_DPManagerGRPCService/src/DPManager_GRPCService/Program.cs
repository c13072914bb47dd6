using Microsoft.AspNetCore.Hosting;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;
using NLog;
using NLog.Extensions.Logging;
using NLog.Targets;
using NLog.Web;
using System;
using System.IO;

using LogLevel = NLog.LogLevel;

namespace DPManager_GRPCService
{
    public class Program
    {
        private static IConfiguration _config;

        public static void Main(string[] args)
        {
            // Load configuration
            _config = new ConfigurationBuilder().SetBasePath(Directory.GetCurrentDirectory()).AddJsonFile("appsettings.json", optional: true, reloadOnChange: true).Build();

            // Set up NLog configuration
            LogManager.Configuration = new NLogLoggingConfiguration(_config.GetSection("NLog"));
            // The logger is created before the try block so that setup failures inside it,
            // including the disk check, can still be logged.
            var logger = NLogBuilder.ConfigureNLog(LogManager.Configuration).GetCurrentClassLogger();

            try
            {
                // Do some checks before we enter main program
                // Check if disk has enough free space (4 MB) for logfiles
                // If not OutOfMemoryException will be thrown which will be logged as error
                FileTarget logfile = (FileTarget)LogManager.Configuration.FindTargetByName("logfile");
                if (logfile != null)
                {
                    // The file name may contain layout renderers, so a dummy event is rendered to
                    // get a concrete path whose drive root can be checked.
                    string fileName = logfile.FileName.Render(new NLog.LogEventInfo(LogLevel.Trace, "null", ""));
                    string drive = Path.GetPathRoot(fileName);
                    // Integer division to whole MiB: 4,194,303 free bytes gives 3 and fails the
                    // check, 4,194,304 gives 4 and passes.
                    long drive_free_space = new DriveInfo(drive).AvailableFreeSpace / (1024 * 1024);
                    if (drive_free_space < 4)
                    {
                        // The exception type is only a carrier for the message; the catch below
                        // logs every exception the same way and the program then ends.
                        throw (new OutOfMemoryException("Diskspace in drive " + drive + " to low. Required at least 4 MB for safe logfile storage"));
                    }
                }

                // All checks passed start main program
                logger.Info("GRPC Service starting");
                // Blocks until the host shuts down, so the finally block runs only after the
                // server has stopped.
                CreateHostBuilder(args).Build().Run();
            }
            catch (System.Exception exception)
            {
                // NLog: catch setup errors
                logger.Error(exception, "Stopped program because of exception");
            }
            finally
            {
                // Ensure to flush and stop internal timers/threads before application-exit (Avoid segmentation fault on Linux)
                LogManager.Shutdown();
            }
        }

        public static IHostBuilder CreateHostBuilder(string[] args) =>
            Host.CreateDefaultBuilder(args)
                .ConfigureWebHostDefaults(webBuilder =>
                {
                    // Get the CertificatesSection of appsettings
                    IConfigurationSection certSec = _config.GetSection("Kestrel").GetSection("Certificates").GetSection("Default");
                    // Throwing here happens while the host is built, so Main logs it and exits
                    // instead of starting without client certificate checks.
                    if (!certSec.Exists())
                    {
                        // Certificate section unknown - no chance for login
                        throw (new System.Exception("Invalid or not found certificate section"));
                    }

                    // Slice configuration and get certificate information
                    System.Security.Cryptography.X509Certificates.StoreLocation certLocation =
                        Enum.Parse<System.Security.Cryptography.X509Certificates.StoreLocation>(certSec.GetValue<string>("Location"));

                    webBuilder.UseStartup<Startup>();

                    // Configure connection options for Kestrel (enforce client certificates)
                    webBuilder.ConfigureKestrel(kestrelServerOptions =>
                    {
                        kestrelServerOptions.ConfigureHttpsDefaults(opt =>
                        {
                            // Connections without a client certificate are refused during the TLS
                            // handshake, before any gRPC call or token check.
                            opt.ClientCertificateMode = Microsoft.AspNetCore.Server.Kestrel.Https.ClientCertificateMode.RequireCertificate;
                            opt.ClientCertificateValidation = (certificate, chain, errors) =>
                            {
                                try
                                {
                                    // lokal create certificate from store using informations from appsettings
                                    var validationCert = Evvovik.DataProcessing.DPManagerServer.ServerStatics.LoadCertificate(certLocation, certificate.Thumbprint, System.Security.Cryptography.X509Certificates.X509FindType.FindByThumbprint);

                                    // compare (all) certificate bytes with given certificate bytes...
                                    // If both are identical return successful else failure
                                    return certificate.RawData.AsSpan().SequenceEqual(validationCert.RawData);
                                }
                                catch (System.Exception)
                                {
                                    // If any exception is thrown return fail (implicit false) (backwards compatible)
                                    return false;
                                }
                            };
                        });
                    });
                })
                .ConfigureLogging(logging =>
                {
                    // Removes the default providers so that log output goes only through NLog, set
                    // up by UseNLog below.
                    logging.ClearProviders();
                    logging.SetMinimumLevel(Microsoft.Extensions.Logging.LogLevel.Information);
                })
                .UseNLog();  // NLog: Setup NLog for Dependency injection
    }
}
