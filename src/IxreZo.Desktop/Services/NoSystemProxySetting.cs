using System;
using IxreZo.Core.Proxies;

namespace IxreZo.Desktop.Services;

/// <summary>
/// The system proxy setting on platforms where the core has none (neither Windows nor macOS):
/// nothing is changed, so every call reports that the change did not take effect, and programs
/// reach the engine through its local proxy port directly.
/// </summary>
public class NoSystemProxySetting : IProxySetting
{
    public bool EnableProxy(string host, int port) => false;

    public bool EnableProxy(Uri uri) => false;

    public bool DisableProxy() => false;

    public bool SetProxy(string host, int port) => false;

    public bool ResetProxy() => false;
}
