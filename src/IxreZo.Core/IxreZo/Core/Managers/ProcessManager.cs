using System.Diagnostics;
using CliWrap;
using CliWrap.Buffered;
using IxreZo.Core.Constants;
using IxreZo.Core.Helpers;
using IxreZo.Core.Services.DeveloperMode;

namespace IxreZo.Core.Managers;

/// <summary>
/// Starts and stops the engine processes in the engine folder (sing-box as vpn-service or
/// tun-service, xray for the latency test), the watcher and a downloaded installer. Each engine
/// reads its config from a JSON file written next to it ("run -c &lt;file&gt;").
/// </summary>
public class ProcessManager : IProcessManager
{
    public int? ConnectionProcessId { get; set; }

    public int? DelayProcessId { get; set; }

    private static string XrayExe => OperatingSystem.IsWindows() ? "xray.exe" : "xray";

    /// <summary>
    /// Runs a command line tool and returns its standard output; null when it can't be run.
    /// </summary>
    public static async Task<string> GetCliWrapOutput(string file, string[] args)
    {
        try
        {
            var result = await Cli.Wrap(file)
                .WithArguments(args)
                .WithValidation(CommandResultValidation.None)
                .ExecuteBufferedAsync();
            return result.StandardOutput;
        }
        catch (Exception ex)
        {
            LogHelper.Error($"Failed to run {file}: {ex.Message}", nameof(GetCliWrapOutput));
            return null;
        }
    }

    public int? StartWatcherProcess()
    {
        var appName = (System.Reflection.Assembly.GetEntryAssembly()?.GetName().Name ?? string.Empty).Split(".")[0];
        var watcherPath = Path.Combine(CoreConstants.Folder.GetWatcherPath(), appName + (OperatingSystem.IsWindows() ? ".Watcher.exe" : ".Watcher"));
        if (!File.Exists(watcherPath))
        {
            LogHelper.Error($"Watcher not found at {watcherPath}", nameof(StartWatcherProcess));
            return null;
        }

        return StartProcess(watcherPath, []);
    }

    public int? StartXrayProcess(string configFile = "config.json")
    {
        ConnectionProcessId = StartEngine(XrayExe, configFile);
        return ConnectionProcessId;
    }

    public int? StartXrayProcessWithJson(string json)
    {
        DelayProcessId = StartEngine(XrayExe, WriteConfig("speedtest.json", json));
        return DelayProcessId;
    }

    public int? StartTunProcessWithJson(string json)
    {
        ConnectionProcessId = StartEngine(CoreConstants.ExternalApp.ProxyConnectorTunExe, WriteConfig("tun-config.json", json));
        return ConnectionProcessId;
    }

    public int? StartSingBoxProxyProcessWithJson(string json)
    {
        ConnectionProcessId = StartEngine(CoreConstants.ExternalApp.ProxyConnectorExe, WriteConfig("proxy-config.json", json));
        return ConnectionProcessId;
    }

    /// <summary>
    /// A bare name is looked up in the engine folder; a full path is started as it is. The
    /// process starts in configDir, or else in its own folder. Output is redirected only when
    /// postProcess is given, so that the caller can read it.
    /// </summary>
    public int? StartProcess(string processName, string[] arguments, string configDir = null, Action<Process> postProcess = null)
    {
        try
        {
            var path = Path.Combine(CoreConstants.Folder.GetVPNBinaryPath(), processName);
            var startInfo = new ProcessStartInfo(path, arguments)
            {
                WorkingDirectory = configDir ?? Path.GetDirectoryName(path),
                UseShellExecute = false,
                CreateNoWindow = true,
                RedirectStandardOutput = postProcess != null,
                RedirectStandardError = postProcess != null,
            };

            var process = Process.Start(startInfo);
            if (process == null)
            {
                return null;
            }

            postProcess?.Invoke(process);
            return process.Id;
        }
        catch (Exception ex)
        {
            LogHelper.Error($"Failed to start {processName}: {ex.Message}", nameof(StartProcess));
            return null;
        }
    }

    public void KillProxyProcess()
    {
        if (ConnectionProcessId.HasValue)
        {
            Kill(ConnectionProcessId.Value, false);
            ConnectionProcessId = null;
        }
    }

    public void KillProcess(string processName, bool isSudo)
    {
        foreach (var process in Process.GetProcessesByName(Path.GetFileNameWithoutExtension(processName)))
        {
            Kill(process.Id, isSudo);
        }
    }

    public void KillProcess(int processId, string appid, bool isTestSpeed = false)
    {
        Kill(processId, false);
        if (isTestSpeed)
        {
            DelayProcessId = null;
        }
        else if (ConnectionProcessId == processId)
        {
            ConnectionProcessId = null;
        }
    }

    public bool IsProcessRunning(int processId)
    {
        try
        {
            return !Process.GetProcessById(processId).HasExited;
        }
        catch (ArgumentException)
        {
            return false;
        }
    }

    /// <summary>
    /// Starts an engine with its config file and forwards its output to the developer-mode log.
    /// </summary>
    private int? StartEngine(string exe, string configFile)
    {
        return StartProcess(exe, ["run", "-c", configFile], CoreConstants.Folder.GetVPNBinaryPath(), process =>
        {
            process.OutputDataReceived += (_, e) => { if (e.Data != null) DeveloperModeStore.AddSingBoxLog(e.Data); };
            process.ErrorDataReceived += (_, e) => { if (e.Data != null) DeveloperModeStore.AddSingBoxLog(e.Data, "ERR"); };
            process.BeginOutputReadLine();
            process.BeginErrorReadLine();
        });
    }

    private static string WriteConfig(string fileName, string json)
    {
        var path = Path.Combine(CoreConstants.Folder.GetVPNBinaryPath(), fileName);
        File.WriteAllText(path, json);
        return path;
    }

    /// <summary>
    /// Waits for the process to end so that its ports are free again; a process that belongs to
    /// root (TUN on macOS) is stopped through sudo when isSudo is set.
    /// </summary>
    private static void Kill(int processId, bool isSudo)
    {
        try
        {
            using var process = Process.GetProcessById(processId);
            try
            {
                process.Kill(true);
            }
            catch (System.ComponentModel.Win32Exception) when (isSudo && !OperatingSystem.IsWindows())
            {
                GetCliWrapOutput("sudo", ["kill", "-9", processId.ToString()]).GetAwaiter().GetResult();
            }
            process.WaitForExit(5000);
        }
        catch (Exception ex) when (ex is ArgumentException or InvalidOperationException)
        {
            // Already gone.
        }
    }
}
