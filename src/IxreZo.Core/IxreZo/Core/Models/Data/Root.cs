using System.Text.Json.Serialization;

namespace IxreZo.Core.Models.Data;

/// <summary>
/// 顶层配置
/// </summary>
public class Root
{
    /// <summary>
    /// 节点分组列表
    /// </summary>
    [JsonPropertyName("groups")]
    public List<Group> Groups { get; set; } = [];

    /// <summary>
    /// 节点列表
    /// </summary>
    [JsonPropertyName("nodes")]
    public List<Nodes> Nodes { get; set; } = [];

    /// <summary>
    /// 服务器配置列表
    /// </summary>
    [JsonPropertyName("servers")]
    public List<Servers> Servers { get; set; } = [];
}
