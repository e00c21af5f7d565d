using System.Management;

namespace IxreZo.Core.States;

public sealed partial class AppState
{
    /// <summary>
    /// The BIOS UUID from WMI (Win32_ComputerSystemProduct), one part of the Windows device-id
    /// hash. Any failure gives an empty string, like GetMachineUid.
    /// </summary>
    private static string GetBiosId()
    {
        if (!OperatingSystem.IsWindows())
        {
            return string.Empty;
        }

        try
        {
            using var searcher = new ManagementObjectSearcher("SELECT UUID FROM Win32_ComputerSystemProduct");
            foreach (var item in searcher.Get())
            {
                return item["UUID"]?.ToString() ?? string.Empty;
            }
        }
        catch
        {
        }

        return string.Empty;
    }
}
