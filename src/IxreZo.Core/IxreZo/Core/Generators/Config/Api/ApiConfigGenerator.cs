/*
 * Implements IApiConfigGenerator, the generator that ConfigBuilder.ConfigureApi calls to fill the
 * Xray Api section.
 */
using IxreZo.Core.Models.Config.Api;

namespace IxreZo.Core.Generators.Config.Api
{
    public class ApiConfigGenerator : IApiConfigGenerator
    {
        public ApiConfig Generate()
        {
            throw new NotImplementedException();
        }
    }
}
