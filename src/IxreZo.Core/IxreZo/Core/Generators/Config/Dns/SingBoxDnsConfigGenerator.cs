/*
 * Produces the sing-box DNS section for a chosen server URI, with all four resolvers queried over
 * TCP. When the server is addressed by a host name, a rule sends lookups for that name to the
 * resolver tagged local_local, and every resolver detours through the direct outbound. When the
 * server is addressed by an IP literal, no rule is added and the detour and tag are left as empty
 * strings.
 */
using IxreZo.Core.Models.Config.Dns;

namespace IxreZo.Core.Generators.Config.Dns;

public class SingBoxDnsConfigGenerator : ISingBoxDnsConfigGenerator
{
    private readonly Uri _selectedServer;

    public SingBoxDnsConfigGenerator(Uri selectedServer)
    {
        _selectedServer = selectedServer ?? throw new ArgumentNullException(nameof(selectedServer));
    }

    public SingBoxDnsConfig Generate()
    {
        // CheckHostName returns Dns only for a name; an IPv4 or IPv6 host yields IPv4 or IPv6
        // instead, so domain stays empty.
        var domain = Uri.CheckHostName(_selectedServer.Host) == UriHostNameType.Dns ? _selectedServer.Host : string.Empty;
        var rules = new List<DnsRule>();
        if (!string.IsNullOrEmpty(domain))
        {
            // The rule's Server value equals the Tag given to the last resolver below, and that is
            // how lookups of the selected host are tied to that resolver.
            rules.Add(new DnsRule()
            {
                Domain = [domain],
                Server = "local_local"
            });
        }
        return new SingBoxDnsConfig()
        {
            Rules = rules,
            Servers = new List<DnsServer>()
            {
                new DnsServer()
                {
                    // When there is no domain, Detour is an empty string rather than null, so the
                    // WhenWritingNull serializer setting still writes it out.
                    Address = "tcp://1.1.1.1",
                    Detour = domain != string.Empty ? "direct" : string.Empty
                },
                new DnsServer()
                {
                    Address = "tcp://8.8.8.8",
                    Detour = domain != string.Empty ? "direct" : string.Empty
                },
                new DnsServer()
                {
                    Address = "tcp://8.8.4.4",
                    Detour = domain != string.Empty ? "direct" : string.Empty
                },
                new DnsServer()
                {
                    Address = "tcp://223.5.5.5",
                    Detour =  domain != string.Empty ? "direct" : string.Empty,
                    Tag= domain != string.Empty ? "local_local" : string.Empty
                }
            }
        };
    }
}
