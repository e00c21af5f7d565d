/*
 * Runs share links and node lists through the Xray and sing-box config generators and checks
 * fields in the JSON they produce. Shared links cover four schemes (vless with reality, xless over
 * ws, trojan and shadowsocks). NewStateManager gives each generator a user token, a routing mode
 * and one backend URL. Some tests use the whole-config sing-box generators (proxy and tun). Others
 * chain single generators through ConfigBuilder. The assertions trace values from a link or from
 * the state into inbounds, outbounds, DNS and route rules.
 */
using System.Text.Json.Nodes;
using IxreZo.Core.Data;
using IxreZo.Core.Enums;
using IxreZo.Core.Generators.Config;
using IxreZo.Core.Generators.Config.Builder;
using IxreZo.Core.Generators.Config.Dns;
using IxreZo.Core.Generators.Config.Inbound;
using IxreZo.Core.Generators.Config.Logging;
using IxreZo.Core.Generators.Config.Outbound;
using IxreZo.Core.Generators.Config.Routing;
using IxreZo.Core.Helpers;
using IxreZo.Core.Managers;
using IxreZo.Core.Models.Data;
using IxreZo.Core.States;
using Xunit;

namespace IxreZo.Core.Tests;

/// <summary>
/// Share links and node lists through the config generators, checked on the JSON the engines read.
/// </summary>
public class ConfigGeneratorTests
{
    /// <summary>
    /// Acts as the user's external token; the reality outbound's uuid below is this value in UUID
    /// form, not the uuid written in the link.
    /// </summary>
    private const string Token = "0123456789abcdef0123456789abcdef";
    private const string Vless = "vless://11111111-2222-3333-4444-555555555555@127.0.0.1:443?security=reality&type=tcp&flow=xtls-rprx-vision&sni=www.example.com&pbk=PUBKEY&sid=ab12&fp=firefox";
    private const string Xless = "xless://11111111-2222-3333-4444-555555555555@127.0.0.2:443?security=tls&type=ws&host=cdn.example.com";
    private const string Trojan = "trojan://secret@127.0.0.3:443?peer=t.example.com&allowInsecure=1";
    // "aes-256-gcm:pass" in unpadded base64.
    private const string Shadowsocks = "ss://YWVzLTI1Ni1nY206cGFzcw@127.0.0.4:8388";

    private static StateManager NewStateManager(RoutingEnum routing)
    {
        var stateManager = new StateManager(new ServerState(), new AppState(null, new RegistryEditor()), new UserState(), new SettingState(), new DataContext());
        stateManager.SettingState.Routing = routing;
        stateManager.SettingState.ProductionBaseurls = "[\"https://127.0.0.9:8443\"]";
        stateManager.SettingState.ConnectivityCheckUrl = null;
        stateManager.UserState.SetUser(new User { ExternalToken = Token });
        return stateManager;
    }

    /// <summary>
    /// Servers are tagged "{country}-{index}" in link order, so NewNode("us", four links) gives
    /// us-0 to us-3.
    /// </summary>
    private static Node NewNode(string country, params string[] links) => new()
    {
        Country = country,
        Servers = links.Select((link, i) => new Server(new Uri(link)) { Identifier = $"{country}-{i}" }).ToList()
    };

    /// <summary>
    /// First throws when no element matches, so a missing tag fails the test right there.
    /// </summary>
    private static JsonNode Find(JsonNode array, string key, string value) =>
        array.AsArray().First(n => (string)n[key] == value);

    [Fact]
    public void ProxyConfig_RuleMode_GroupsEveryServerBehindSelector()
    {
        var json = JsonNode.Parse(new SingBoxProxyConfigGenerator(NewNode("us", Vless, Xless, Trojan, Shadowsocks), NewStateManager(RoutingEnum.Rule)).Generate());

        var socks = Find(json["inbounds"], "tag", "socks");
        // The sing-box socks inbound listens on 11803 and the http inbound listens on 11801.
        Assert.Equal(11803, (int)socks["listen_port"]);
        // In proxy mode the socks inbound has no auto_route setting; only the tun inbound turns it
        // on.
        Assert.Null(socks["auto_route"]);
        Assert.Equal(11801, (int)Find(json["inbounds"], "tag", "http")["listen_port"]);

        var urltest = Find(json["outbounds"], "tag", "urltest");
        // The urltest group lists every server tag in link order.
        Assert.Equal(new[] { "us-0", "us-1", "us-2", "us-3" }, urltest["outbounds"].AsArray().Select(n => (string)n));
        var reality = Find(json["outbounds"], "tag", "us-0");
        Assert.Equal("xless", (string)reality["type"]);
        // The uuid comes from Token split into the 8-4-4-4-12 UUID layout, so the link's own uuid
        // (all ones and twos) is not used.
        Assert.Equal("01234567-89ab-cdef-0123-456789abcdef", (string)reality["uuid"]);
        Assert.Equal("PUBKEY", (string)reality["tls"]["reality"]["public_key"]);
        // A tcp link gets no transport block, while the ws link below gets one of type "ws".
        Assert.Null(reality["transport"]);
        Assert.Equal("ws", (string)Find(json["outbounds"], "tag", "us-1")["transport"]["type"]);

        // In rule mode, unmatched traffic goes to the selector, and the google rule set is also
        // sent to the selector.
        Assert.Equal("selector", (string)json["route"]["final"]);
        Assert.Contains(json["route"]["rules"].AsArray(), r => (string)r["outbound"] == "selector" && (string)r["rule_set"]?[0] == "geosite-google");
        Assert.Contains(json["route"]["rule_set"].AsArray(), r => (string)r["tag"] == "geosite-cn");
        Assert.Equal("127.0.0.1:9090", (string)json["experimental"]["clash_api"]["external_controller"]);
    }

    [Fact]
    public void TunConfig_GlobalMode_AddsTunInboundAndNoCnRules()
    {
        var json = JsonNode.Parse(new SingBoxTunConfigGenerator(NewNode("jp", Xless), NewStateManager(RoutingEnum.Global)).Generate());

        var tun = Find(json["inbounds"], "tag", "tun-in");
        Assert.Equal("tun", (string)tun["type"]);
        Assert.True((bool)tun["auto_route"]);
        // The tun inbound sets an MTU of 1400, but the http inbound is given none.
        Assert.Equal(1400, (int)tun["mtu"]);
        Assert.Equal("127.0.0.9/32", (string)tun["route_exclude_address"][0]);
        Assert.Null(Find(json["inbounds"], "tag", "http")["mtu"]);

        Assert.Equal("jp-0", (string)Find(json["outbounds"], "tag", "urltest")["outbounds"][0]);
        // Global mode leaves out the cn rule set and every DNS rule that refers to a rule set.
        Assert.DoesNotContain(json["route"]["rule_set"].AsArray(), r => (string)r["tag"] == "geosite-cn");
        Assert.DoesNotContain(json["dns"]["rules"].AsArray(), r => r["rule_set"] != null);
        Assert.Contains(json["route"]["rules"].AsArray(), r => (string)r["outbound"] == "direct" && (string)r["ip_cidr"]?[0] == "127.0.0.9");
    }

    [Fact]
    public void SpeedTestConfig_GivesEachServerItsOwnInboundPortAndRoute()
    {
        // The servers come straight from links with no Identifier, so their tags come from ports
        // and not from names.
        var servers = new[] { Vless, Trojan, Shadowsocks }.Select(link => new Server(new Uri(link))).ToList();

        var json = JsonNode.Parse(ConfigBuilder.Create()
            .ConfigureInbound(new SpeedTestInboundConfigGenerator([], servers))
            .ConfigureOutbound(new SpeedTestOutboundConfigGenerator(servers))
            .ConfigureRouting(new SpeedTestRoutingConfigGenerator(servers))
            .BuildJson());

        for (var i = 0; i < servers.Count; i++)
        {
            // Server i gets port 11830 + i. For example, i = 2 gives 11832, inbound tag http11832,
            // outbound tag proxy11832, and the routing rule at index 2.
            var port = 11830 + i;
            // The inbound generator writes the port it gives each server back into that server's
            // Routing.AssignedInboundPort.
            Assert.Equal(port, servers[i].Routing.AssignedInboundPort);
            Assert.Equal(port, (int)Find(json["inbounds"], "tag", $"http{port}")["port"]);
            var rule = json["routing"]["rules"][i];
            Assert.Equal($"http{port}", (string)rule["inboundTag"][0]);
            Assert.Equal($"proxy{port}", (string)rule["outboundTag"]);
        }
        // The vless user has encryption "none", and the reality shortId is the link's sid value.
        Assert.Equal("none", (string)Find(json["outbounds"], "tag", "proxy11830")["settings"]["vnext"][0]["users"][0]["encryption"]);
        Assert.Equal("ab12", (string)Find(json["outbounds"], "tag", "proxy11830")["streamSettings"]["realitySettings"]["shortId"]);
        // The trojan password is the link's user info, and the shadowsocks method is read from its
        // base64 user info.
        Assert.Equal("secret", (string)Find(json["outbounds"], "tag", "proxy11831")["settings"]["servers"][0]["password"]);
        Assert.Equal("aes-256-gcm", (string)Find(json["outbounds"], "tag", "proxy11832")["settings"]["servers"][0]["method"]);
    }

    [Fact]
    public void XrayConfig_FromLink_HasInboundsProxyDnsAndRules()
    {
        var uri = new Uri(Trojan);
        var json = JsonNode.Parse(ConfigBuilder.Create()
            .ConfigureLog(new LoggingConfigGenerator())
            .ConfigureInbound(new InboundConfigGenerator([InboundProtocolEnum.Http, InboundProtocolEnum.Socks]))
            .ConfigureOutbound(new OutboundConfigGenerator(uri))
            .ConfigureDns(new DnsConfigGenerator(uri))
            .ConfigureRouting(new RoutingConfigGenerator(RoutingEnum.Rule))
            .BuildJson());

        // The Xray log level is warning, and the socks inbound needs no auth.
        Assert.Equal("warning", (string)json["log"]["loglevel"]);
        Assert.Equal(11801, (int)Find(json["inbounds"], "tag", "http")["port"]);
        Assert.Equal("noauth", (string)Find(json["inbounds"], "tag", "socks")["settings"]["auth"]);
        // The single outbound from a link is the first element and is tagged "proxy".
        var proxy = json["outbounds"][0];
        Assert.Equal("proxy", (string)proxy["tag"]);
        Assert.Equal("trojan", (string)proxy["protocol"]);
        Assert.Equal("127.0.0.3", (string)proxy["settings"]["servers"][0]["address"]);
        // The trojan link's peer parameter becomes the TLS server name.
        Assert.Equal("t.example.com", (string)proxy["streamSettings"]["tlsSettings"]["serverName"]);
        // The fourth DNS server lists the proxy's own address as its domain.
        Assert.Equal("127.0.0.3", (string)json["dns"]["servers"][3]["domains"][0]);
        // Rule mode sends geoip:cn directly rather than through the proxy.
        Assert.Contains(json["routing"]["rules"].AsArray(), r => (string)r["ip"]?[0] == "geoip:cn" && (string)r["outboundTag"] == "direct");
    }

    [Fact]
    public void SingBoxConfig_ShadowsocksLink_RuleRoutesReachTheProxyOutbound()
    {
        var uri = new Uri(Shadowsocks);
        var json = JsonNode.Parse(ConfigBuilder.Create()
            .ConfigureSingBoxLog(new SingBoxLoggingConfigGenerator())
            .ConfigureSingBoxInbound(new SingBoxInboundConfigGenerator([InboundProtocolEnum.Http]))
            .ConfigureSingBoxOutbound(new SingBoxOutboundConfigGenerator(uri))
            .ConfigureSingBoxDns(new SingBoxDnsConfigGenerator(uri))
            .ConfigureSingBoxRouting(new SingBoxRoutingConfigGenerator(RoutingEnum.Rule, NewStateManager(RoutingEnum.Rule)))
            .BuildSingBoxJson());

        var tags = json["outbounds"].AsArray().Select(o => (string)o["tag"]).ToList();
        // Every route rule that names an outbound must name a tag that exists among the outbounds.
        Assert.All(json["route"]["rules"].AsArray().Where(r => r["outbound"] != null), r => Assert.Contains((string)r["outbound"], tags));
        // The sing-box outbound built from one link is tagged proxy11830.
        Assert.Equal("shadowsocks", (string)Find(json["outbounds"], "tag", "proxy11830")["type"]);

        // The link format also allows URL-safe base64 and plain percent-encoded user info.
        Assert.Equal("pass?>", new SingBoxOutboundConfigGenerator(new Uri("ss://YWVzLTI1Ni1nY206cGFzcz8-@127.0.0.4:8388")).Generate()[0].Password);
        // A percent-encoded "+" in plain user info becomes a literal "+" in the password.
        Assert.Equal("pa+ss", new SingBoxOutboundConfigGenerator(new Uri("ss://aes-256-gcm:pa%2Bss@127.0.0.4:8388")).Generate()[0].Password);
    }

    [Fact]
    public void MalformedLinks_AreRejected()
    {
        // User info that is not valid base64 and has no method:password form makes the Xray
        // generator throw FormatException.
        Assert.Throws<FormatException>(() => new OutboundConfigGenerator(new Uri("ss://bad*info@127.0.0.4:8388")).Generate());
        // The sing-box generator throws KeyNotFoundException for the wireguard scheme, which none
        // of the links above use.
        Assert.Throws<KeyNotFoundException>(() => new SingBoxOutboundConfigGenerator(new Uri("wireguard://key@127.0.0.5:51820")).Generate());
    }
}
