using IxreZo.Core.Enums;
using IxreZo.Core.Models.Results.Base;
using IxreZo.Core.Services;

namespace IxreZo.Core.Managers;

/// <summary>
/// Web shop access for the signed-in user.
/// </summary>
public sealed class ProductManager : IProductManager
{
    private readonly IProductService _productService;

    public ProductManager(IProductService productService)
    {
        _productService = productService ?? throw new ArgumentNullException(nameof(productService));
    }

    /// <summary>
    /// The shop page address (GetProductPage); the language goes as the backend's "en"/"zhs".
    /// </summary>
    public Task<BaseResult<string>> GetProductUrlAsync(string appId, string externalToken, LanguageEnum language)
    {
        var languageCode = language == LanguageEnum.en_US ? "en" : "zhs";
        return _productService.GetProductUrlAsync(appId, externalToken, languageCode, 10);
    }
}
