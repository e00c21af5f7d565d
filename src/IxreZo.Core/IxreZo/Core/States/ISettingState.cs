/*
 * User settings: routing, language, region, base URLs, external id, reconnect and TUN choices, a
 * connectivity URL and advanced sing-box values. Load fills them from a Settings entity.
 */
using IxreZo.Core.Enums;
using IxreZo.Core.Models.Entities;

namespace IxreZo.Core.States
{
    public interface ISettingState
    {
        RoutingEnum Routing { get; set; }
        LanguageEnum Language { get; set; }
        RegionEnum Region { get; set; }

        /// <summary>
        /// Kept apart from Language, so the first language and the current one can differ.
        /// </summary>
        LanguageEnum InitializedLanguage { get; set; }
        /// <summary>
        /// The name starts in lower case, unlike the other properties.
        /// </summary>
        string primaryUrl { get; set; }
        /// <summary>
        /// Production and staging base URLs are each held as one string.
        /// </summary>
        string ProductionBaseurls { set; get; }
        string StagingBaseurls { set; get; }
        string ExternalID { get; set; }
        /// <summary>
        /// ReconnectSetting and IsTunEnabled are nullable bools.
        /// </summary>
        bool? ReconnectSetting { get; set; }
        string ConnectivityCheckUrl { get; set; }
        bool? IsTunEnabled { get; set; }

        /// <summary>
        /// Advanced sing-box values; null (or blank) means not chosen yet, and the advanced
        /// settings page then seeds the remote or built-in default.
        /// </summary>
        int? SingBoxUrlTestIntervalSeconds { get; set; }
        int? SingBoxUrlTestToleranceMs { get; set; }
        /// <summary>
        /// The ping URLs and the IP strategy are strings; the other sing-box values are nullable
        /// ints or bools.
        /// </summary>
        string SingBoxPingUrlOversea { get; set; }
        string SingBoxPingUrlDomestic { get; set; }
        int? SingBoxDnsCacheCapacity { get; set; }
        int? SingBoxTunMtu { get; set; }
        bool? SingBoxSniffOverrideDestination { get; set; }
        bool? SingBoxTunIpv6 { get; set; }
        string SingBoxIpStrategy { get; set; }

        /// <summary>
        /// Load takes a Settings entity as its only source.
        /// </summary>
        void Load(Settings settings);
    }
}
