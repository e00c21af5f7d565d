/*
 * Holds the app's fixed settings as nested static classes: local ports, remote endpoints, geo data
 * files with their download sources, executable names, per-OS folder locations, scheme and brand
 * maps, credential key names and outbound tags. The folder helpers create each directory they
 * return, so callers always get a path that exists, and ConfigFile.GetFilePath builds on
 * GetVPNBinaryPath in the same way. Inbound format resolvers read Ports.InboundPorts and
 * Urls.Loopback as their defaults. Several members are mutable statics, such as the settable
 * ConfigFile properties and the public dictionaries, so a change made anywhere is seen everywhere
 * in the process.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using IxreZo.Core.Enums;

namespace IxreZo.Core.Constants
{
    public static class CoreConstants
    {
        public enum EnvironmentTypeEnum
        {
            Development,
            Staging,
            Production
        }
        
        public static class Ports
        {
            /// <summary>
            /// This port sits above the 11800–11807 inbound range below, so it does not clash with
            /// any listener in InboundPorts.
            /// </summary>
            public const int SpeedTestStartingPort = 11830;
            public const int SingBoxApiPort = 9090;
            
            /// <summary>
            /// Gives one local listening port per inbound protocol, from 11800 for DokodemoDoor up
            /// to 11807 for Wireguard. BaseInboundProtocolFormat.ResolvePort reads this map when no
            /// custom port is passed, so a protocol missing here makes that call throw
            /// KeyNotFoundException.
            /// </summary>
            public static Dictionary<InboundProtocolEnum, int> InboundPorts = new()
            {
                { InboundProtocolEnum.DokodemoDoor, 11800 },
                { InboundProtocolEnum.Http, 11801 },
                { InboundProtocolEnum.Shadowsocks, 11802 },
                { InboundProtocolEnum.Socks, 11803 },
                { InboundProtocolEnum.Trojan, 11804 },
                { InboundProtocolEnum.Vless, 11805 },
                { InboundProtocolEnum.Vmess, 11806 },
                { InboundProtocolEnum.Wireguard, 11807 }
            };
        }

        public static class Urls
        {
            public const string CloudflareSpeedTest = "https://speed.cloudflare.com/__down?bytes=102400000";
            public const string DelayTest = "https://www.google.com/generate_204";
            /// <summary>
            /// Inbound formats listen on this address by default through ResolveListeningIp.
            /// </summary>
            public const string Loopback = "127.0.0.1";
            public const string Host = "api.service.example";
            public const string UserAgent = "IxreZo";

            /// <summary>
            /// Holds eight production endpoints that reach the API by IP on port 443; StagingUrl
            /// holds the single staging endpoint.
            /// </summary>
            public static readonly List<string> ProductionUrls = [
                "https://203.0.113.1:443",
                "https://203.0.113.2:443",
                "https://203.0.113.3:443",
                "https://203.0.113.4:443",
                "https://203.0.113.5:443",
                "https://203.0.113.6:443",
                "https://203.0.113.7:443",
                "https://203.0.113.8:443"
            ];

            public static readonly List<string> StagingUrl = ["https://staging-api.service.example"];
        }

        public static class FileData
        {
            // geoip
            public static ConfigFile GeoIp { get; set; } = new("geoip.dat", "https://download.files.example/geosite/geoip.dat");
            /// <summary>
            /// Each entry pairs a local file name with its download source. The properties are
            /// settable, so a replaced entry is seen by every later reader.
            /// </summary>
            public static ConfigFile GeoSite { get; set; } = new("geosite.dat", "https://download.files.example/geosite/geosite.dat");
            public static ConfigFile GeoSiteCN { get; set; } = new("geosite-cn.srs", "https://download.files.example/geosite/geosite-cn.srs");
            public static ConfigFile GeoSitePrivate { get; set; } = new("geosite-private.srs", "https://download.files.example/geosite/geosite-private.srs");
            public static ConfigFile GeoIpCN { get; set; } = new("geoip-cn.srs", "https://download.files.example/geosite/geoip-cn.srs");
            public static ConfigFile GeoIpPrivate { get; set; } = new("geoip-private.srs", "https://download.files.example/geosite/geoip-private.srs");
            public static ConfigFile GeoSiteAds { get; set; } = new("geosite-category-ads-all.srs", "https://download.files.example/geosite/geosite-category-ads-all.srs");
            public static ConfigFile GeoSiteGoogle { get; set; } = new("geosite-google.srs", "https://download.files.example/geosite/geosite-google.srs");
            public static ConfigFile GeoSitePayment { get; set; } = new("geosite-payment.srs", "https://download.mirror.example/singbox/geosite-payment.srs");
        }
        
        /// <summary>
        /// Primary-constructor class: the name and url arguments seed the settable Name and Url
        /// properties.
        /// </summary>
        public class ConfigFile(string name, string url)
        {
            public string Name { get; set; } = name;
            public string Url { get; set; } = url;
            /// <summary>
            /// Resolves to the file inside bin/vpn under the platform base folder; for example,
            /// Name geoip.dat gives &lt;base&gt;/bin/vpn/geoip.dat. The vpn folder is created as a
            /// side effect if it is absent.
            /// </summary>
            public string GetFilePath() => Path.Combine(CoreConstants.Folder.GetVPNBinaryPath(), Name);
        }
        
        public static class ExternalApp
        {
            // proxy connector
            public static string ProxyConnectorExe => RuntimeInformation.IsOSPlatform(OSPlatform.Windows) ? "vpn-service.exe" : RuntimeInformation.OSArchitecture != Architecture.Arm64 ? "vpn-service-x64" : "vpn-service";
            /// <summary>
            /// On Windows this is the .exe name. Elsewhere the process architecture picks the plain
            /// name for Arm64 and the -x64 name for anything else, whereas ProxyConnectorExe tests
            /// OSArchitecture instead.
            /// </summary>
            public static string ProxyConnectorTunExe => RuntimeInformation.IsOSPlatform(OSPlatform.Windows) ? "tun-service.exe":RuntimeInformation.ProcessArchitecture == Architecture.Arm64 ? "tun-service" : "tun-service-x64";
            
            // Tun related
            public const string TunIpAddress = "172.18.0.1/30";
            public const string TunIpv6Address = "2001:0470:f9da:fdfa::1/64";
            /// <summary>
            /// Gives utun99 on Windows and null on every other OS.
            /// </summary>
            public static string TunInterfaceName => OperatingSystem.IsWindows() ? "utun99" : null;
        }

        // folders
        public static class Folder
        {
            /// <summary>
            /// On macOS the watcher folder sits under the app's base directory; elsewhere it sits
            /// under the process's current directory, so on those systems the result depends on
            /// where the app was started. Directory.CreateDirectory makes the folder if it is
            /// missing and returns the existing one otherwise, and FullName gives the absolute
            /// path.
            /// </summary>
            public static string GetWatcherPath()
            {
                var folderPath = RuntimeInformation.IsOSPlatform(OSPlatform.OSX)
                    ? AppContext.BaseDirectory
                    : Directory.GetCurrentDirectory();
                
                return Directory.CreateDirectory(Path.Combine(folderPath,"watcher")).FullName;
            }
            
            // for main app
            public static string GetVPNBinaryPath() => GetBinaryPath("vpn");

            /// <summary>
            /// Uses the same base choice as GetWatcherPath, with bin/&lt;folderName&gt; appended;
            /// for example, "vpn" yields &lt;base&gt;/bin/vpn, created if missing.
            /// </summary>
            public static string GetBinaryPath(string folderName)
            {
                var folderPath = RuntimeInformation.IsOSPlatform(OSPlatform.OSX)
                    ? AppContext.BaseDirectory
                    : Directory.GetCurrentDirectory();

                return Directory.CreateDirectory(Path.Combine(folderPath,"bin",folderName)).FullName;
            }
            public static string GetConfigPath() => GetFolderPath("configs");
            public static string GetLogPath() => GetFolderPath("logs");
            
            
            /// <summary>
            /// Roots per-user data under the roaming application data folder, in a folder named
            /// from the entry assembly. With entry assembly IxreZo.App, Split keeps IxreZo and
            /// Replace finds no Lite, so GetLogPath gives &lt;AppData&gt;/IxreZo Lite/logs. An
            /// assembly named IxreZoLite.App also gives IxreZo Lite, because the Replace stops Lite
            /// from appearing twice.
            /// </summary>
            public static string GetFolderPath(string folder)
            {
                // For an entry assembly named "IxreZo.App" this gives "VPN Lite"; with no entry
                // assembly it gives " Lite".
                var appName = (Assembly.GetEntryAssembly()?.GetName().Name ?? string.Empty).Split(".")[0].Replace("Lite", "") + " Lite";
                
                var folderPath = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData); // C:\Users\username\AppData\Roaming
                // Creates both the app folder and the subfolder in one call if they don't exist.
                return Directory.CreateDirectory(Path.Combine(folderPath, appName, folder)).FullName;
            }
        }

        public static class Protocols
        {
            /// <summary>
            /// Maps URI scheme text to SchemeTypeEnum. The dictionary uses the default ordinal
            /// string comparer, so lookups are case-sensitive: for example, SS finds nothing.
            /// </summary>
            public static Dictionary<string, SchemeTypeEnum> SchemeDictionary = new()
            {
                { "ss", SchemeTypeEnum.Shadowsocks },
                { "trojan", SchemeTypeEnum.Trojan },
                { "vless", SchemeTypeEnum.Vless },
                { "xless", SchemeTypeEnum.Xless },
                { "https", SchemeTypeEnum.Https },
                { "http", SchemeTypeEnum.Http },
            };
        }
        
        public static class Brand
        {
            /// <summary>
            /// Maps brand keys to brand names; only the keys "0" and "3" are present.
            /// </summary>
            public static Dictionary<string, string> BrandMap = new()
            {
                { "0", "Vpn" },
                { "3", "Pure" }
            };
        }

        public static class Credentials
        {
            /// <summary>
            /// Windows key names join the brand and the field with a slash, so brand Vpn gives
            /// Vpn/Access-Token. The MacOS set below uses a dot instead, and has ExternalId where
            /// this set has Email.
            /// </summary>
            public static class Windows
            {
                public static string AccessToken(string brand) => brand + "/Access-Token";
                public static string ExternalToken(string brand) => brand + "/External-Token";
                public static string Email(string brand) => brand + "/Email";
            }
            
            public static class MacOS
            {
                public static string AccessToken(string brand) => brand + ".AccessToken";
                public static string ExternalToken(string brand) => brand + ".ExternalToken";
                public static string ExternalId(string brand) => brand + ".ExternalId";
            }
        }

        /// <summary>
        /// SingBoxDnsConfigGenerator uses the literal "direct" as a resolver detour, which matches
        /// Direct here.
        /// </summary>
        public static class Tags
        {
            public static class Outbound
            {
                public const string Proxy = "proxy";
                public const string Direct = "direct";
                public const string Block = "block";
            }
        }
    }
}
