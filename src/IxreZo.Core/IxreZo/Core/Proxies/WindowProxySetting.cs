using System;
using System.Collections.Generic;
using System.Linq;

#if WINDOWS
using Microsoft.Win32;
#endif

namespace IxreZo.Core.Proxies
{
    public class WindowProxySetting : IWindowProxySetting
    {
        private readonly Helpers.IRegistryEditor? _registryEditor;
        public WindowProxySetting(Helpers.IRegistryEditor registryEditor)
        {
            if (!OperatingSystem.IsWindows())
            {
                throw new InvalidOperationException("Not a Windows environment");
            }
            _registryEditor = registryEditor ?? throw new ArgumentNullException(nameof(registryEditor));
        }

        public const string RegistryPath = @"Software\Microsoft\Windows\CurrentVersion\Internet Settings";

        private readonly List<string> _privateIpAddresses = [
            "localhost",           // Localhost
            "127.*",              // Loopback (IPv4)
            "10.*",               // Private Class A
            "172.16.*", "172.17.*", "172.18.*", "172.19.*", "172.20.*", "172.21.*", "172.22.*", "172.23.*",
            "172.24.*", "172.25.*", "172.26.*", "172.27.*", "172.28.*", "172.29.*", "172.30.*", "172.31.*",  // Private Class B
            "192.168.*"           // Private Class C (IPv4)
        ];

        public bool EnableProxy(string host, int port)
        {
            var uriBuilder = new UriBuilder(host)
            {
                Port = port
            };
            return EnableProxy(uriBuilder.Uri);
        }

        public bool EnableProxy(Uri uri)
        {
            _registryEditor!.WriteRegistryValue(RegistryPath, "ProxyEnable", 1);
            _registryEditor.WriteRegistryValue(RegistryPath, "ProxyServer", uri.Authority);
            _registryEditor.WriteRegistryValue(RegistryPath, "ProxyOverride", string.Join(";", _privateIpAddresses) + ";<local>");
            return true;
        }

        public bool DisableProxy()
        {
            _registryEditor!.WriteRegistryValue(RegistryPath, "ProxyEnable", 0);
            return true;
        }

        public bool SetProxy(string host, int port) => EnableProxy(host, port);

        public bool ResetProxy() => DisableProxy();
    }

}
