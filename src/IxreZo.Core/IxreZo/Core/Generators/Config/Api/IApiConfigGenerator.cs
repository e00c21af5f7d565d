/*
 * Generator contract that fixes the IConfigGenerator result to ApiConfig and adds no members.
 */
using IxreZo.Core.Generators.Config.Abstractions;
using IxreZo.Core.Models.Config.Api;

namespace IxreZo.Core.Generators.Config.Api;

public interface IApiConfigGenerator : IConfigGenerator<ApiConfig>
{
}
