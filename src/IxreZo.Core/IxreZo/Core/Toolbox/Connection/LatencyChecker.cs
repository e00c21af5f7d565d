/*
 * Measures how long servers take to answer, in milliseconds, with -1 meaning no usable result.
 * CheckLatencyAsync sends a single ICMP ping to the target host, and CheckLatenciesAsync runs that
 * for many source servers at once. CheckRealDelayAsync instead sends HTTP requests through the
 * local proxy port assigned to the source server and times them. It stores the best result on that
 * server and also returns it.
 */
using System.Net;
using System.Net.Http;
using System.Net.NetworkInformation;
using Serilog;
using IxreZo.Core.Models.Data;
using IxreZo.Core.Models.Toolbox.Latency;
using System.Net.Sockets;
using IxreZo.Core.Helpers;
using IxreZo.Core.Managers.DI;

namespace IxreZo.Core.Toolbox.Connection;

public class LatencyChecker : ILatencyChecker
{
    public async Task<ServerLatency> CheckLatencyAsync(Server fromServer, Server toServer)
    {
        var ping = new Ping();
        long resultLatency;
        try
        {
            // Pings the IDN host of toServer with a 3-second timeout; fromServer is only carried
            // into the result.
            var response = await ping.SendPingAsync(toServer.Uri.IdnHost, TimeSpan.FromSeconds(3));
            // Any non-success status, such as a timeout, becomes -1, the same value a
            // PingException gives.
            resultLatency = response.Status == IPStatus.Success ? response.RoundtripTime : -1;
        }
        catch (PingException)
        {
            resultLatency = -1;
        }
        
        return new ServerLatency(fromServer, toServer, resultLatency);
    }
    
    public async Task<ServerLatency> CheckRealDelayAsync(Server fromServer, Server toServer,CancellationTokenSource cancellationTokenSource)
    {
        try
        {
            // Create the SocketsHttpHandler with the proxy settings you want to use for the test
            var handler = new SocketsHttpHandler()
            {
                Proxy = new WebProxy("127.0.0.1", fromServer.Routing.AssignedInboundPort), // Localhost proxy
                UseProxy = true // Ensure the client uses the proxy for requests
            };
            ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;
            var delays = new List<long>();
            using (var httpClient = new HttpClient(handler))
            {
                // Two attempts; each one that returns a success status adds its elapsed time, and
                // failures add nothing.
                for (var count = 1; count <= 2; count++)
                {
                    try
                    {
                        var stopWatch = new System.Diagnostics.Stopwatch();

                        stopWatch.Start();
                        // On macOS the 500 ms wait happens after the stopwatch starts, so delays
                        // measured there include it.
                        if (OperatingSystem.IsMacOS())  
                            await Task.Delay(500);  
                        // Cancelling the token source aborts the request; the resulting
                        // TaskCanceledException is not caught inside the loop and ends both
                        // attempts in the outer handler.
                        var result = await httpClient.GetAsync(toServer.Uri, cancellationTokenSource.Token);

                        stopWatch.Stop();

                        // Collect the delay (elapsed milliseconds) for successful calls
                        if (result.IsSuccessStatusCode)
                            delays.Add(stopWatch.ElapsedMilliseconds);
                    }
                    catch (HttpRequestException ex) when (ex.InnerException is IOException)
                    {
                        LogHelper.Error("Check Real Delay failed due to an I/O error.", nameof(CheckRealDelayAsync));
                        // I/O and refused-connection failures are logged and followed by a 200 ms
                        // pause before the next attempt; any other exception leaves the loop.
                        await Task.Delay(200);
                    }
                    catch (HttpRequestException ex) when ((ex.InnerException as SocketException)?.SocketErrorCode == SocketError.ConnectionRefused)
                    {
                        LogHelper.Error("Check Real Delay failed: No connection could be made because the target machine actively refused it.", nameof(CheckRealDelayAsync));
                        await Task.Delay(200);
                    }
                }

                // Sort the delays and take the lowest one
                var lowestDelay = delays
                    .Where(delay => delay > 0) // Ensure we only consider valid successful requests
                    .OrderBy(delay => delay)
                    .DefaultIfEmpty(-1L)
                    .First(); // Get the lowest delay, or -1 if no valid requests succeeded

                // Update the server's latency with the lowest delay
                fromServer.ServerLatency = new ServerLatency(fromServer, toServer, lowestDelay);

                // By here the stored value is the lowest positive delay: attempts of 180 ms and
                // 150 ms give 150, while no successful attempt, or only 0 ms ones, gives -1.
                Log.Debug($"Sending round trip check from server: {fromServer.Host} [{fromServer.Country}] to server: {toServer.Host} - result: {fromServer.ServerLatency.Latency}ms");
            }
            
        }
        catch (Exception ex)
        {
            // Cancellation is logged as a timeout at debug level; anything else is logged as an
            // error.
            if (ex is TaskCanceledException)
            {
                Log.Debug($"Sending round trip check from server: {fromServer.Name} [{fromServer.Country}] result: timeout");
            }
            else
            {
                LogHelper.Error($"Sending round trip check from server: {fromServer.Name} [{fromServer.Country}] result: {ex.Message}", nameof(CheckRealDelayAsync));
            }

            // Set latency to -1 on failure
            fromServer.ServerLatency = new ServerLatency(fromServer, toServer, -1);
        }

        // Returns the same object just assigned to fromServer.ServerLatency, so the caller and the
        // server share it.
        return fromServer.ServerLatency;
    }
    
    public async Task<List<ServerLatency>> CheckLatenciesAsync(IEnumerable<Server> fromServers, Server toServer)
    {
        // Starts every ping before awaiting any, and Task.WhenAll keeps the results in the order
        // of fromServers; each call pings the same toServer.
        return (await Task.WhenAll(fromServers.Select(fromServer => CheckLatencyAsync(fromServer, toServer)).ToList())).ToList();
    }
}
