/*
 * Decides whether outbound internet access works by requesting three public URLs in parallel
 * through a direct, proxy-free HttpClient, and reports success if at least one answers with a 2xx
 * status.
 */
using Serilog;
using IxreZo.Core.Helpers;

namespace IxreZo.Core.Toolbox.Connection;

public class ConnectivityChecker : IConnectivityChecker
{
    private static readonly string[] TestUrls =
    {
        "https://www.google.com",
        "https://www.cloudflare.com",
        "https://httpbin.org/ip"
    };
    
    public async Task<bool> CheckTunnelConnectivityAsync(int timeoutSeconds = 10)
    {
        try
        {
            // UseProxy false sends requests over the system's network routes rather than through a
            // configured proxy; the timeout bounds both connecting and, below, the whole request.
            using var handler = new SocketsHttpHandler
            {
                UseProxy = false,
                ConnectTimeout = TimeSpan.FromSeconds(timeoutSeconds),
            };

            using var httpClient = new HttpClient(handler);
            httpClient.Timeout = TimeSpan.FromSeconds(timeoutSeconds);
            
            var connectivityTests = TestUrls.Select(async url =>
            {
                // Each request catches its own failure and yields false, so one bad URL cannot
                // fault Task.WhenAll.
                try
                {
                    var response = await httpClient.GetAsync(url);
                    return response.IsSuccessStatusCode;
                }
                catch (Exception e)
                {
                    Log.Debug($"Connectivity test failed for {url}: {e.Message}");
                    return false;
                }
            });
            
            //if any of the test is success then we say its success
            var results = await Task.WhenAll(connectivityTests);
            var successCount = results.Count(r => r);
            // One success is enough: 1 of 3 passing still returns true.
            var hasAnySuccessfulConnection = successCount > 0;
        
            Log.Debug($"Tunnel connectivity check: {successCount}/{TestUrls.Length} tests passed - {(hasAnySuccessfulConnection ? "Connected" : "Failed")}");
        
            return hasAnySuccessfulConnection;
        }
        catch (Exception ex)
        {
            // Covers failures outside the per-URL handlers, reporting no connectivity instead of
            // throwing.
            LogHelper.Error($"Tunnel connectivity check failed: {ex.Message}", nameof(CheckTunnelConnectivityAsync));
            return false;
        }
    }
}
