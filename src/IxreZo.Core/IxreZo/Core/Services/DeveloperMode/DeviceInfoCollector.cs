/*
 * Builds a flat list of section-headed label/value rows that describe the device, operating
 * system, hardware, running app and network. CollectAsync moves the synchronous Collect onto the
 * thread pool. Collect then appends five sections in a fixed order. Each section writes a header
 * row and then hands one lambda per value to Add. Add runs the lambda at once, turns a null or
 * empty result into "-", and turns an exception into an "<error: ...>" value. Windows values come
 * from the registry and WMI, and macOS values come from command-line tools; because Cli blocks
 * while it waits on a child process, the whole collection runs off the caller's thread.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using Microsoft.Win32;
using IxreZo.Core.Constants;
using IxreZo.Core.Helpers;
using IxreZo.Core.Managers;
using IxreZo.Core.Options;

namespace IxreZo.Core.Services.DeveloperMode
{
    /// <summary>
    /// Probes the ambient device environment the user never supplies manually: the device id and the other
    /// values sent to the backend, OS and hardware details, this app's build/locations/paths, network state,
    /// and the logged-in account.
    /// Every probe is individually guarded — one failure must never hide the rest of the list.
    /// </summary>
    public static partial class DeviceInfoCollector
    {
        /// <summary>
        /// Uses Task.Run so that blocking WMI queries and child-process waits inside the probes
        /// don't hold up the caller; the task completes with the finished list.
        /// </summary>
        public static Task<List<DeviceInfoItem>> CollectAsync(IStateManager stateManager, IAppSettings appSettings, IRegistryEditor registryEditor)
        {
            return Task.Run(() => Collect(stateManager, appSettings, registryEditor));
        }

        private static List<DeviceInfoItem> Collect(IStateManager stateManager, IAppSettings appSettings, IRegistryEditor registryEditor)
        {
            var items = new List<DeviceInfoItem>();
            // The call order is the display order: each Add* method appends its header and rows to
            // the same list, so moving these lines moves the sections.
            AddIdentity(items, stateManager, appSettings, registryEditor);
            AddOperatingSystem(items);
            AddHardware(items);
            AddApplication(items, stateManager);
            AddNetwork(items, registryEditor);
            return items;
        }

        private static void AddIdentity(List<DeviceInfoItem> items, IStateManager stateManager, IAppSettings appSettings, IRegistryEditor registryEditor)
        {
            items.Add(DeviceInfoItem.Header("Identity sent to backend"));
            // Every row carries its own section string, which repeats the header text, rather than
            // taking it from the header row above it.
            Add(items, "Identity sent to backend", "device-id", () => stateManager.AppState.DeviceId);

            if (OperatingSystem.IsWindows())
            {
                // This is fixed descriptive text, not computed here; nothing checks it against the
                // device-id shown above.
                Add(items, "Identity sent to backend", "Derivation", () => "\"b99-\" + MD5(MachineGuid + BIOS UUID + stored GUID) formatted as a GUID");
                // The location suffix is appended after the value is read, so a missing value
                // still gives a non-empty string and never shows as "-".
                Add(items, "Identity sent to backend", "Stored GUID", () => registryEditor.ReadDeviceRegistryValue("Software\\Windows", "Hardware_ID") + "    (HKLM\\Software\\Windows\\Hardware_ID)");
                Add(items, "Identity sent to backend", "MachineGuid", () =>
                {
                    // key? covers an absent subkey, and the using releases the registry handle
                    // when the lambda returns.
                    using var key = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\Cryptography");
                    return (key?.GetValue("MachineGuid")?.ToString()) + "    (HKLM\\SOFTWARE\\Microsoft\\Cryptography)";
                });
                Add(items, "Identity sent to backend", "BIOS UUID", () => Wmi("SELECT UUID FROM Win32_ComputerSystemProduct", "UUID") + "    (Win32_ComputerSystemProduct)");
            }
            else if (OperatingSystem.IsMacOS())
            {
                Add(items, "Identity sent to backend", "Derivation", () => "\"e99-\" + MD5(IOPlatformUUID + stored GUID) formatted as a GUID");
                Add(items, "Identity sent to backend", "Stored GUID", () => new KeychainAccess().GetUnifiedData().DeviceId + "    (keychain unified data)");
                // When no matching ioreg line is found this returns an empty string, which Add
                // shows as "-".
                Add(items, "Identity sent to backend", "IOPlatformUUID", () => MacIoPlatformUuid());
            }

            // Every non-Windows platform is reported as "macos", including one where neither
            // identity branch above added rows.
            Add(items, "Identity sent to backend", "os", () => OperatingSystem.IsWindows() ? "windows" : "macos");
            // On Windows only the major number and build are used, so version 10.0.22631.0 gives
            // "v:10 (22631)"; elsewhere the full version is used, so 14.5.0 gives "v:14.5.0".
            Add(items, "Identity sent to backend", "os-version", () => OperatingSystem.IsWindows() ? $"v:{Environment.OSVersion.Version.Major} ({Environment.OSVersion.Version.Build})" : $"v:{Environment.OSVersion.Version}");
            Add(items, "Identity sent to backend", "app-version", () => stateManager.AppState.Version);
            Add(items, "Identity sent to backend", "app-id", () => appSettings.AppId);
            Add(items, "Identity sent to backend", "source", () => appSettings.SourceId);
            // Only en_US maps to "en"; zh_Hans and any other value fall back to "zhs".
            Add(items, "Identity sent to backend", "lang", () => stateManager.SettingState.Language switch
            {
                Enums.LanguageEnum.zh_Hans => "zhs",
                Enums.LanguageEnum.en_US => "en",
                _ => "zhs",
            });
            Add(items, "Identity sent to backend", "Environment", () => stateManager.AppState.Environment.ToString());
            // user is read once, but each lambda below checks it for null itself, so a logged-out
            // state yields placeholder text instead of an error row.
            var user = stateManager.UserState.User;
            Add(items, "Identity sent to backend", "external-id", () => string.IsNullOrEmpty(user?.ExternalId) ? "(not logged in)" : user!.ExternalId);
            Add(items, "Identity sent to backend", "user-token", () => string.IsNullOrEmpty(user?.ExternalToken) ? "(none)" : user!.ExternalToken!);
            Add(items, "Identity sent to backend", "Email", () => string.IsNullOrEmpty(user?.Email) ? "-" : user!.Email);
            Add(items, "Identity sent to backend", "Authenticated", () => stateManager.UserState.IsAuthenticated.ToString());
            Add(items, "Identity sent to backend", "Running as administrator", () => stateManager.AppState.IsAdministrator.ToString());
        }

        private static void AddOperatingSystem(List<DeviceInfoItem> items)
        {
            items.Add(DeviceInfoItem.Header("Operating system"));
            Add(items, "Operating system", "Description", () => RuntimeInformation.OSDescription);
            Add(items, "Operating system", "Version", () => Environment.OSVersion.VersionString);
            if (OperatingSystem.IsWindows())
            {
                Add(items, "Operating system", "Edition", () =>
                {
                    using var key = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\Windows NT\CurrentVersion");
                    var product = key?.GetValue("ProductName")?.ToString();
                    // DisplayVersion is tried first and ReleaseId second; if both are absent, that
                    // slot is left blank.
                    var displayVersion = key?.GetValue("DisplayVersion")?.ToString() ?? key?.GetValue("ReleaseId")?.ToString();
                    var build = key?.GetValue("CurrentBuild")?.ToString();
                    var ubr = key?.GetValue("UBR")?.ToString();
                    // Interpolation renders null values as empty, so a missing key gives text like
                    // "(build .)" rather than an exception; even with no key at all, the result is
                    // non-empty and never becomes "-".
                    return $"{product} {displayVersion}  (build {build}.{ubr})";
                });
            }
            else if (OperatingSystem.IsMacOS())
            {
                // Runs sw_vers three times, one blocking child process per field.
                Add(items, "Operating system", "macOS", () => $"{Cli("sw_vers", "-productName")} {Cli("sw_vers", "-productVersion")} ({Cli("sw_vers", "-buildVersion")})");
            }
            Add(items, "Operating system", "OS architecture", () => RuntimeInformation.OSArchitecture.ToString());
            Add(items, "Operating system", "Process architecture", () => RuntimeInformation.ProcessArchitecture.ToString());
            Add(items, "Operating system", "Machine name", () => Environment.MachineName);
            Add(items, "Operating system", "User", () => $"{Environment.UserDomainName}\\{Environment.UserName}");
            // TickCount64 counts milliseconds since boot; for example, 93,784,000 ms is 1 day plus
            // 7,384,000 ms, which prints as "1d 2h 3m".
            Add(items, "Operating system", "Uptime", () => FormatDuration(TimeSpan.FromMilliseconds(Environment.TickCount64)));
            Add(items, "Operating system", "Local time", () => $"{DateTime.Now:yyyy-MM-dd HH:mm:ss}  (UTC {DateTime.UtcNow:HH:mm:ss})");
            Add(items, "Operating system", "Time zone", () =>
            {
                var tz = TimeZoneInfo.Local;
                var offset = tz.GetUtcOffset(DateTime.Now);
                // The custom TimeSpan format drops the sign, so the sign is added by hand; an
                // offset of minus five hours prints as "UTC-05:00".
                return $"{tz.Id}  (UTC{(offset < TimeSpan.Zero ? "-" : "+")}{offset:hh\\:mm})";
            });
            Add(items, "Operating system", "Culture", () => $"{CultureInfo.CurrentCulture.Name}  (UI: {CultureInfo.CurrentUICulture.Name})");
            Add(items, "Operating system", ".NET runtime", () => RuntimeInformation.FrameworkDescription);
        }

        private static void AddHardware(List<DeviceInfoItem> items)
        {
            items.Add(DeviceInfoItem.Header("Hardware"));
            if (OperatingSystem.IsWindows())
            {
                Add(items, "Hardware", "Manufacturer", () => Wmi("SELECT Manufacturer FROM Win32_ComputerSystem", "Manufacturer"));
                Add(items, "Hardware", "Model", () => Wmi("SELECT Model FROM Win32_ComputerSystem", "Model"));
                // Codes 1 to 8 get names; any other result, for example "0", is shown as "Unknown
                // (0)" so the raw value stays visible.
                Add(items, "Hardware", "System type", () => Wmi("SELECT PCSystemType FROM Win32_ComputerSystem", "PCSystemType") switch
                {
                    "1" => "Desktop",
                    "2" => "Mobile / laptop",
                    "3" => "Workstation",
                    "4" => "Enterprise server",
                    "5" => "SOHO server",
                    "6" => "Appliance",
                    "7" => "Performance server",
                    "8" => "Maximum",
                    var raw => "Unknown (" + raw + ")",
                });
                Add(items, "Hardware", "CPU", () => Wmi("SELECT Name FROM Win32_Processor", "Name").Trim());
                Add(items, "Hardware", "CPU cores", () => $"{Wmi("SELECT NumberOfCores FROM Win32_Processor", "NumberOfCores")} physical, {Environment.ProcessorCount} logical");
                Add(items, "Hardware", "BIOS", () => Wmi("SELECT Manufacturer FROM Win32_BIOS", "Manufacturer") + " " + Wmi("SELECT SMBIOSBIOSVersion FROM Win32_BIOS", "SMBIOSBIOSVersion"));
            }
            else if (OperatingSystem.IsMacOS())
            {
                Add(items, "Hardware", "Model", () => Cli("sysctl", "-n", "hw.model"));
                Add(items, "Hardware", "CPU", () => Cli("sysctl", "-n", "machdep.cpu.brand_string"));
                Add(items, "Hardware", "CPU cores", () => $"{Cli("sysctl", "-n", "hw.physicalcpu")} physical, {Environment.ProcessorCount} logical");
            }
            else
            {
                // Platforms that are neither Windows nor macOS get only the logical processor
                // count from the runtime.
                Add(items, "Hardware", "Logical processors", () => Environment.ProcessorCount.ToString());
            }
            // This is the memory the GC considers available to the process, which a configured
            // hard limit or container cap can push below the installed RAM.
            Add(items, "Hardware", "Total memory", () => ConnectionLogEntry.FormatBytes(GC.GetGCMemoryInfo().TotalAvailableMemoryBytes));
            Add(items, "Hardware", "Drive (app)", () =>
            {
                var root = Path.GetPathRoot(AppContext.BaseDirectory);
                // A rootless base directory gives an empty root, which DriveInfo would reject;
                // returning "-" avoids an error row.
                if (string.IsNullOrEmpty(root))
                {
                    return "-";
                }
                var drive = new DriveInfo(root);
                return $"{drive.Name} {drive.DriveFormat}  {ConnectionLogEntry.FormatBytes(drive.AvailableFreeSpace)} free of {ConnectionLogEntry.FormatBytes(drive.TotalSize)}";
            });
        }

        private static void AddApplication(List<DeviceInfoItem> items, IStateManager stateManager)
        {
            items.Add(DeviceInfoItem.Header("Application"));
            // All the lambdas below share this one process object. That works only because Add
            // runs each probe immediately; a probe run later would read an object that the using
            // has already disposed.
            using var process = Process.GetCurrentProcess();
            Add(items, "Application", "Version", () => stateManager.AppState.Version);
            Add(items, "Application", "Process", () => $"pid {process.Id}, started {process.StartTime:yyyy-MM-dd HH:mm:ss}");
            // Tries ProcessPath first, then the main module's file name, then "-".
            Add(items, "Application", "Executable", () => Environment.ProcessPath ?? process.MainModule?.FileName ?? "-");
            Add(items, "Application", "Working set", () => ConnectionLogEntry.FormatBytes(process.WorkingSet64));
            Add(items, "Application", "Binary folder", () => CoreConstants.Folder.GetVPNBinaryPath());
            Add(items, "Application", "Config folder", () => CoreConstants.Folder.GetConfigPath());
            Add(items, "Application", "Log folder", () => CoreConstants.Folder.GetLogPath());
            Add(items, "Application", "sing-box", () =>
            {
                var path = Path.Combine(CoreConstants.Folder.GetVPNBinaryPath(), CoreConstants.ExternalApp.ProxyConnectorTunExe);
                // The existence check comes first, so a missing binary reports the path that was
                // expected instead of whatever error the process helper would raise.
                if (!File.Exists(path))
                {
                    return "not found at " + path;
                }
                // Keeps only the first non-empty line of the version output; if there is none, the
                // path alone is shown.
                var line = Cli(path, "version").Split('\n', StringSplitOptions.RemoveEmptyEntries).FirstOrDefault()?.Trim();
                return string.IsNullOrEmpty(line) ? path : $"{line}  ({path})";
            });
            Add(items, "Application", "Connection", () =>
            {
                var serverState = stateManager.ServerState;
                // Node name and country are added only while a node is selected; otherwise only
                // the connection status is shown.
                return serverState.CurrentSelectedNode != null
                    ? $"{serverState.ConnectionStatus}  node: {serverState.CurrentSelectedNode.DisplayNameEn} [{serverState.CurrentSelectedNode.Country}]"
                    : serverState.ConnectionStatus.ToString();
            });
            // This row and the auto-reconnect row read the static States.AppState rather than the
            // injected state manager.
            Add(items, "Application", "Mode", () => States.AppState.IsTunEnabled ? "TUN" : "Proxy");
            Add(items, "Application", "Routing", () => stateManager.SettingState.Routing.ToString());
            // A null setting is shown as "(default)" rather than as "-".
            Add(items, "Application", "Auto reconnect", () => States.AppState.IsReconnectingEnabled?.ToString() ?? "(default)");
            // A store URL takes precedence over the configured primary URL; if both are null, a
            // placeholder is shown.
            Add(items, "Application", "Active gRPC URL", () => DeveloperModeStore.ActiveGrpcUrl ?? stateManager.SettingState.primaryUrl ?? "(no channel yet)");
        }

        private static void AddNetwork(List<DeviceInfoItem> items, IRegistryEditor registryEditor)
        {
            items.Add(DeviceInfoItem.Header("Network"));
            Add(items, "Network", "Host name", () =>
            {
                var properties = IPGlobalProperties.GetIPGlobalProperties();
                // Shows the fully qualified name, host plus "." plus domain, only when a domain is
                // set.
                return string.IsNullOrEmpty(properties.DomainName) ? properties.HostName : $"{properties.HostName}.{properties.DomainName}";
            });

            if (OperatingSystem.IsWindows())
            {
                Add(items, "Network", "System proxy", () =>
                {
                    var enabled = registryEditor.ReadRegistryValue("Software\\Microsoft\\Windows\\CurrentVersion\\Internet Settings", "ProxyEnable", "0");
                    var server = registryEditor.ReadRegistryValue("Software\\Microsoft\\Windows\\CurrentVersion\\Internet Settings", "ProxyServer", string.Empty);
                    var bypass = registryEditor.ReadRegistryValue("Software\\Microsoft\\Windows\\CurrentVersion\\Internet Settings", "ProxyOverride", string.Empty);
                    // Only the exact string "1" counts as enabled; any other value reports
                    // disabled and shows the last server text.
                    return enabled == "1"
                        ? $"enabled  {server}  bypass: {bypass}"
                        : $"disabled  (last server: {(string.IsNullOrEmpty(server) ? "-" : server)})";
                });
            }

            // This try covers only listing and sorting the interfaces; a failure while describing
            // a single interface is caught by Add and stays on that interface's row.
            try
            {
                // Loopback is skipped. Sorting descending on the Up test puts true first, so
                // active interfaces come before inactive ones, and each group is ordered by name.
                foreach (var nic in NetworkInterface.GetAllNetworkInterfaces()
                             .Where(i => i.NetworkInterfaceType != NetworkInterfaceType.Loopback)
                             .OrderByDescending(i => i.OperationalStatus == OperationalStatus.Up)
                             .ThenBy(i => i.Name))
                {
                    Add(items, "Network", nic.Name, () => DescribeInterface(nic));
                }
            }
            catch (Exception ex)
            {
                // If listing fails, this single row stands in for all the interface rows.
                items.Add(new DeviceInfoItem("Network", "Interfaces", "<error: " + ex.Message + ">"));
            }
        }

        /// <summary>
        /// Joins the interface's facts into one line. Status and type are always present; every
        /// other part is added only when it has content, so an idle adapter may show only those
        /// two.
        /// </summary>
        private static string DescribeInterface(NetworkInterface nic)
        {
            var props = nic.GetIPProperties();
            var parts = new List<string>
            {
                nic.OperationalStatus == OperationalStatus.Up ? "UP" : nic.OperationalStatus.ToString().ToUpperInvariant(),
                Enum.IsDefined(nic.NetworkInterfaceType) ? nic.NetworkInterfaceType.ToString() : $"Virtual ({(int)nic.NetworkInterfaceType})",
            };
            var ipv4 = props.UnicastAddresses
                .Where(a => a.Address.AddressFamily == AddressFamily.InterNetwork)
                .Select(a => $"{a.Address}/{a.PrefixLength}")
                .ToList();
            if (ipv4.Count > 0)
            {
                parts.Add("IPv4 " + string.Join(", ", ipv4));
            }
            // Link-local IPv6 addresses are left out, and the others are listed without prefix
            // lengths.
            var ipv6 = props.UnicastAddresses
                .Where(a => a.Address.AddressFamily == AddressFamily.InterNetworkV6 && !a.Address.IsIPv6LinkLocal)
                .Select(a => a.Address.ToString())
                .ToList();
            if (ipv6.Count > 0)
            {
                parts.Add("IPv6 " + string.Join(", ", ipv6));
            }
            var gateways = props.GatewayAddresses.Select(g => g.Address.ToString()).Where(g => g != "0.0.0.0").ToList();
            if (gateways.Count > 0)
            {
                parts.Add("GW " + string.Join(", ", gateways));
            }
            var dns = props.DnsAddresses.Select(d => d.ToString()).ToList();
            if (dns.Count > 0)
            {
                parts.Add("DNS " + string.Join(", ", dns));
            }
            // Speed is given in bits per second and is reported only for interfaces that are up;
            // integer division truncates, so 1,000,000,000 gives "1000 Mbps".
            if (nic.OperationalStatus == OperationalStatus.Up && nic.Speed > 0)
            {
                parts.Add($"{nic.Speed / 1_000_000} Mbps");
            }
            var mac = nic.GetPhysicalAddress().ToString();
            if (!string.IsNullOrEmpty(mac))
            {
                // Splits the bare hex string into two-character pairs joined by colons, so 12
                // characters become six pairs; an odd trailing character would be dropped by
                // Length / 2.
                parts.Add("MAC " + string.Join(":", Enumerable.Range(0, mac.Length / 2).Select(i => mac.Substring(i * 2, 2))));
            }
            // The description is added only when it differs from the name, using an exact
            // case-sensitive comparison, so the same text is not shown twice.
            if (!string.Equals(nic.Description, nic.Name, StringComparison.Ordinal))
            {
                parts.Add("(" + nic.Description + ")");
            }
            // Joins the parts with " · ", which has two spaces on each side.
            return string.Join("  ·  ", parts);
        }

        private static void Add(List<DeviceInfoItem> items, string section, string key, Func<string> probe)
        {
            string value;
            try
            {
                // The property pattern matches only a non-null string of length one or more, so
                // both null and "" become "-".
                value = probe() is { Length: > 0 } probed ? probed : "-";
            }
            catch (Exception ex)
            {
                // Any exception becomes this row's value, so the sections and rows after it are
                // still collected.
                value = "<error: " + ex.Message + ">";
            }
            items.Add(new DeviceInfoItem(section, key, value));
        }

        /// <summary>
        /// Blocks on the asynchronous helper and maps null output to an empty string, which Add
        /// then shows as "-".
        /// </summary>
        private static string Cli(string file, params string[] args)
        {
            var output = ProcessManager.GetCliWrapOutput(file, args).GetAwaiter().GetResult();
            return output?.Trim() ?? string.Empty;
        }

        private static string MacIoPlatformUuid()
        {
            // Takes the first output line that mentions IOPlatformUUID, for example a line of the
            // form "IOPlatformUUID" = "X".
            var line = Cli("ioreg", "-rd1", "-c", "IOPlatformExpertDevice")
                .Split('\n', StringSplitOptions.None)
                .FirstOrDefault(l => l.Contains("IOPlatformUUID"));
            var parts = line?.Split('=', StringSplitOptions.None);
            // The line must split into exactly two parts around "="; then whitespace and the
            // surrounding quotes are trimmed, leaving X. Any other shape gives an empty string.
            return parts is { Length: 2 } ? parts[1].Trim().Trim('"') : string.Empty;
        }

        private static string FormatDuration(TimeSpan duration)
        {
            // Under one day, only hours and minutes are shown, so 5,400,000 ms prints as "1h 30m";
            // from one day on, whole days lead.
            return duration.TotalDays >= 1
                ? $"{(int)duration.TotalDays}d {duration.Hours}h {duration.Minutes}m"
                : $"{(int)duration.TotalHours}h {duration.Minutes}m";
        }
    }
}
