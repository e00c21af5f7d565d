/*
 * Gets a product URL for an app and token, with language given as LanguageEnum.
 */
using System.Threading.Tasks;
using IxreZo.Core.Enums;
using IxreZo.Core.Models.Results.Base;

namespace IxreZo.Core.Managers;

public interface IProductManager
{
    Task<BaseResult<string>> GetProductUrlAsync(string appId, string externalToken, LanguageEnum language);
}
