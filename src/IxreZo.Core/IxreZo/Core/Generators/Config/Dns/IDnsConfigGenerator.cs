/*
 * Generator contract that fixes the IConfigGenerator result to the Xray DnsConfig and adds no
 * members.
 */
using IxreZo.Core.Generators.Config.Abstractions;
using IxreZo.Core.Models.Config.Dns;

namespace IxreZo.Core.Generators.Config.Dns;

public interface IDnsConfigGenerator : IConfigGenerator<DnsConfig>
{
}
