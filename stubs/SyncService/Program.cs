// Stand-in for the update database's sync server, used by tests and by hand on Linux.
// Serves the SOAP 1.1 operations of nST2's sync client over HTTPS on 127.0.0.1 until killed:
//   SyncService [--port 8443] [--data DIR] [--cert FILE.crt --key FILE.key]
// The data folder and the certificate default to data/ and cert/ beside the program. Port 0
// takes a free port; the line printed when serving gives the address to point the client at.
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography.X509Certificates;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;

namespace SyncService
{
    public static class Program
    {
        // The path of the address the generated client has built in.
        public const string ServicePath = "/nST2Sync/service.asmx";

        public static int Main(string[] args)
        {
            int port = 8443;
            string dataPath = Path.Combine(AppContext.BaseDirectory, "data");
            string certFile = Path.Combine(AppContext.BaseDirectory, "cert", "syncservice.crt");
            string keyFile = Path.Combine(AppContext.BaseDirectory, "cert", "syncservice.key");
            for (int i = 0; i < args.Length; i++)
            {
                bool hasValue = i + 1 < args.Length;
                if (args[i] == "--port" && hasValue && int.TryParse(args[i + 1], out port) && port >= 0 && port <= 65535)
                    i++;
                else if (args[i] == "--data" && hasValue)
                    dataPath = args[++i];
                else if (args[i] == "--cert" && hasValue)
                    certFile = args[++i];
                else if (args[i] == "--key" && hasValue)
                    keyFile = args[++i];
                else
                {
                    Console.Error.WriteLine("usage: SyncService [--port 8443] [--data DIR] [--cert FILE.crt --key FILE.key]");
                    return 2;
                }
            }

            DataFolder data;
            X509Certificate2 certificate;
            try
            {
                data = new DataFolder(dataPath);
                certificate = X509Certificate2.CreateFromPemFile(certFile, keyFile);
            }
            catch (Exception e) when (e is IOException || e is System.Security.Cryptography.CryptographicException)
            {
                Console.Error.WriteLine("SyncService: " + e.Message);
                return 1;
            }

            WebApplicationBuilder builder = WebApplication.CreateBuilder(new WebApplicationOptions { ContentRootPath = AppContext.BaseDirectory });
            builder.Logging.ClearProviders();
            builder.Logging.AddSimpleConsole().SetMinimumLevel(LogLevel.Warning);
            builder.WebHost.ConfigureKestrel(kestrel =>
                kestrel.Listen(IPAddress.Loopback, port, listen => listen.UseHttps(certificate)));

            WebApplication app = builder.Build();
            SoapEndpoint endpoint = new SoapEndpoint(data);
            app.MapPost(ServicePath, endpoint.Handle);
            app.Start();

            // With port 0 the address tells the port Kestrel took.
            string address = app.Urls.First().TrimEnd('/') + ServicePath;
            Console.WriteLine($"SyncService serving {address} from {data.Path} ({data.Summary()})");
            app.WaitForShutdown();
            return 0;
        }
    }
}
