/*
 * Reports this device's id, app version, platform name and OS version string to the device
 * service. Any exception is logged rather than thrown, so callers never see a failure.
 */
using IxreZo.Core.Helpers;
using IxreZo.Core.Services;

namespace IxreZo.Core.Managers;

public class DeviceManager : IDeviceManager
{
    private readonly IDeviceService _deviceService;
    private readonly IStateManager _stateManager;
    private readonly IAppManager _appManager;
    
    /// <summary>
    /// Unlike AuthManager, the constructor does not check its arguments for null.
    /// </summary>
    public DeviceManager(IDeviceService deviceService,
        IStateManager stateManager,
        IAppManager appManager)
    {
        _deviceService = deviceService;
        _stateManager = stateManager;
        _appManager = appManager;
    }
    
    public async Task RegisterDeviceIfNeededAsync()
    {
        try
        {
            var deviceId = _stateManager.AppState.DeviceId;
            var deviceVersion = _stateManager.AppState.Version;
            // Any platform other than Windows is reported as "macos".
            var platform = OperatingSystem.IsWindows() ? "windows" : "macos";
            // On Windows only the major version and build are sent, for example major 10 and build
            // 12345 give "v:10 (12345)". Other platforms send the full version string.
            var osVersion = OperatingSystem.IsWindows()
                ? $"v:{Environment.OSVersion.Version.Major} ({Environment.OSVersion.Version.Build})"
                : $"v:{Environment.OSVersion.Version}";

            // The call is made on every invocation. A failure here or in reading state is caught
            // below, and only its message is logged.
            await _deviceService.CreateDeviceAsync(deviceId, deviceVersion, platform, osVersion);
        }
        catch (Exception ex)
        {
            LogHelper.Error($"Failed to register device: {ex.Message}", nameof(RegisterDeviceIfNeededAsync));
        }
    }
}
