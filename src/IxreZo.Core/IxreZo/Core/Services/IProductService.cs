/*
 * Fetches a product URL or the product list for a token, with a timeout in seconds.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Evlalor.Types;
using IxreZo.Core.Models.Data;
using IxreZo.Core.Models.Results.Base;

namespace IxreZo.Core.Services;

public interface IProductService
{
    /// <summary>
    /// Language is a string here, unlike the LanguageEnum that IProductManager takes.
    /// </summary>
    Task<BaseResult<string>> GetProductUrlAsync(string appId, string externalToken, string language, int timeoutSeconds);

    Task<BaseResult<List<Product>>> GetProductsAsync(string externalToken, string language, int timeoutSeconds);
}
