/*
 * Inbound settings subtype for VLess, with no fields beyond InboundConfigSetting.
 */
using IxreZo.Core.Models.Config.Inbound.Abstractions;

namespace IxreZo.Core.Models.Config.Inbound.VLess;

public class VLessInboundConfigSetting : InboundConfigSetting
{
}
