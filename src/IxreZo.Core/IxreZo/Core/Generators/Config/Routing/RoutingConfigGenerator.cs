/*
 * Picks the Xray routing generator for the chosen mode, builds it fresh and returns its result:
 * Global gives the ads-only block rule and Rule adds the China and private direct rules. Any other
 * value throws NotImplementedException.
 */
using IxreZo.Core.Enums;
using IxreZo.Core.Models.Config.Routing;

namespace IxreZo.Core.Generators.Config.Routing;

public class RoutingConfigGenerator : IRoutingConfigGenerator
{
    private readonly RoutingEnum _routing;

    public RoutingConfigGenerator(RoutingEnum routing)
    {
        _routing = routing;
    }

    public RoutingConfig Generate()
    {

        return _routing switch
        {
            RoutingEnum.Global => new GlobalRoutingConfigGenerator().Generate(),
            RoutingEnum.Rule => new RuleBasedRoutingConfigGenerator().Generate(),
            _ => throw new NotImplementedException()
        };
    }
}
