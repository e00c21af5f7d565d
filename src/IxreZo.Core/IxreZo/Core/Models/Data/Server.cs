using IxreZo.Core.Models.Toolbox.Latency;

namespace IxreZo.Core.Models.Data;

/// <summary>
/// One server of a node. Uri is its share link (vless://, xless://, trojan://, ss://), or a plain
/// URL when the server is only a latency target.
/// </summary>
public class Server
{
    public Server()
    {
    }

    public Server(Uri uri)
    {
        Uri = uri;
    }

    public Uri Uri { get; set; }

    /// <summary>
    /// Becomes the sing-box outbound tag, so it must be unique within a node.
    /// </summary>
    public string Identifier { get; set; }

    public string Name { get; set; }

    public string Host { get; set; }

    public int Port { get; set; }

    public string Country { get; set; }

    public bool ShowSVIP { get; set; }

    public ServerLatency ServerLatency { get; set; }

    /// <summary>
    /// Filled by the speed-test generators; never null, since they write into it.
    /// </summary>
    public ServerRouting Routing { get; set; } = new();
}

/// <summary>
/// The speed-test wiring of one server: its own inbound tags and port, and its outbound tag.
/// </summary>
public class ServerRouting
{
    public List<string> InboundTags { get; set; } = new();

    public string OutboundTag { get; set; }

    public int AssignedInboundPort { get; set; }

    public int AssignedOutboundPort { get; set; }
}
