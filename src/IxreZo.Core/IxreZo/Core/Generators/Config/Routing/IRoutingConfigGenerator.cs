/*
 * Generator contract fixed to RoutingConfig, the type of the Xray routing section.
 */
using IxreZo.Core.Generators.Config.Abstractions;
using IxreZo.Core.Models.Config.Routing;

namespace IxreZo.Core.Generators.Config.Routing;

public interface IRoutingConfigGenerator : IConfigGenerator<RoutingConfig>
{
}
