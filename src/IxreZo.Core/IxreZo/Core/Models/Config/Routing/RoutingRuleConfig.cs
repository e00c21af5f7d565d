/*
 * Two rule models. RoutingRuleConfig uses camelCase keys and defaults to type field with hybrid
 * matching. It starts every list and the attrs map empty, so callers can add to them without null
 * checks, and only Network is required. SingBoxRoutingRuleConfig uses snake_case keys and makes
 * every member nullable, so a matcher that was never set stays null instead of becoming an empty
 * list.
 */
using System;
using System.Collections.Generic;
using System.Text.Json.Serialization;
using IxreZo.Core.Models.Enums;

namespace IxreZo.Core.Models.Config.Routing;

/// <summary>
/// 通用的路由规则配置模型，用于表示路由规则
/// </summary>
public class RoutingRuleConfig
{
    /// <summary>
    /// 规则类型，固定为"field"
    /// </summary>
    [JsonPropertyName("type")]
    public string Type { get; set; } = "field";
    /// <summary>
    /// 域名匹配策略
    /// </summary>
    [JsonPropertyName("domainMatcher")]
    public string DomainMatcher { get; set; } = "hybrid";

    /// <summary>
    /// 目标端口范围
    /// </summary>
    [JsonPropertyName("port")]
    public string? Port { get; set; }

    /// <summary>
    /// 源端口范围
    /// </summary>
    [JsonPropertyName("sourcePort")]
    public string? SourcePort { get; set; }

    /// <summary>
    /// 网络类型
    /// </summary>
    [JsonPropertyName("network")]
    public required string Network { get; set; }

    /// <summary>
    /// 目标站点列表
    /// </summary>
    [JsonPropertyName("domain")]
    public List<string> Domains { get; set; } = new();

    /// <summary>
    /// IP地址列表
    /// </summary>
    [JsonPropertyName("ip")]
    public List<string> Ips { get; set; } = new();

    /// <summary>
    /// 源IP地址列表
    /// </summary>
    [JsonPropertyName("source")]
    public List<string> Sources { get; set; } = new();

    /// <summary>
    /// 允许通过的用户列表
    /// </summary>
    [JsonPropertyName("user")]
    public List<string> Users { get; set; } = new();
    /// <summary>
    /// Inbound Tag 列表
    /// </summary>
    [JsonPropertyName("inboundTag")]
    public List<string> InboundTags { get; set; } = new();

    /// <summary>
    /// 协议列表
    /// </summary>
    [JsonPropertyName("protocol")]
    public List<string> Protocols { get; set; } = new();

    /// <summary>
    /// 属性哈希表
    /// </summary>
    [JsonPropertyName("attrs")]
    public Dictionary<string, string> Attributes { get; set; } = new();

    /// <summary>
    /// 出站流量走向
    /// </summary>
    [JsonPropertyName("outboundTag")]
    public string? OutboundTag { get; set; }

    /// <summary>
    /// 负载均衡器标签
    /// </summary>
    [JsonPropertyName("balancerTag")]
    public string? BalancerTag { get; set; }
}

public class SingBoxRoutingRuleConfig
{
    [JsonPropertyName("inbound")]
    public List<string>? InBound { get; set; }
    /// <summary>
    /// 获取或设置出口
    /// </summary>
    [JsonPropertyName("outbound")]
    public string? OutBound { get; set; }

    [JsonPropertyName("domain")]
    public List<string>? Domain { get; set; }

    [JsonPropertyName("protocol")]
    public List<string>? Protocols { get; set; }

    [JsonPropertyName("type")]
    public string? Type { get; set; }
    /// <summary>
    /// Holds single destination ports as integers, for example 443, while ranges go in Port_range
    /// as strings.
    /// </summary>
    [JsonPropertyName("port")]
    public List<int>? Port { get; set; }

    /// <summary>
    /// Property names such as Process_Name mirror the snake_case keys, but the JSON attributes, not
    /// these names, decide what is written.
    /// </summary>
    [JsonPropertyName("process_name")]
    public List<string>? Process_Name { get; set; }

    /// <summary>
    /// Network is a list here, while RoutingRuleConfig.Network is one required string.
    /// </summary>
    [JsonPropertyName("network")]
    public List<string>? Network { get; set; }

    /// <summary>
    /// The nullable bool gives three states: null leaves the key unset, while true and false are
    /// explicit values.
    /// </summary>
    [JsonPropertyName("ip_is_private")]
    public bool? Ip_Is_Private { get; set; }
    /// <summary>
    /// Holds names as plain strings, and nothing in this class checks that they match entries of
    /// SingBoxRoutingConfig.RuleSets.
    /// </summary>
    [JsonPropertyName("rule_set")]
    public List<string>? Rule_set { get; set; }

    [JsonPropertyName("port_range")]
    public List<string>? Port_range { get; set; }

    [JsonPropertyName("ip_cidr")]
    public List<string>? Ip_cidr { get; set; }

    [JsonPropertyName("domain_keyword")]
    public List<string>? DomainKeyword { get; set; }

    [JsonPropertyName("domain_suffix")]
    public List<string>? DomainSuffix { get; set; }

    [JsonPropertyName("clash_mode")]
    public string? ClashMode { get; set; }

    [JsonPropertyName("action")]
    public string? Action { get; set; }

    /// <summary>
    /// Kept as a string rather than a number or TimeSpan, so it is written exactly as given.
    /// </summary>
    [JsonPropertyName("timeout")]
    public string? Timeout { get; set; }
}
