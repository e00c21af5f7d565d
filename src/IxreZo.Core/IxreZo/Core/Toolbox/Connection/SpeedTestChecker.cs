/*
 * Estimates download speed by streaming a file to its end, counting the bytes and timing the
 * transfer, then scaling the result as traced in the example below.
 */
using System.Net.Http;
using Serilog;

namespace IxreZo.Core.Toolbox.Connection;

public class SpeedTestChecker : ISpeedTestChecker
{
    public async Task<decimal> CheckSpeedAsync(Uri uri)
    {
        using var httpClient = new HttpClient();
        using var downloadStream = await httpClient.GetStreamAsync(uri); 
        var buffer = new byte[1024];
        var receivedBytes = 0;

        Log.Debug($"Speedtest started");
        var stopWatch = new System.Diagnostics.Stopwatch();
        // Timing starts after GetStreamAsync has returned, so connection setup and response
        // headers are not counted.
        stopWatch.Start();

        while (true)
        {
            var read = await downloadStream.ReadAsync(buffer, 0, buffer.Length);
            // A read of 0 bytes marks the end of the stream.
            if (read == 0)
            {
                await Task.Yield();
                break;
            }
            receivedBytes += read;
        }

        stopWatch.Stop();
        Log.Debug($"Speedtest ended");
        // If the whole body arrives within a millisecond, this is 0 and the decimal division below
        // throws DivideByZeroException.
        var elapsedSeconds = (decimal)stopWatch.ElapsedMilliseconds / 1000;
        var receivedKilobytes = (decimal)receivedBytes / 1024;
        var receivedMegabytes = receivedKilobytes / 1000;
        var megabytesPerSecond = receivedMegabytes / elapsedSeconds;
        // Example: 102,400,000 bytes in 10 s gives 100000 KB, 100 per the /1000 step, 10 per
        // second, then 80 after converting bytes to bits (x 8).
        return Math.Round(megabytesPerSecond * 8, 2);
    }
    
    public async Task<decimal> CheckSpeedAsync()
    {
        // Requests 102,400,000 bytes, the size used in the worked example above.
        Uri uri = new Uri("https://speed.cloudflare.com/__down?bytes=102400000");
        return await CheckSpeedAsync(uri);
    }
}
