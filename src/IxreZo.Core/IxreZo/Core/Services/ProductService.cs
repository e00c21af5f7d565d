/*
 * Fetches product data over gRPC, either a product page redirect URL or the list of base products,
 * and returns BaseResult values instead of throwing. Both methods use the same two-attempt loop as
 * the order calls. A connectivity status (Unavailable, DeadlineExceeded or Unknown) on the first
 * attempt awaits OnCallFailedAsync and retries on a newly fetched channel. The same status on the
 * second attempt returns MessageNetworkFailure_Text, and anything else returns
 * MessageGenericError_Text immediately.
 */
using System.Collections.Generic;
using System.Linq;
using Evlalor;
using Evlalor.Services.Product;
using static Evlalor.Services.Product.Api;
using Evlalor.Types;
using Grpc.Core.Interceptors;
using IxreZo.Core.Helpers;
using IxreZo.Core.Managers;
using IxreZo.Core.Models.Results.Base;
using IxreZo.Core.Options;
using IxreZo.Core.Services.Grpc;
using Types = Evlalor.Types;

namespace IxreZo.Core.Services;

public class ProductService(
    IStateManager stateManager,
    IAppSettings appSettings,
    IGrpcChannelProvider grpcChannelProvider,
    ClientMetadataInterceptor interceptor)
    : BaseService(stateManager, appSettings),
        IProductService
{
    /// <summary>
    /// Every attempt asks the provider for a channel, so a provider switch takes effect on the next
    /// call.
    /// </summary>
    private readonly IGrpcChannelProvider _grpcChannelProvider = grpcChannelProvider;
    /// <summary>
    /// Wraps each channel before the ApiClient is created.
    /// </summary>
    private readonly ClientMetadataInterceptor _interceptor = interceptor;

    /// <summary>
    /// Sends externalToken and language and returns only the RedirectUrl field of the page
    /// response.
    /// </summary>
    public async Task<BaseResult<string>> GetProductUrlAsync(
        string appId,
        string externalToken,
        string language,
        int timeoutSeconds)
    {
        int attempt = 0;

        while (attempt < 2)
        {
            try
            {
                // Fetched per attempt, so a retry uses whatever channel the provider returns after
                // OnCallFailedAsync.
                var channel = await _grpcChannelProvider.GetChannelAsync();
                var client = new ApiClient(channel.Intercept(_interceptor));

                var request = new GetProductPage.Types.Request
                {
                    Token = externalToken,
                    Language = language
                };

                // Each attempt gets its own timeout of timeoutSeconds seconds.
                var cts = new CancellationTokenSource(TimeSpan.FromSeconds(timeoutSeconds));
                var response = await client.GetProductPageAsync(request, null, null, cts.Token);

                // The URL is passed through unchecked as the success value.
                return BaseResult<string>.CreateSuccessResult(response.RedirectUrl);
            }
            catch (global::Grpc.Core.RpcException ex) when ((ex.StatusCode == global::Grpc.Core.StatusCode.Unavailable ||
                                                             ex.StatusCode == global::Grpc.Core.StatusCode.DeadlineExceeded ||
                                                             ex.StatusCode == global::Grpc.Core.StatusCode.Unknown) && attempt == 0)
            {
                // Only the first attempt lands here, because the attempt == 0 filter lets a second
                // connectivity failure reach the next catch. That is also why this catch has to
                // stay above the unfiltered RpcException one.
                LogHelper.Error($"gRPC GetProductUrl connectivity failure, switching URL: {ex.Status.Detail}",
                    nameof(GetProductUrlAsync));
                await _grpcChannelProvider.OnCallFailedAsync();
            }
            catch (global::Grpc.Core.RpcException ex) when (ex.StatusCode == global::Grpc.Core.StatusCode.Unavailable ||
                                                             ex.StatusCode == global::Grpc.Core.StatusCode.DeadlineExceeded ||
                                                             ex.StatusCode == global::Grpc.Core.StatusCode.Unknown)
            {
                // Not awaited: the failure returns at once while the provider switch runs on its
                // own.
                _ = _grpcChannelProvider.OnCallFailedAsync();
                LogHelper.Error($"gRPC GetProductUrl connection failure after retry: {ex.Status.Detail}",
                    nameof(GetProductUrlAsync));
                return BaseResult<string>.CreateFailureResult("MessageNetworkFailure_Text");
            }
            catch (global::Grpc.Core.RpcException ex)
            {
                // Other status codes are not retried and do not trigger a provider switch.
                LogHelper.Error($"gRPC GetProductUrl Failed: {ex.Status.Detail}", nameof(GetProductUrlAsync));
                return BaseResult<string>.CreateFailureResult("MessageGenericError_Text");
            }
            catch (Exception ex)
            {
                LogHelper.Error($"GetProductUrl Unhandled Exception: {ex.Message}", nameof(GetProductUrlAsync));
                return BaseResult<string>.CreateFailureResult("MessageGenericError_Text");
            }

            // Only the first-attempt connectivity path reaches here. attempt becomes 1 and the
            // loop makes its second and last call.
            attempt++;
        }

        return BaseResult<string>.CreateFailureResult("MessageNetworkFailure_Text");
    }

    /// <summary>
    /// Requests base products in all units for the current platform, with the same two-attempt
    /// handling as GetProductUrlAsync.
    /// </summary>
    public async Task<BaseResult<List<Types.Product>>> GetProductsAsync(
        string externalToken,
        string language,
        int timeoutSeconds)
    {
        int attempt = 0;

        while (attempt < 2)
        {
            try
            {
                var channel = await _grpcChannelProvider.GetChannelAsync();
                var client = new ApiClient(channel.Intercept(_interceptor));

                // AppChannel is Macos only on macOS, and any other OS reports Windows, the
                // opposite default from GetPaymentMethodsAsync. ProductType and ProductUnit are
                // fixed, so callers cannot narrow the list.
                var request = new GetProducts.Types.Request
                {
                    Token = externalToken,
                    Language = language,
                    AppChannel = OperatingSystem.IsMacOS() ? AppChannel.Macos : AppChannel.Windows,
                    ProductType = ProductType.Base,
                    ProductUnit = ProductUnit.All
                };

                var cts = new CancellationTokenSource(TimeSpan.FromSeconds(timeoutSeconds));
                var response = await client.GetProductsAsync(request, null, null, cts.Token);

                // ToList copies the reply's Products field into a new List holding the same
                // Product objects. An empty reply gives an empty list, which still counts as
                // success.
                return BaseResult<List<Types.Product>>.CreateSuccessResult(response.Products.ToList());
            }
            catch (global::Grpc.Core.RpcException ex) when ((ex.StatusCode == global::Grpc.Core.StatusCode.Unavailable ||
                                                             ex.StatusCode == global::Grpc.Core.StatusCode.DeadlineExceeded ||
                                                             ex.StatusCode == global::Grpc.Core.StatusCode.Unknown) && attempt == 0)
            {
                LogHelper.Error($"gRPC GetProducts connectivity failure, switching URL: {ex.Status.Detail}",
                    nameof(GetProductsAsync));
                // Awaited before looping so the second GetChannelAsync sees the switched provider.
                await _grpcChannelProvider.OnCallFailedAsync();
            }
            catch (global::Grpc.Core.RpcException ex) when (ex.StatusCode == global::Grpc.Core.StatusCode.Unavailable ||
                                                             ex.StatusCode == global::Grpc.Core.StatusCode.DeadlineExceeded ||
                                                             ex.StatusCode == global::Grpc.Core.StatusCode.Unknown)
            {
                _ = _grpcChannelProvider.OnCallFailedAsync();
                LogHelper.Error($"gRPC GetProducts connection failure after retry: {ex.Status.Detail}",
                    nameof(GetProductsAsync));
                return BaseResult<List<Types.Product>>.CreateFailureResult("MessageNetworkFailure_Text");
            }
            catch (global::Grpc.Core.RpcException ex)
            {
                LogHelper.Error($"gRPC GetProducts Failed: {ex.Status.Detail}", nameof(GetProductsAsync));
                return BaseResult<List<Types.Product>>.CreateFailureResult("MessageGenericError_Text");
            }
            catch (Exception ex)
            {
                // Covers non-gRPC errors, for example from GetChannelAsync, without a retry.
                LogHelper.Error($"GetProducts Unhandled Exception: {ex.Message}", nameof(GetProductsAsync));
                return BaseResult<List<Types.Product>>.CreateFailureResult("MessageGenericError_Text");
            }

            attempt++;
        }

        return BaseResult<List<Types.Product>>.CreateFailureResult("MessageNetworkFailure_Text");
    }
}
