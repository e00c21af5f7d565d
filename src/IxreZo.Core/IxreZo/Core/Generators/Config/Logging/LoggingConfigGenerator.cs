/*
 * Produces the logging section with its level fixed at "warning"; nothing is configurable.
 */
using IxreZo.Core.Generators.Config.Abstractions;
using IxreZo.Core.Models.Config.Logging;

namespace IxreZo.Core.Generators.Config.Logging;

public class LoggingConfigGenerator : ILogConfigGenerator
{
    public LoggingConfig Generate()
    {
        return new LoggingConfig
        {
            LogLevel = "warning"
        };
    }
}
