using System.Text.Json.Serialization;

namespace IxreZo.Core.Models.Config.Outbound;

/// <summary>
/// Multiplexing settings; -1 is the default for both concurrency limits.
/// </summary>
public class MuxConfig
{
    /// <summary>
    /// 控制传输是否进行多路复用。
    /// </summary>
    [JsonPropertyName("enabled")]
    public bool Enabled { get; set; } = false;

    /// <summary>
    /// 多路复用每一个 TCP 连接能够传输的 Xray-原生协议的子连接数量上限。注意：而不是同时连接服务端的数量上限。
    /// </summary>
    [JsonPropertyName("concurrency")]
    public int Concurrency { get; set; } = -1;

    /// <summary>
    /// 多路复用每一个 TCP 连接能够传输的 UDP 子连接数量上限。
    /// </summary>
    [JsonPropertyName("xudpConcurrency")]
    public int XUdpConcurrency { get; set; } = -1;

    /// <summary>
    /// reject : 直接丢弃 UDP/443 流量
    /// allow :  允许 UDP/443 流量通过多路复用
    /// skip :  不使用多路复用，直接通过默认网络出网
    /// </summary>
    [JsonPropertyName("xudpProxyUDP443")]
    public string XUdpProxyUdp443 { get; set; } = "reject";

}
