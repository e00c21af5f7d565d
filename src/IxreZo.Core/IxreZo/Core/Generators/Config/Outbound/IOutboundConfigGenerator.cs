/*
 * Generator contract that yields a List of OutboundConfig, the type of the Xray outbounds section.
 */
using IxreZo.Core.Generators.Config.Abstractions;
using IxreZo.Core.Models.Config.Outbound;

namespace IxreZo.Core.Generators.Config.Outbound;

public interface IOutboundConfigGenerator : IConfigGenerator<List<OutboundConfig>>
{
}
