/*
 * Produces the sing-box logging section with its level fixed at "warn", where the other logging
 * generator uses "warning".
 */
using IxreZo.Core.Generators.Config.Abstractions;
using IxreZo.Core.Models.Config.Logging;

namespace IxreZo.Core.Generators.Config.Logging;

public class SingBoxLoggingConfigGenerator : ISingBoxLogConfigGenerator
{
    public SingBoxLoggingConfig Generate()
    {
        return new SingBoxLoggingConfig
        {
            Level = "warn",
        };
    }
}
