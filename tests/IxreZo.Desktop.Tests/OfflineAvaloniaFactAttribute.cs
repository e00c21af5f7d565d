using System.Net.NetworkInformation;
using Xunit;
using Xunit.Sdk;

namespace IxreZo.Desktop.Tests;

/// <summary>
/// A headless test that runs only where the process has no network interface up but loopback
/// (inside a network namespace, e.g. <c>unshare -n</c>). The app's view models call the backend as
/// they are made, and when the saved backend doesn't answer the core tries its built-in addresses,
/// which a test must never reach.
/// </summary>
[XunitTestCaseDiscoverer("Avalonia.Headless.XUnit.AvaloniaUIFactDiscoverer", "Avalonia.Headless.XUnit")]
[AttributeUsage(AttributeTargets.Method)]
public class OfflineAvaloniaFactAttribute : FactAttribute
{
    public OfflineAvaloniaFactAttribute()
    {
        if (NetworkInterface.GetAllNetworkInterfaces().Any(n =>
                n.NetworkInterfaceType != NetworkInterfaceType.Loopback && n.OperationalStatus != OperationalStatus.Down))
        {
            Skip = "needs a network namespace with only loopback (see README)";
        }
    }
}
