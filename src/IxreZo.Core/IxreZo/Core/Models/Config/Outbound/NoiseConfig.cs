/*
 * Serialization model for one noise entry: type, type-dependent payload, millisecond delay and an
 * integer proxyProtocol.
 */
using System.Text.Json.Serialization;

namespace IxreZo.Core.Models.Config.Outbound;

public class NoiseConfig
{
    /// <summary>
    /// 噪声类型，字符串rand或str或base64。
    /// </summary>
    [JsonPropertyName("type")]
    public string? Type { get; set; }
    /// <summary>
    /// 噪声内容；格式取决于类型。
    /// </summary>
    [JsonPropertyName("packet")]
    public string? Packet { get; set; }
    /// <summary>
    /// 噪声延迟，单位为毫秒。
    /// </summary>
    [JsonPropertyName("delay")]
    public int Delay { get; set; }
    /// <summary>
    /// Has no initializer, so it stays 0 when the key is absent from the JSON.
    /// </summary>
    [JsonPropertyName("proxyProtocol")]
    public int ProxyProtocol { get; set; }
}
