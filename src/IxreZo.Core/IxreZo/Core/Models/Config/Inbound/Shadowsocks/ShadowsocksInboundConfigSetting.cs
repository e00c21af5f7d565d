/*
 * Inbound settings subtype for Shadowsocks, with no fields beyond InboundConfigSetting.
 */
using IxreZo.Core.Models.Config.Inbound.Abstractions;

namespace IxreZo.Core.Models.Config.Inbound.Shadowsocks;

public class ShadowsocksInboundConfigSetting : InboundConfigSetting
{
}
