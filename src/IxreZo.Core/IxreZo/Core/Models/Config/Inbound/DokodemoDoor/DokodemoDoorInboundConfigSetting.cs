/*
 * Inbound settings subtype for DokodemoDoor, with no fields beyond InboundConfigSetting.
 */
using IxreZo.Core.Models.Config.Inbound.Abstractions;

namespace IxreZo.Core.Models.Config.Inbound.DokodemoDoor;

public class DokodemoDoorInboundConfigSetting : InboundConfigSetting
{
}
