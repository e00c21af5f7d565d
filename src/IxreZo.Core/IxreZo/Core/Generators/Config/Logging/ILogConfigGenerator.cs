/*
 * Generator contract that fixes the IConfigGenerator result to LoggingConfig and adds no members.
 */
using IxreZo.Core.Generators.Config.Abstractions;
using IxreZo.Core.Models.Config.Logging;

namespace IxreZo.Core.Generators.Config.Logging;

public interface ILogConfigGenerator : IConfigGenerator<LoggingConfig>
{
}
