using System.Management;

namespace IxreZo.Core.Services.DeveloperMode
{
    public static partial class DeviceInfoCollector
    {
        /// <summary>
        /// Reads one property of the first object a WMI query returns (Windows only). An empty
        /// string when nothing matches; a failure throws, and Add shows it as an error row.
        /// </summary>
        private static string Wmi(string query, string property)
        {
            if (!OperatingSystem.IsWindows())
            {
                return string.Empty;
            }

            using var searcher = new ManagementObjectSearcher(query);
            foreach (var item in searcher.Get())
            {
                return item[property]?.ToString() ?? string.Empty;
            }

            return string.Empty;
        }
    }
}
