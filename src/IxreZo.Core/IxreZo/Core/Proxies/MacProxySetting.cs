/*
 * Turns the macOS system proxy on and off by running the networksetup command-line tool against
 * each network service found to hold an IP address. The constructor rejects non-macOS hosts and
 * collects those services once, so a service that gains an address later is covered only by a new
 * instance. EnableProxy points the web, secure web and SOCKS proxies of each collected service at
 * one host and port. DisableProxy switches those three off again. SetProxy and ResetProxy simply
 * forward to the enable and disable methods.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace IxreZo.Core.Proxies
{
    public class MacProxySetting : IMacProxySetting
    {
        /// <summary>
        /// Holds the names of services that have an IP address. GetActiveWifiService fills it
        /// during construction, and both EnableProxy and DisableProxy iterate over it.
        /// </summary>
        private readonly List<string> _networkService = new();
        public MacProxySetting()
        {
            if (!OperatingSystem.IsMacOS())
            {
                throw new InvalidOperationException("Not a macOS environment");
            }
            // GetActiveWifiService adds to this same list and returns it, so the field keeps the
            // same instance.
            _networkService = GetActiveWifiService();
        }


        /// <summary>
        /// Builds a networksetup process with standard output redirected so the caller can read the
        /// tool's output. This initial argument string is discarded when SetArguments is later
        /// applied to the same StartInfo.
        /// </summary>
        private Process CreateNetworkSetupProcess(string arguments)
        {
            return new Process
            {
                StartInfo = new ProcessStartInfo
                {
                    FileName = "networksetup",
                    Arguments = arguments,
                    UseShellExecute = false,
                    RedirectStandardOutput = true,
                    CreateNoWindow = true
                }
            };
        }

        /// <summary>
        /// Clears both Arguments and ArgumentList before adding the new items, because
        /// Process.Start throws when both are set. ArgumentList quotes each item, so a service name
        /// containing spaces still reaches the tool as one argument.
        /// </summary>
        private static void SetArguments(ProcessStartInfo startInfo, params string[] arguments)
        {
            startInfo.Arguments = string.Empty;
            startInfo.ArgumentList.Clear();
            foreach (var argument in arguments)
            {
                startInfo.ArgumentList.Add(argument);
            }
        }

        /// <summary>
        /// Lists all services, then runs -getinfo for each one that is not marked disabled. A
        /// service is kept when its IP address line holds a value other than none.
        /// </summary>
        private List<string> GetActiveWifiService()
        {
            // Run networksetup to list all network services
            var process = CreateNetworkSetupProcess("-listallnetworkservices");
            process.Start();
            // Output is read to the end before WaitForExit, so a full stdout pipe cannot stall the
            // child process.
            var output = process.StandardOutput.ReadToEnd();
            // The listing begins with an explanatory line starting "An asterisk", and disabled
            // services are prefixed with '*'. The filter below skips both kinds of line.
            var lines = output.Split('\n', StringSplitOptions.RemoveEmptyEntries);
            process.WaitForExit();

            foreach (var line in lines)
            {
                if (!string.IsNullOrWhiteSpace(line) &&
                    !line.StartsWith("An asterisk") &&
                    !line.StartsWith("*"))
                {
                    // Check if the network service has an active IP address
                    SetArguments(process.StartInfo, "-getinfo", line.Trim());
                    process.Start();
                    var infoOutput = process.StandardOutput.ReadToEnd();
                    process.WaitForExit();

                    var infoLines = infoOutput.Split('\n');
                    foreach (var infoLine in infoLines)
                    {
                        if (infoLine.StartsWith("IP address:", StringComparison.OrdinalIgnoreCase))
                        {
                            var ipAddress = infoLine.Substring("IP address:".Length).Trim();
                            if (!string.IsNullOrEmpty(ipAddress) && !ipAddress.Equals("none", StringComparison.OrdinalIgnoreCase))
                            {
                                _networkService.Add(line.Trim());
                            }
                        }
                    }
                }
            }

            return _networkService;
        }

        public bool EnableProxy(string host, int port)
        {
            var uriBuilder = new UriBuilder(host)
            {
                Port = port
            };
            return EnableProxy(uriBuilder.Uri);
        }

        /// <summary>
        /// Runs three networksetup commands per service, setting the web, secure web and SOCKS
        /// proxies to the same host and port. Exit codes are not read, so true means every command
        /// started without an exception. Any exception returns false, and services handled before
        /// it keep their new settings.
        /// </summary>
        public bool EnableProxy(Uri uri)
        {
            try
            {
                foreach (var service in _networkService)
                {
                    var process = new Process
                    {
                        StartInfo = new ProcessStartInfo
                        {
                            FileName = "networksetup",
                            UseShellExecute = false,
                            RedirectStandardOutput = true,
                            CreateNoWindow = true
                        }
                    };
                    SetArguments(process.StartInfo, "-setwebproxy", service, uri.Host, uri.Port.ToString());
                    process.Start();
                    process.WaitForExit();

                    SetArguments(process.StartInfo, "-setsecurewebproxy", service, uri.Host, uri.Port.ToString());
                    process.Start();
                    process.WaitForExit();

                    SetArguments(process.StartInfo, "-setsocksfirewallproxy", service, uri.Host, uri.Port.ToString());
                    process.Start();
                    process.WaitForExit();
                }
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Switches the same three proxy kinds off for each service and leaves the stored host and
        /// port in place. The return value follows the same exception-only rule as EnableProxy.
        /// </summary>
        public bool DisableProxy()
        {
            try
            {
                foreach (var service in _networkService)
                {
                    var process = new Process
                    {
                        StartInfo = new ProcessStartInfo
                        {
                            FileName = "networksetup",
                            UseShellExecute = false,
                            RedirectStandardOutput = true,
                            CreateNoWindow = true
                        }
                    };
                    SetArguments(process.StartInfo, "-setwebproxystate", service, "off");
                    process.Start();
                    process.WaitForExit();

                    SetArguments(process.StartInfo, "-setsecurewebproxystate", service, "off");
                    process.Start();
                    process.WaitForExit();

                    SetArguments(process.StartInfo, "-setsocksfirewallproxystate", service, "off");
                    process.Start();
                    process.WaitForExit();
                }
                return true;
            }
            catch
            {
                return false;
            }
        }

        // Note: macOS doesn't use these Windows-specific methods, but we implement them for interface compatibility
        public bool SetProxy(string host, int port) => EnableProxy(host, port);
        public bool ResetProxy() => DisableProxy();

        private static readonly string[] NetworkHardwarePorts = new[]
        {
            "Wi-Fi", "Ethernet", "USB 10/100/1000 LAN", "USB-C To Lan",
            "Ethernet Adapter", "Lenovo USB-C to LAN", "Thunderbolt Bridge",
            "Thunderbolt 1", "Thunderbolt 2", "Thunderbolt 4"
        };
    }


}
