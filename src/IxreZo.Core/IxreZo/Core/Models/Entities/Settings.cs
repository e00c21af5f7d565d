/*
 * Stores the user's app settings as one entity: routing, language, endpoint addresses, region,
 * reconnect and tun choices, a node snapshot id and optional sing-box tuning values. Load fills
 * the entity from an ISettingState, copying values across so the entity can be persisted as a
 * snapshot of that state. Nullable flags and numbers let an unset value stay apart from false or
 * zero.
 */
using SQLite;
using IxreZo.Core.Enums;
using IxreZo.Core.States;

namespace IxreZo.Core.Models.Entities
{
    public class Settings : BaseEntity
    {
        /// <summary>
        /// 路由选项
        /// </summary>
        public RoutingEnum Routing { set; get; }

        /// <summary>
        /// 语言
        /// </summary>
        public LanguageEnum Language { set; get; }

        /// <summary>
        /// 主域名
        /// </summary>
        public string primaryUrl { get; set; }

        /// <summary>
        /// Set in Load from ProductionBaseurls of the setting state; stagingbaseurls below is
        /// filled the same way from StagingBaseurls.
        /// </summary>
        public string productionbaseurls { get; set; }

        public string stagingbaseurls { get; set; }

        /// <summary>
        /// 线路链接选择
        /// </summary>
        public RegionEnum Region { get; set; }

        public string ExternalID { get; set; }

        /// <summary>
        /// 网络切换是否自动重连
        /// </summary>
        public bool? ReconnectSetting { get; set; }

        /// <summary>
        /// 节点连接检测URL
        /// </summary>
        public string ConnectivityCheckUrl { get; set; }

        /// <summary>
        /// 是否启用Tun模式
        /// null/false = VPN模式，true = 增强模式
        /// </summary>
        public bool? IsTunEnabled { get; set; }

        /// <summary>
        /// 节点配置快照ID，null = 使用内置配置，非null = 使用快照配置
        /// </summary>
        public string? NodeSnapshotId { get; set; }

        /// <summary>
        /// 高级设置（sing-box），null = 未设置
        /// </summary>
        public int? SingBoxUrlTestIntervalSeconds { get; set; }
        /// <summary>
        /// Like the interval above, a null tolerance means nothing was set, and Load passes it
        /// through unchanged rather than turning it into zero.
        /// </summary>
        public int? SingBoxUrlTestToleranceMs { get; set; }
        public string SingBoxPingUrlOversea { get; set; }
        public string SingBoxPingUrlDomestic { get; set; }
        public int? SingBoxDnsCacheCapacity { get; set; }
        public int? SingBoxTunMtu { get; set; }
        public bool? SingBoxSniffOverrideDestination { get; set; }
        public bool? SingBoxTunIpv6 { get; set; }
        public string SingBoxIpStrategy { get; set; }

        /// <summary>
        /// Copies values from the state field by field, overwriting every property assigned here,
        /// null included; NodeSnapshotId is not assigned, so whatever the entity already holds
        /// survives the call. Because names differ in casing on the two sides, a new setting needs
        /// its own line here.
        /// </summary>
        public void Load(ISettingState settingState)
        {
            Routing = settingState.Routing;
            Language = settingState.Language;
            primaryUrl = settingState.primaryUrl;
            Region = settingState.Region;
            productionbaseurls = settingState.ProductionBaseurls;
            stagingbaseurls = settingState.StagingBaseurls;
            ExternalID = settingState.ExternalID;
            ReconnectSetting = settingState.ReconnectSetting;
            ConnectivityCheckUrl = settingState.ConnectivityCheckUrl;
            IsTunEnabled = settingState.IsTunEnabled;
            SingBoxUrlTestIntervalSeconds = settingState.SingBoxUrlTestIntervalSeconds;
            SingBoxUrlTestToleranceMs = settingState.SingBoxUrlTestToleranceMs;
            SingBoxPingUrlOversea = settingState.SingBoxPingUrlOversea;
            SingBoxPingUrlDomestic = settingState.SingBoxPingUrlDomestic;
            SingBoxDnsCacheCapacity = settingState.SingBoxDnsCacheCapacity;
            SingBoxTunMtu = settingState.SingBoxTunMtu;
            SingBoxSniffOverrideDestination = settingState.SingBoxSniffOverrideDestination;
            SingBoxTunIpv6 = settingState.SingBoxTunIpv6;
            SingBoxIpStrategy = settingState.SingBoxIpStrategy;
        }
    }
}
