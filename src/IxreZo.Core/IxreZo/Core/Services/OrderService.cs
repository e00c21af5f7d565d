/*
 * Calls three order endpoints over gRPC: payment methods, order creation and order lookup. Each
 * method returns a BaseResult for both replies and failures rather than throwing. Every method
 * runs the same loop: it gets a channel from IGrpcChannelProvider, wraps it with the interceptor,
 * builds the request and calls with a per-attempt timeout. Unavailable, DeadlineExceeded or
 * Unknown on the first attempt makes the method await OnCallFailedAsync and try once more on a
 * newly fetched channel. The same codes on the second attempt return MessageNetworkFailure_Text.
 * Any other RpcException or exception returns MessageGenericError_Text at once.
 */
using Evlalor;
using Evlalor.Services.Order;
using static Evlalor.Services.Order.Api;
using Evlalor.Types;
using Grpc.Core.Interceptors;
using IxreZo.Core.Helpers;
using IxreZo.Core.Managers;
using IxreZo.Core.Models.Results.Base;
using IxreZo.Core.Options;
using IxreZo.Core.Services.Grpc;
using Types = Evlalor.Types;

namespace IxreZo.Core.Services;

/// <summary>
/// Device id and version come from the state manager passed to BaseService. The retry works because
/// OnCallFailedAsync runs before the loop calls GetChannelAsync again, so the second attempt uses
/// whatever channel the provider returns after that call.
/// </summary>
public class OrderService(
    IStateManager stateManager,
    IAppSettings appSettings,
    IGrpcChannelProvider grpcChannelProvider,
    ClientMetadataInterceptor interceptor)
    : BaseService(stateManager, appSettings),
        IOrderService
{
    /// <summary>
    /// Each attempt in every method asks the provider for a channel instead of keeping one here.
    /// </summary>
    private readonly IGrpcChannelProvider _grpcChannelProvider = grpcChannelProvider;
    /// <summary>
    /// Wraps every channel before an ApiClient is built, so each call made here passes through it.
    /// </summary>
    private readonly ClientMetadataInterceptor _interceptor = interceptor;

    public async Task<BaseResult<GetPaymentMethods.Types.Response>> GetPaymentMethodsAsync(
        string language,
        int timeoutSeconds)
    {
        // Allow one retry if a connection-related error (Unavailable / DeadlineExceeded / Unknown) occurs.
        int attempt = 0;

        // attempt is 0 on the first pass and 1 on the retry, and the catch filters test it, so no
        // more than two calls are made.
        while (attempt < 2)
        {
            try
            {
                // Fetched inside the loop so that, after OnCallFailedAsync, the retry uses the
                // channel the provider now returns rather than the one that failed.
                var channel = await _grpcChannelProvider.GetChannelAsync();
                var client = new ApiClient(channel.Intercept(_interceptor));

                // AppChannel is Windows only on Windows, and every other OS reports Macos. At most
                // 10 methods are requested.
                var request = new GetPaymentMethods.Types.Request
                {
                    AppChannel = OperatingSystem.IsWindows() ? AppChannel.Windows : AppChannel.Macos,
                    MaxMethodNumber = 10,
                    Language = language,
                    ClientIp = "",
                    AppName = "IxreZo"
                };

                // A fresh timeout per attempt, so two attempts can take up to twice
                // timeoutSeconds in total (for example 10 s becomes up to 20 s). A cancelled
                // token normally surfaces as RpcException with StatusCode.Cancelled, which falls
                // to the generic-error branch and is not retried.
                var cts = new CancellationTokenSource(TimeSpan.FromSeconds(timeoutSeconds));
                var response = await client.GetPaymentMethodsAsync(request, null, null, cts.Token);

                return BaseResult<GetPaymentMethods.Types.Response>.CreateSuccessResult(response);
            }
            catch (global::Grpc.Core.RpcException ex) when ((ex.StatusCode == global::Grpc.Core.StatusCode.Unavailable ||
                                                             ex.StatusCode == global::Grpc.Core.StatusCode.DeadlineExceeded ||
                                                             ex.StatusCode == global::Grpc.Core.StatusCode.Unknown) && attempt == 0)
            {
                // Only the first attempt lands here, because the attempt == 0 term sends a second
                // connectivity failure on to the next catch. This catch must stay above the
                // unfiltered RpcException catch, or connectivity errors would never be retried.
                // Example: Unavailable on the first call is logged here, OnCallFailedAsync is
                // awaited, attempt becomes 1 and the loop calls again. Unavailable a second time
                // then returns MessageNetworkFailure_Text.
                LogHelper.Error($"gRPC GetPaymentMethods connectivity failure, switching URL: {ex.Status.Detail}",
                    nameof(GetPaymentMethodsAsync));
                
                // Switch to next available URL and retry
                await _grpcChannelProvider.OnCallFailedAsync();
                // Will retry in loop
            }
            catch (global::Grpc.Core.RpcException ex) when (ex.StatusCode == global::Grpc.Core.StatusCode.Unavailable ||
                                                             ex.StatusCode == global::Grpc.Core.StatusCode.DeadlineExceeded ||
                                                             ex.StatusCode == global::Grpc.Core.StatusCode.Unknown)
            {
                // Retry exhausted — switch URL for future requests
                _ = _grpcChannelProvider.OnCallFailedAsync();
                // OnCallFailedAsync is discarded rather than awaited, so the failure result
                // returns without waiting for the provider, and any exception from that task is
                // not seen here.
                LogHelper.Error($"gRPC GetPaymentMethods connection failure after retry: {ex.Status.Detail}",
                    nameof(GetPaymentMethodsAsync));
                return BaseResult<GetPaymentMethods.Types.Response>.CreateFailureResult("MessageNetworkFailure_Text");
            }
            catch (global::Grpc.Core.RpcException ex)
            {
                // Errors such as InvalidArgument or PermissionDenied end the call on either
                // attempt, with no retry and no provider switch.
                LogHelper.Error($"gRPC GetPaymentMethods Failed: {ex.Status.Detail}", nameof(GetPaymentMethodsAsync));
                return BaseResult<GetPaymentMethods.Types.Response>.CreateFailureResult("MessageGenericError_Text");
            }
            catch (Exception ex)
            {
                // Non-gRPC failures, for example from GetChannelAsync or from building the
                // request, also end without a retry.
                LogHelper.Error($"GetPaymentMethods Unhandled Exception: {ex.Message}", nameof(GetPaymentMethodsAsync));
                return BaseResult<GetPaymentMethods.Types.Response>.CreateFailureResult("MessageGenericError_Text");
            }

            // Reached only from the first-attempt connectivity catch, because every other path has
            // already returned.
            attempt++;
        }

        return BaseResult<GetPaymentMethods.Types.Response>.CreateFailureResult("MessageNetworkFailure_Text");
    }

    /// <summary>
    /// Places an order for quantity units of productId. Retry and failure mapping match
    /// GetPaymentMethodsAsync.
    /// </summary>
    public async Task<BaseResult<Types.Order>> CreateOrderAsync(
        string token,
        int productId,
        PayMethod payMethod,
        OrderVendor orderVendor,
        string currency,
        int quantity,
        int voucherId,
        int timeoutSeconds)
    {
        int attempt = 0;

        while (attempt < 2)
        {
            try
            {
                var channel = await _grpcChannelProvider.GetChannelAsync();
                var client = new ApiClient(channel.Intercept(_interceptor));

                // USDT is sent as USD. With the suffix added below, "USDT" becomes "usd,discount"
                // and "EUR" becomes "eur,discount". A null currency makes ToLower throw, and the
                // general catch turns that into MessageGenericError_Text.
                string currencyCode = currency == "USDT" ? "USD" : currency;

                // The token goes both in Token and in Meta.Token, next to the device id from app
                // state. AppVersion fills the MacOS slot on macOS and the Windows slot on any
                // other OS, in both cases with the same version string from state.
                var request = new CreateOrder.Types.Request
                {
                    Token = token,
                    ProductId = productId,
                    PayMethod = payMethod,
                    OrderVendor = orderVendor,
                    Currency = currencyCode.ToLower() + ",discount",
                    Quantity = quantity,
                    VoucherId = voucherId,
                    AppName = "EvlaLor",
                    Meta = new MetaInfo { Cid = _stateManager.AppState.DeviceId, Token = token },
                    AppVersion = OperatingSystem.IsMacOS()
                        ? new Types.AppVersion { Macos = new Types.AppVersion.Types.MacOS { Version = _stateManager.AppState.Version } }
                        : new Types.AppVersion { Windows = new Types.AppVersion.Types.Windows { Version = _stateManager.AppState.Version } }
                };

                var cts = new CancellationTokenSource(TimeSpan.FromSeconds(timeoutSeconds));
                var response = await client.CreateOrderAsync(request, null, null, cts.Token);

                return BaseResult<Types.Order>.CreateSuccessResult(response);
            }
            catch (global::Grpc.Core.RpcException ex) when ((ex.StatusCode == global::Grpc.Core.StatusCode.Unavailable ||
                                                             ex.StatusCode == global::Grpc.Core.StatusCode.DeadlineExceeded ||
                                                             ex.StatusCode == global::Grpc.Core.StatusCode.Unknown) && attempt == 0)
            {
                LogHelper.Error($"gRPC CreateOrder connectivity failure, switching URL: {ex.Status.Detail}",
                    nameof(CreateOrderAsync));
                // Awaited so the retry's GetChannelAsync sees the provider after the switch.
                await _grpcChannelProvider.OnCallFailedAsync();
            }
            catch (global::Grpc.Core.RpcException ex) when (ex.StatusCode == global::Grpc.Core.StatusCode.Unavailable ||
                                                             ex.StatusCode == global::Grpc.Core.StatusCode.DeadlineExceeded ||
                                                             ex.StatusCode == global::Grpc.Core.StatusCode.Unknown)
            {
                _ = _grpcChannelProvider.OnCallFailedAsync();
                LogHelper.Error($"gRPC CreateOrder connection failure after retry: {ex.Status.Detail}",
                    nameof(CreateOrderAsync));
                return BaseResult<Types.Order>.CreateFailureResult("MessageNetworkFailure_Text");
            }
            catch (global::Grpc.Core.RpcException ex)
            {
                LogHelper.Error($"gRPC CreateOrder Failed: {ex.Status.Detail}", nameof(CreateOrderAsync));
                return BaseResult<Types.Order>.CreateFailureResult("MessageGenericError_Text");
            }
            catch (Exception ex)
            {
                LogHelper.Error($"CreateOrder Unhandled Exception: {ex.Message}", nameof(CreateOrderAsync));
                return BaseResult<Types.Order>.CreateFailureResult("MessageGenericError_Text");
            }

            attempt++;
        }

        return BaseResult<Types.Order>.CreateFailureResult("MessageNetworkFailure_Text");
    }

    /// <summary>
    /// Looks up one order by id, sending the caller's token and the device id from app state. Retry
    /// and failure mapping match the other two methods.
    /// </summary>
    public async Task<BaseResult<Types.Order>> GetOrderAsync(
        string token,
        long orderId,
        int timeoutSeconds)
    {
        int attempt = 0;

        while (attempt < 2)
        {
            try
            {
                var channel = await _grpcChannelProvider.GetChannelAsync();
                var client = new ApiClient(channel.Intercept(_interceptor));

                var request = new GetOrder.Types.Request
                {
                    Token = token,
                    OrderId = orderId,
                    DeviceId = _stateManager.AppState.DeviceId
                };

                var cts = new CancellationTokenSource(TimeSpan.FromSeconds(timeoutSeconds));
                var response = await client.GetOrderAsync(request, null, null, cts.Token);

                return BaseResult<Types.Order>.CreateSuccessResult(response);
            }
            catch (global::Grpc.Core.RpcException ex) when ((ex.StatusCode == global::Grpc.Core.StatusCode.Unavailable ||
                                                             ex.StatusCode == global::Grpc.Core.StatusCode.DeadlineExceeded ||
                                                             ex.StatusCode == global::Grpc.Core.StatusCode.Unknown) && attempt == 0)
            {
                LogHelper.Error($"gRPC GetOrder connectivity failure, switching URL: {ex.Status.Detail}",
                    nameof(GetOrderAsync));
                await _grpcChannelProvider.OnCallFailedAsync();
            }
            catch (global::Grpc.Core.RpcException ex) when (ex.StatusCode == global::Grpc.Core.StatusCode.Unavailable ||
                                                             ex.StatusCode == global::Grpc.Core.StatusCode.DeadlineExceeded ||
                                                             ex.StatusCode == global::Grpc.Core.StatusCode.Unknown)
            {
                _ = _grpcChannelProvider.OnCallFailedAsync();
                LogHelper.Error($"gRPC GetOrder connection failure after retry: {ex.Status.Detail}",
                    nameof(GetOrderAsync));
                return BaseResult<Types.Order>.CreateFailureResult("MessageNetworkFailure_Text");
            }
            catch (global::Grpc.Core.RpcException ex)
            {
                LogHelper.Error($"gRPC GetOrder Failed: {ex.Status.Detail}", nameof(GetOrderAsync));
                return BaseResult<Types.Order>.CreateFailureResult("MessageGenericError_Text");
            }
            catch (Exception ex)
            {
                LogHelper.Error($"GetOrder Unhandled Exception: {ex.Message}", nameof(GetOrderAsync));
                return BaseResult<Types.Order>.CreateFailureResult("MessageGenericError_Text");
            }

            attempt++;
        }

        return BaseResult<Types.Order>.CreateFailureResult("MessageNetworkFailure_Text");
    }
}
