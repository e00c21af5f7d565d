/*
 * Holds application-wide state: version text, environment, administrator flag, update and
 * device-count values that notify listeners through INotifyPropertyChanged, and a stable device
 * identifier. The DeviceId getter is the main path. On Windows it reads or creates a stored GUID
 * through the injected IRegistryEditor, mixes it with the registry MachineGuid and the GetBiosId
 * result, and hashes the mix with MD5 into a GUID. On macOS it does the same with keychain data
 * and the IOPlatformUUID reported by ioreg. The result is cached in a static field, so every
 * instance returns the value computed first.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using System.Text;
using CliWrap;
using Microsoft.Win32;
using IxreZo.Core.Constants;
using IxreZo.Core.Helpers;
using IxreZo.Core.Managers;
using IxreZo.Core.Models.Data;
using IxreZo.Core.Proxies;
using Configuration = IxreZo.Core.Models.Data.Configuration;
using File = System.IO.File;

namespace IxreZo.Core.States;

public interface IAppState
{
    bool IsAdministrator { get; set; }
    string Version { get; set; }
    CoreConstants.EnvironmentTypeEnum Environment { get; set; }
    bool IsLatestVersion { get; set; }
    public OperatingSystem OperatingSystem { get; }
    static bool IsTunEnabled { get; set; }
    static bool? IsReconnectingEnabled { get; set; }
    string DeviceId { get; }
    int CountOfDevice { get; set; }
    string GetVersionString(string appName);
    public void Reset();
}

public sealed partial class AppState : INotifyPropertyChanged, IAppState
{
    /// <summary>
    /// Stores the registry editor that DeviceId uses on Windows; a null editor throws
    /// ArgumentNullException here instead of at first use.
    /// </summary>
    public AppState(IProxySetting proxySetting,IRegistryEditor registryEditor)
    {
        _registryEditor = registryEditor ?? throw new ArgumentNullException(nameof(registryEditor)); 
    }

    public bool IsAdministrator { get; set; }
    /// <summary>
    /// Computed once per instance, at construction, from the entry assembly's version.
    /// </summary>
    public string Version { get; set; } = GetAppVersion();
    public static bool IsTunEnabled { get; set; } = false;
    public static bool? IsReconnectingEnabled { get; set; }
    /// <summary>
    /// Registry key path and value name under which the Windows device GUID is read and written.
    /// </summary>
    public string WinDevicePath { get; set; } = "Software\\Windows";
    public string WinDeviceID { get; set; } = "Hardware_ID";
    public string MacDevicePath { get; set; } = "MacHardware_ID";
    public string MacDeviceID { get; set; } = "Hardware_ID";
    public CoreConstants.EnvironmentTypeEnum Environment { get; set; } = CoreConstants.EnvironmentTypeEnum.Production;
    private bool _isLatestVersion;
    private int _countOfDevice;
    /// <summary>
    /// Static, so the cached ID is shared by all AppState instances for the life of the process.
    /// </summary>
    private static string? _deviceId;
    private readonly IRegistryEditor _registryEditor;

    private static string GetAppVersion()
    {
        var version = System.Reflection.Assembly.GetEntryAssembly()?.GetName().Version;

        // When GetEntryAssembly returns null or carries no version, the text is "Unknown".
        if (version == null)
        {
            return "Unknown";
        }

        return version.Revision == 0 
            ? $"{version.Major}.{version.Minor}.{version.Build}" 
            : $"{version.Major}.{version.Minor}.{version.Build}.{version.Revision}";
    }

    public bool IsLatestVersion
    {
        get => _isLatestVersion;
        // Raises PropertyChanged on every assignment, even when the value is unchanged;
        // CountOfDevice below does the same.
        set
        {
            _isLatestVersion = value;
            OnPropertyChanged(nameof(IsLatestVersion));
        }
    }
    
    public int CountOfDevice
    {
        get => _countOfDevice;
        set
        {
            _countOfDevice = value;
            OnPropertyChanged(nameof(CountOfDevice));
        }
    }
    public OperatingSystem OperatingSystem => System.Environment.OSVersion;
    public string DeviceId
    {
        get
        {
            // An empty cached value counts as not cached, so the ID is built again.
            if (!string.IsNullOrEmpty(_deviceId))
            {
                return _deviceId;
            }

            if (OperatingSystem.IsWindows())
            {
                // Reusing the stored random GUID keeps the ID stable across restarts; a new one is
                // generated and written back only when nothing is stored.
                var deviceId = _registryEditor.ReadDeviceRegistryValue(WinDevicePath, WinDeviceID);

                if (string.IsNullOrEmpty(deviceId))
                {
                    deviceId = Guid.NewGuid().ToString();
                    _registryEditor.WriteDeviceRegistryValue(WinDevicePath, WinDeviceID, deviceId);
                    LogHelper.Information("New Device ID generated.", nameof(DeviceId));
                }
                else
                {
                    LogHelper.Information("Existing Device ID found.", nameof(DeviceId));
                }

                // GetMachineUid returns an empty string on any failure, and the hash still
                // proceeds with whatever parts are available.
                var machineUid = GetMachineUid();
                var biosId = GetBiosId();

                var hashInput = machineUid + biosId + deviceId;
                // MD5 yields exactly 16 bytes, the length the Guid(byte[]) constructor requires,
                // so the same inputs always give the same GUID text.
                var hash = MD5.HashData(Encoding.UTF8.GetBytes(hashInput));
                deviceId = new Guid(hash).ToString();

                // The prefix tells Windows IDs apart from the macOS ones built below.
                _deviceId = "b99-" + deviceId;
            }
            else if (OperatingSystem.IsMacOS())
            {
                // Here the random part lives in the keychain's unified data record, and it is
                // saved back only when newly generated.
                var keychainAccess = new KeychainAccess();
                var unifiedData = keychainAccess.GetUnifiedData();
                var deviceId = unifiedData.DeviceId;

                if (string.IsNullOrEmpty(deviceId))
                {
                    deviceId = Guid.NewGuid().ToString();
                    LogHelper.Information("New Device ID generated.", nameof(DeviceId));
                    unifiedData.DeviceId = deviceId;
                    keychainAccess.SaveUnifiedData(unifiedData);
                }
                else
                {
                    LogHelper.Information("Existing Device ID found in unified data.", nameof(DeviceId));
                }

                // Hardware UUID first, then the stored GUID; if ioreg fails the UUID part is empty
                // and only the stored GUID feeds the hash.
                var hashInput = GetMacOsDeviceId() + deviceId;
                var hash = MD5.HashData(Encoding.UTF8.GetBytes(hashInput));
                deviceId = new Guid(hash).ToString();

                _deviceId = "e99-" + deviceId;
            }

            // On platforms other than Windows and macOS nothing is cached, and the getter returns
            // an empty string on every call.
            return _deviceId ?? "";
        }
    }


    private static string GetMachineUid()

    {
        try
        {
            // Reads HKLM\SOFTWARE\Microsoft\Cryptography\MachineGuid; a missing key or value gives
            // an empty string, and any exception is swallowed into the same result.
            using var key = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\Cryptography");

            return key?.GetValue("MachineGuid")?.ToString() ?? string.Empty;
        }

        catch

        {
            return string.Empty;
        }
    }

    private static string GetMacOsDeviceId()

    {
        try

        {
            // Task.Run plus GetResult blocks until ioreg finishes, because the DeviceId getter
            // that calls this is synchronous.
            var result =

                Task.Run(async () =>

                        await ProcessManager.GetCliWrapOutput("ioreg", new[]
                        {
                            "-rd1",
                            "-c",
                            "IOPlatformExpertDevice"
                        }))
                    .GetAwaiter()

                    .GetResult();



            if (string.IsNullOrEmpty(result))

                return string.Empty;



            var lines = result.Split(new[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries);

            foreach (var line in lines)

            {
                if (line.Contains("IOPlatformUUID"))

                {
                    // For a line like "IOPlatformUUID" = "ABCD-1234", splitting on '=' gives two
                    // parts, and the second, trimmed of spaces and quotes, is ABCD-1234; a line
                    // with any other number of '=' is skipped and the search goes on.
                    var splitLine = line.Split('=');

                    if (splitLine.Length == 2)

                        return splitLine[1].Trim().Trim('"');
                }
            }
        }

        catch (Exception ex)

        {
            // The error is logged and an empty string returned, so DeviceId can still be built
            // from the stored GUID.
            LogHelper.Error($"Error getting macOS device ID: {ex.Message}", nameof(GetMacOsDeviceId));
        }



        return string.Empty;
    }

    /// <summary>
    /// For appName "App" and Version "1.4.2" this returns "App v1.4.2".
    /// </summary>
    public string GetVersionString(string appName)
    {
        return appName + " v" + Version;
    }

    public void Reset()
    {
    }

    public event PropertyChangedEventHandler? PropertyChanged;

    private void OnPropertyChanged([CallerMemberName] string? propertyName = null)
    {
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    }

    /// <summary>
    /// Assigns and notifies only when the new value differs under the default comparer, and returns
    /// whether anything changed.
    /// </summary>
    private bool SetField<T>(ref T field, T value, [CallerMemberName] string? propertyName = null)
    {
        if (EqualityComparer<T>.Default.Equals(field, value)) return false;
        field = value;
        OnPropertyChanged(propertyName);
        return true;
    }
}
