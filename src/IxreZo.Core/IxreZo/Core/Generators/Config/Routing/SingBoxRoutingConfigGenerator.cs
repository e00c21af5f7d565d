/*
 * Picks the sing-box routing generator for the chosen mode and passes on the state manager that
 * both need to read the environment's base URLs. Global gives the ads-only set, and Rule adds
 * China, private and Google rule sets. Any other value throws NotImplementedException.
 */
using IxreZo.Core.Enums;
using IxreZo.Core.Managers;
using IxreZo.Core.Models.Config.Routing;

namespace IxreZo.Core.Generators.Config.Routing;

public class SingBoxRoutingConfigGenerator : ISingBoxRoutingConfigGenerator
{
    private readonly RoutingEnum _routing;
    private readonly IStateManager _stateManager;

    public SingBoxRoutingConfigGenerator(RoutingEnum routing,IStateManager stateManager)
    {
        _routing = routing;
        _stateManager = stateManager ?? throw new ArgumentNullException(nameof(stateManager));
    }

    public SingBoxRoutingConfig Generate()
    {

        return _routing switch
        {
            RoutingEnum.Global => new SingBoxGlobalRoutingConfigGenerator(_stateManager).Generate(),
            RoutingEnum.Rule => new SingBoxRuleBasedRoutingConfigGenerator(_stateManager).Generate(),
            _ => throw new NotImplementedException()
        };
    }
}
