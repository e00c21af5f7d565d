// Stand-in for the provider's backend: a gRPC server (HTTP/2 over TLS, certificate for host "Local"
// signed by the CA the core embeds) plus the REST paths the core calls, on 127.0.0.1 only, answering
// from the in-memory state in Store.cs. For tests and local runs; it contacts nothing.
//
//   dotnet run --project stubs/Backend                         serve on 127.0.0.1:50443 (--port N or BACKEND_PORT),
//                                                              installer downloads over plain HTTP on 127.0.0.1:50080
//                                                              (--http-port N or BACKEND_HTTP_PORT)
//   dotnet run --project stubs/Backend -- --seed-db [PATH]     point the app's saved ProductionBaseurls/
//                                                              StagingBaseurls at this stand-in, then exit
//   An order is paid only by a test's own call of Store.PayOrder.
using System.Net;
using System.Security.Cryptography.X509Certificates;
using Grpc.Core;
using Grpc.Core.Interceptors;
using IxreZo.Backend;

var port = BackendServer.Arg(args, "--port") is { } p ? int.Parse(p)
    : int.TryParse(Environment.GetEnvironmentVariable("BACKEND_PORT"), out var ep) ? ep : 50443;
var httpPort = BackendServer.Arg(args, "--http-port") is { } hp ? int.Parse(hp)
    : int.TryParse(Environment.GetEnvironmentVariable("BACKEND_HTTP_PORT"), out var ehp) ? ehp : 50080;
var url = BackendServer.Arg(args, "--url") ?? $"https://127.0.0.1:{port}";

if (args.Contains("--seed-db"))
{
    var path = BackendServer.Arg(args, "--seed-db");
    Console.WriteLine($"Seeded {SeedSettings.Run(path, url)} with [\"{url}\"]");
    return;
}

var app = BackendServer.Create(port, httpPort: httpPort);
Console.WriteLine($"Backend stand-in listening on https://127.0.0.1:{port} (TLS host \"Local\"), downloads on http://127.0.0.1:{httpPort}");
app.Run();

namespace IxreZo.Backend
{
    public static class BackendServer
    {
        public static string Arg(string[] args, string name)
        {
            var i = Array.IndexOf(args, name);
            return i >= 0 && i + 1 < args.Length && !args[i + 1].StartsWith("--") ? args[i + 1] : null;
        }

        /// <summary>
        /// Builds the stand-in on 127.0.0.1:port, with the installer downloads over plain HTTP on
        /// 127.0.0.1:httpPort (0: a free port); the caller starts it (Run or StartAsync).
        /// </summary>
        public static WebApplication Create(int port, Store store = null, int httpPort = 0)
        {
            var builder = WebApplication.CreateSlimBuilder();
            builder.Logging.SetMinimumLevel(LogLevel.Warning);
            var certDir = Path.Combine(AppContext.BaseDirectory, "certs");
            var cert = X509Certificate2.CreateFromPemFile(Path.Combine(certDir, "server.pem"), Path.Combine(certDir, "server.key"));
            builder.WebHost.ConfigureKestrel(k =>
            {
                k.Listen(IPAddress.Loopback, port, l =>
                {
                    l.Protocols = Microsoft.AspNetCore.Server.Kestrel.Core.HttpProtocols.Http1AndHttp2;
                    l.UseHttps(cert);
                });
                // The app downloads an installer with a plain HttpClient, which trusts no certificate of this stand-in.
                k.Listen(IPAddress.Loopback, httpPort, l => l.Protocols = Microsoft.AspNetCore.Server.Kestrel.Core.HttpProtocols.Http1);
            });
            store ??= new Store();
            store.PublicUrl = $"https://127.0.0.1:{port}";
            builder.Services.AddSingleton(store);
            builder.Services.AddGrpc(o => o.Interceptors.Add<FaultInterceptor>());
            var health = new Grpc.HealthCheck.HealthServiceImpl();
            health.SetStatus("", Grpc.Health.V1.HealthCheckResponse.Types.ServingStatus.Serving);
            builder.Services.AddSingleton(health);

            var app = builder.Build();
            GrpcApis.Map(app);
            app.MapGrpcService<Grpc.HealthCheck.HealthServiceImpl>();
            RestApis.Map(app, store);
            return app;
        }
    }

    /// <summary>Answers a broken rule (Store.Fault) with its gRPC status and detail string.</summary>
    public sealed class FaultInterceptor : Interceptor
    {
        public override async Task<TResponse> UnaryServerHandler<TRequest, TResponse>(TRequest request, ServerCallContext context,
            UnaryServerMethod<TRequest, TResponse> continuation)
        {
            try
            {
                return await continuation(request, context);
            }
            catch (Store.Fault f)
            {
                throw new RpcException(new Status(f.Code, f.Message));
            }
        }
    }
}
