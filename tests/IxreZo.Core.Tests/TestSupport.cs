using System.Net;
using System.Net.Sockets;
using IxreZo.Core.Options;
using IxreZo.Core.Proxies;
using Xunit;

namespace IxreZo.Core.Tests;

/// <summary>
/// Tests that open gui.db run one at a time, each on a config folder of its own.
/// </summary>
[CollectionDefinition("gui.db", DisableParallelization = true)]
public class GuiDbCollection
{
    /// <summary>
    /// DataContext resolves gui.db under the user's config folder; a fresh one keeps tests apart.
    /// </summary>
    public static void UseOwnConfigFolder() =>
        Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Directory.CreateTempSubdirectory("ixrezo-config").FullName);
}

internal sealed class TestAppSettings : IAppSettings
{
    public string AppId => "0";
    public string SourceId => "0";
    public string RsaPublicKey => "";
}

/// <summary>
/// Linux has no system-proxy implementation; none of the jobs using this touches the proxy.
/// </summary>
internal sealed class NoSystemProxy : IProxySetting
{
    public bool EnableProxy(string host, int port) => true;
    public bool EnableProxy(Uri uri) => true;
    public bool DisableProxy() => true;
    public bool SetProxy(string host, int port) => true;
    public bool ResetProxy() => true;
}

internal static class TestSupport
{
    /// <summary>A port on 127.0.0.1 that was free a moment ago.</summary>
    public static int FreePort()
    {
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        var port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        return port;
    }
}
