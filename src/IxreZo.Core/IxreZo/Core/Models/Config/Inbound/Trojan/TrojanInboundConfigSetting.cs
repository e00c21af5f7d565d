/*
 * Inbound settings subtype for Trojan, with no fields beyond InboundConfigSetting.
 */
using IxreZo.Core.Models.Config.Inbound.Abstractions;

namespace IxreZo.Core.Models.Config.Inbound.Trojan;

public class TrojanInboundConfigSetting : InboundConfigSetting
{
}
