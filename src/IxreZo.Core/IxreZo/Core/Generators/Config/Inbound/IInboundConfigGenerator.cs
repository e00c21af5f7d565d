/*
 * Generator contract that yields a List of InboundConfig, one entry per Xray inbound listener.
 */
using IxreZo.Core.Generators.Config.Abstractions;
using IxreZo.Core.Models.Config.Inbound;

namespace IxreZo.Core.Generators.Config.Inbound;

public interface IInboundConfigGenerator : IConfigGenerator<List<InboundConfig>>
{
}
