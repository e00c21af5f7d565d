using IxreZo.Core.Toolbox.Connection;
using Microsoft.Extensions.DependencyInjection;

namespace IxreZo.Core.Managers.DI;

/// <summary>
/// Registers the connection toolbox (latency, speed and connectivity checks) for injection.
/// </summary>
public static class ToolboxServiceCollectionExtensions
{
    public static IServiceCollection AddConnectionToolbox(this IServiceCollection services)
    {
        services.AddSingleton<ILatencyChecker, LatencyChecker>();
        services.AddSingleton<ISpeedTestChecker, SpeedTestChecker>();
        services.AddSingleton<IConnectivityChecker, ConnectivityChecker>();
        return services;
    }
}
