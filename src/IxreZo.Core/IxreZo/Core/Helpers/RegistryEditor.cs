using Microsoft.Win32;

namespace IxreZo.Core.Helpers;

/// <summary>
/// Windows registry access: the plain pair works under HKEY_CURRENT_USER (Internet Settings), the
/// device pair under HKEY_LOCAL_MACHINE (the stored device GUID, which needs administrator rights
/// to write).
/// </summary>
public class RegistryEditor : IRegistryEditor
{
    public string ReadRegistryValue(string path, string key, string defaultValue)
    {
        return Read(Registry.CurrentUser, path, key) ?? defaultValue;
    }

    public void WriteRegistryValue(string path, string key, object value)
    {
        Write(Registry.CurrentUser, path, key, value);
    }

    /// <summary>
    /// Null when the key or value is missing or cannot be read.
    /// </summary>
    public string ReadDeviceRegistryValue(string path, string key)
    {
        return Read(Registry.LocalMachine, path, key);
    }

    public void WriteDeviceRegistryValue(string path, string key, object value)
    {
        Write(Registry.LocalMachine, path, key, value);
    }

    private static string? Read(RegistryKey root, string path, string key)
    {
        if (!OperatingSystem.IsWindows())
        {
            return null;
        }

        try
        {
            using var subKey = root.OpenSubKey(path);
            return subKey?.GetValue(key)?.ToString();
        }
        catch (Exception ex)
        {
            LogHelper.Error($"Failed to read registry value {path}\\{key}: {ex.Message}", nameof(Read));
            return null;
        }
    }

    private static void Write(RegistryKey root, string path, string key, object value)
    {
        if (!OperatingSystem.IsWindows())
        {
            return;
        }

        try
        {
            // An int is stored as a DWORD and a string as REG_SZ.
            using var subKey = root.CreateSubKey(path, true);
            subKey.SetValue(key, value);
        }
        catch (Exception ex)
        {
            LogHelper.Error($"Failed to write registry value {path}\\{key}: {ex.Message}", nameof(Write));
        }
    }
}
