using Serilog;
using Serilog.Events;
using IxreZo.Core.Constants;
using IxreZo.Core.Services.DeveloperMode;

namespace IxreZo.Core.Helpers;

/// <summary>
/// App log: each line goes to the daily log file under the app's log folder (through Serilog's
/// shared logger, which the direct Log.* calls use too) and to the developer-mode app log.
/// </summary>
public static class LogHelper
{
    static LogHelper()
    {
        Log.Logger = new LoggerConfiguration()
            .MinimumLevel.Debug()
            .WriteTo.File(Path.Combine(CoreConstants.Folder.GetLogPath(), "log-.txt"), rollingInterval: RollingInterval.Day, shared: true)
            .CreateLogger();
    }

    public static void Information(string msg, string source = null) => Write(LogEventLevel.Information, "INFO", msg, source);

    public static void Error(string msg, string source = null) => Write(LogEventLevel.Error, "ERROR", msg, source);

    public static void Debug(string msg, string source = null) => Write(LogEventLevel.Debug, "DEBUG", msg, source);

    private static void Write(LogEventLevel level, string levelName, string msg, string source)
    {
        var message = string.IsNullOrEmpty(source) ? msg : $"[{source}] {msg}";
        Log.Write(level, "{Message:l}", message);
        DeveloperModeStore.AddAppLog(levelName, message);
    }
}
