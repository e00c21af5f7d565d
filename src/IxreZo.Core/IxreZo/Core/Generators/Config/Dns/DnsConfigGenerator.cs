/*
 * Produces the Xray DNS section for a chosen server URI. It holds a static host entry, three fixed
 * resolvers used by default, and a fourth resolver restricted to the selected server's host name.
 */
using IxreZo.Core.Models.Config.Dns;

namespace IxreZo.Core.Generators.Config.Dns;

public class DnsConfigGenerator : IDnsConfigGenerator
{
    private readonly Uri _selectedServer;

    public DnsConfigGenerator(Uri selectedServer)
    {
        // The URI is required because Generate reads its Host, so a null value fails here at
        // construction rather than later.
        _selectedServer = selectedServer ?? throw new ArgumentNullException(nameof(selectedServer));
    }

    public DnsConfig Generate()
    {
        return new DnsConfig()
        {
            Hosts = new Dictionary<string, List<string>>()
            {
                { "dns.google", ["8.8.8.8", "8.8.4.4"] }
            },
            Servers =
            [
                "1.1.1.1",
                "8.8.8.8",
                "8.8.4.4",
                new DnsServerConfig()
                {
                    Address = "223.5.5.5",
                    Domains = [_selectedServer.Host]
                }
            ]
        };
    }
}
