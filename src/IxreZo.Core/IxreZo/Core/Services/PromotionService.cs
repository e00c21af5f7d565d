/*
 * Calls five promotion and referral RPCs through a generated ApiClient that is built fresh on
 * every attempt, on a channel from the injected provider wrapped with the metadata interceptor.
 * Every method runs the same loop. Attempt 0 builds the request and awaits the call under its own
 * timeout. A connectivity failure (Unavailable, DeadlineExceeded or Cancelled) tells the provider
 * to switch endpoints and falls through to attempt 1. Any other failure, or a connectivity failure
 * on attempt 1, ends in a failure result that carries a localization key. The provider is the only
 * state these methods share, and every method reads its channel from it.
 */
using System;
using System.Linq;
using Google.Protobuf;
using Grpc.Core;
using Grpc.Core.Interceptors;
using IxreZo.Core.Helpers;
using IxreZo.Core.Managers;
using IxreZo.Core.Models.Results.Base;
using IxreZo.Core.Options;
using IxreZo.Core.Services.Grpc;

namespace IxreZo.Core.Services;

using Evlalor.Services.Promotion;
using static Evlalor.Services.Promotion.Api;
using Evlalor.Types;

/// <summary>
/// Wraps the promotion and referral RPCs. Each method tries at most twice, switches endpoints
/// between attempts, and turns every failure into a localized error key instead of throwing.
/// </summary>
public class PromotionService : BaseService, IPromotionService
{
    /// <summary>
    /// Supplies the channel for every attempt and is told about each connectivity failure. The next
    /// GetChannelAsync call reflects whatever switch it made.
    /// </summary>
    private readonly IGrpcChannelProvider _grpcChannelProvider;
    /// <summary>
    /// Every channel is wrapped with this via Intercept before the client is built, so every RPC in
    /// this class passes through it.
    /// </summary>
    private readonly ClientMetadataInterceptor _interceptor;

    /// <summary>
    /// The dependencies are stored without null checks. A null provider shows up only at the first
    /// call, where the NullReferenceException from GetChannelAsync lands in the catch-all and
    /// becomes the generic error key.
    /// </summary>
    public PromotionService(IStateManager stateManager, IAppSettings appSettings, IGrpcChannelProvider grpcChannelProvider, ClientMetadataInterceptor interceptor)
        : base(stateManager, appSettings)
    {
        _grpcChannelProvider = grpcChannelProvider;
        _interceptor = interceptor;
    }

    /// <summary>
    /// The list may be empty, and an empty list still counts as success. On the second pass a fresh
    /// channel is fetched, so the retry goes to whichever endpoint the provider switched to.
    /// </summary>
    public async System.Threading.Tasks.Task<BaseResult<System.Collections.Generic.List<Promotion>>> GetPromotionsAsync(string token, string language, int promoteType, int timeoutSeconds)
    {
        // One retry means two attempts in all: attempt 0, then attempt 1.
        const int maxRetries = 1;
        // The loop goes on to attempt 1 only when the first catch block finishes without
        // returning. Every other path returns from inside the body.
        for (int attempt = 0; attempt <= maxRetries; attempt++)
        {
            try
            {
                // The channel is fetched inside the loop, not once up front. After
                // OnCallFailedAsync, the next attempt must pick up the new endpoint.
                var channel = await _grpcChannelProvider.GetChannelAsync();
                // Intercept returns a CallInvoker rather than a channel, and the generated client
                // accepts it directly.
                var interceptedChannel = channel.Intercept(_interceptor);
                var client = new ApiClient(interceptedChannel);

                // AppChannel is picked at run time. On macOS the request sends Macos, and on any
                // other OS, Linux included, it sends Windows.
                var request = new GetPromotions.Types.Request
                {
                    Token = token,
                    Language = language,
                    AppChannel = OperatingSystem.IsMacOS() ? AppChannel.Macos : AppChannel.Windows,
                    PromoteType = promoteType
                };

                // The timeout is per attempt. With timeoutSeconds = 10, two attempts can
                // take up to about 20 seconds before the network failure key is returned.
                var cts = new System.Threading.CancellationTokenSource(TimeSpan.FromSeconds(timeoutSeconds));
                // The gRPC client reports a call stopped by its cancellation token as Cancelled.
                // That is why Cancelled is in the retry filters; without it, a timeout would skip
                // the retry and end with the generic key.
                var response = await client.GetPromotionsAsync(request, cancellationToken: cts.Token);
                // Promotions is a protobuf repeated field and is copied into a new List. An empty
                // field gives an empty list, not null.
                return BaseResult<System.Collections.Generic.List<Promotion>>.CreateSuccessResult(response.Promotions.ToList());
            }
            catch (RpcException ex) when ((ex.StatusCode == StatusCode.Unavailable || ex.StatusCode == StatusCode.DeadlineExceeded || ex.StatusCode == StatusCode.Cancelled) && attempt == 0)
            {
                // Clause order matters. This filter also tests attempt == 0 and sits first, so the
                // first connectivity failure lands here. The same filter below, without the
                // attempt test, then only catches on attempt 1.
                LogHelper.Error($"gRPC GetPromotions connectivity failure, switching URL: {ex.Status.Detail}", nameof(GetPromotionsAsync));
                // This is awaited, so the switch finishes before the loop asks for a channel
                // again. There is no return here, and that is what sends control on to attempt 1.
                await _grpcChannelProvider.OnCallFailedAsync();
            }
            catch (RpcException ex) when (ex.StatusCode == StatusCode.Unavailable || ex.StatusCode == StatusCode.DeadlineExceeded || ex.StatusCode == StatusCode.Cancelled)
            {
                // This runs only on attempt 1. The returned task is not awaited, so the failure
                // result goes back without waiting for the provider to finish switching.
                _grpcChannelProvider.OnCallFailedAsync();
                LogHelper.Error($"gRPC GetPromotions connection failure after retry: {ex.Status.Detail}", nameof(GetPromotionsAsync));
                // Reached only when both attempts failed with a connectivity status.
                return BaseResult<System.Collections.Generic.List<Promotion>>.CreateFailureResult("MessageNetworkFailure_Text");
            }
            catch (RpcException ex)
            {
                // Any other status, such as NotFound or Unauthenticated, is not retried even on
                // attempt 0. It maps straight to the generic key, and the status detail goes only
                // to the log.
                LogHelper.Error($"gRPC GetPromotions Failed: {ex.Status.Detail}", nameof(GetPromotionsAsync));
                return BaseResult<System.Collections.Generic.List<Promotion>>.CreateFailureResult("MessageGenericError_Text");
            }
            catch (Exception ex)
            {
                // Non-RPC exceptions, such as one thrown while getting the channel, are not
                // retried either. ex.Message is logged because there is no gRPC status to report.
                LogHelper.Error($"GetPromotions Unhandled Exception: {ex.Message}", nameof(GetPromotionsAsync));
                return BaseResult<System.Collections.Generic.List<Promotion>>.CreateFailureResult("MessageGenericError_Text");
            }
        }
        // The compiler requires a return after the loop. Every catch on attempt 1 already returns.
        return BaseResult<System.Collections.Generic.List<Promotion>>.CreateFailureResult("MessageNetworkFailure_Text");
    }

    /// <summary>
    /// This follows the same two-attempt pattern as GetPromotionsAsync. The request carries the
    /// user token but no language.
    /// </summary>
    public async System.Threading.Tasks.Task<BaseResult<System.Collections.Generic.List<UserPromotion>>> GetUserPromotionsAsync(string token, int promoteType, int timeoutSeconds)
    {
        // This is the same two-attempt loop as GetPromotionsAsync, with the same catch order and
        // the same error keys.
        const int maxRetries = 1;
        for (int attempt = 0; attempt <= maxRetries; attempt++)
        {
            try
            {
                var channel = await _grpcChannelProvider.GetChannelAsync();
                var interceptedChannel = channel.Intercept(_interceptor);
                var client = new ApiClient(interceptedChannel);

                // Unlike GetPromotionsAsync, this request leaves Language unset, so that field
                // keeps its protobuf default.
                var request = new GetUserPromotions.Types.Request
                {
                    Token = token,
                    AppChannel = OperatingSystem.IsMacOS() ? AppChannel.Macos : AppChannel.Windows,
                    PromoteType = promoteType
                };

                // The timeout is per attempt, so the total wait can reach twice
                // timeoutSeconds.
                var cts = new System.Threading.CancellationTokenSource(TimeSpan.FromSeconds(timeoutSeconds));
                var response = await client.GetUserPromotionsAsync(request, cancellationToken: cts.Token);
                // The response field is named Promotions even though its elements are
                // UserPromotion. The list is a fresh copy, and an empty field gives an empty list.
                return BaseResult<System.Collections.Generic.List<UserPromotion>>.CreateSuccessResult(response.Promotions.ToList());
            }
            catch (RpcException ex) when ((ex.StatusCode == StatusCode.Unavailable || ex.StatusCode == StatusCode.DeadlineExceeded || ex.StatusCode == StatusCode.Cancelled) && attempt == 0)
            {
                LogHelper.Error($"gRPC GetUserPromotions connectivity failure, switching URL: {ex.Status.Detail}", nameof(GetUserPromotionsAsync));
                // Awaited before the loop continues, so attempt 1 fetches its channel only after
                // the provider has switched.
                await _grpcChannelProvider.OnCallFailedAsync();
            }
            catch (RpcException ex) when (ex.StatusCode == StatusCode.Unavailable || ex.StatusCode == StatusCode.DeadlineExceeded || ex.StatusCode == StatusCode.Cancelled)
            {
                // The task is not awaited, so the network failure result returns at once while the
                // provider switch runs on its own.
                _grpcChannelProvider.OnCallFailedAsync();
                LogHelper.Error($"gRPC GetUserPromotions connection failure after retry: {ex.Status.Detail}", nameof(GetUserPromotionsAsync));
                return BaseResult<System.Collections.Generic.List<UserPromotion>>.CreateFailureResult("MessageNetworkFailure_Text");
            }
            catch (RpcException ex)
            {
                // A call rejected with any non-connectivity status returns the generic key at
                // once, with no second attempt.
                LogHelper.Error($"gRPC GetUserPromotions Failed: {ex.Status.Detail}", nameof(GetUserPromotionsAsync));
                return BaseResult<System.Collections.Generic.List<UserPromotion>>.CreateFailureResult("MessageGenericError_Text");
            }
            catch (Exception ex)
            {
                // Errors outside gRPC, including any from building the request or client, also end
                // here without a retry.
                LogHelper.Error($"GetUserPromotions Unhandled Exception: {ex.Message}", nameof(GetUserPromotionsAsync));
                return BaseResult<System.Collections.Generic.List<UserPromotion>>.CreateFailureResult("MessageGenericError_Text");
            }
        }
        // Kept for the compiler. Like the other methods, it uses the network key.
        return BaseResult<System.Collections.Generic.List<UserPromotion>>.CreateFailureResult("MessageNetworkFailure_Text");
    }

    /// <summary>
    /// Success carries only true. The response body is not read, so any completed call counts as a
    /// claim.
    /// </summary>
    public async System.Threading.Tasks.Task<BaseResult<bool>> ClaimPromotionAsync(string deviceId, string token, int promoteId, int timeoutSeconds)
    {
        // This is the same retry loop, but here a retry resends a request that has side effects on
        // the server.
        const int maxRetries = 1;
        for (int attempt = 0; attempt <= maxRetries; attempt++)
        {
            try
            {
                var channel = await _grpcChannelProvider.GetChannelAsync();
                var interceptedChannel = channel.Intercept(_interceptor);
                var client = new ApiClient(interceptedChannel);

                // PromoteId and DeviceId are passed through without checks, so zero, negative or
                // empty values reach the server as given.
                var request = new ClaimPromotion.Types.Request
                {
                    DeviceId = deviceId,
                    Token = token,
                    AppChannel = OperatingSystem.IsMacOS() ? AppChannel.Macos : AppChannel.Windows,
                    PromoteId = promoteId
                };

                // Because attempts are retried after a timeout, a claim that reached the server
                // but timed out on the client is sent a second time.
                var cts = new System.Threading.CancellationTokenSource(TimeSpan.FromSeconds(timeoutSeconds));
                // The call is awaited only for completion, so any response without an RpcException
                // counts as success.
                await client.ClaimPromotionAsync(request, cancellationToken: cts.Token);
                return BaseResult<bool>.CreateSuccessResult(true);
            }
            catch (RpcException ex) when ((ex.StatusCode == StatusCode.Unavailable || ex.StatusCode == StatusCode.DeadlineExceeded || ex.StatusCode == StatusCode.Cancelled) && attempt == 0)
            {
                LogHelper.Error($"gRPC ClaimPromotion connectivity failure, switching URL: {ex.Status.Detail}", nameof(ClaimPromotionAsync));
                // After the switch, attempt 1 resends the same DeviceId, Token and PromoteId to
                // the new endpoint.
                await _grpcChannelProvider.OnCallFailedAsync();
            }
            catch (RpcException ex) when (ex.StatusCode == StatusCode.Unavailable || ex.StatusCode == StatusCode.DeadlineExceeded || ex.StatusCode == StatusCode.Cancelled)
            {
                // Not awaited, so the failure returns without waiting for the endpoint switch.
                _grpcChannelProvider.OnCallFailedAsync();
                LogHelper.Error($"gRPC ClaimPromotion connection failure after retry: {ex.Status.Detail}", nameof(ClaimPromotionAsync));
                return BaseResult<bool>.CreateFailureResult("MessageNetworkFailure_Text");
            }
            catch (RpcException ex)
            {
                LogHelper.Error($"gRPC ClaimPromotion Failed: {ex.Status.Detail}", nameof(ClaimPromotionAsync));
                // Whatever status the server rejects the claim with, the caller sees only the
                // generic key. The detail is written only to the log.
                return BaseResult<bool>.CreateFailureResult("MessageGenericError_Text");
            }
            catch (Exception ex)
            {
                LogHelper.Error($"ClaimPromotion Unhandled Exception: {ex.Message}", nameof(ClaimPromotionAsync));
                // Exceptions outside gRPC also map to the generic key and are not retried.
                return BaseResult<bool>.CreateFailureResult("MessageGenericError_Text");
            }
        }
        // Kept for the compiler, and it uses the network key as the other methods do.
        return BaseResult<bool>.CreateFailureResult("MessageNetworkFailure_Text");
    }

    /// <summary>
    /// This sends no user token; only the app channel and language go in the request.
    /// </summary>
    public async System.Threading.Tasks.Task<BaseResult<Referral>> GetReferralAsync(string language, int timeoutSeconds)
    {
        const int maxRetries = 1;
        for (int attempt = 0; attempt <= maxRetries; attempt++)
        {
            try
            {
                // No token goes in this request, but the interceptor still wraps the channel, so
                // whatever metadata it adds is still sent.
                var channel = await _grpcChannelProvider.GetChannelAsync();
                var interceptedChannel = channel.Intercept(_interceptor);
                var client = new ApiClient(interceptedChannel);

                // AppChannel follows the same macOS-or-Windows rule as the promotion requests.
                var request = new GetReferral.Types.Request
                {
                    AppChannel = OperatingSystem.IsMacOS() ? AppChannel.Macos : AppChannel.Windows,
                    Language = language
                };

                // The timeout applies to each attempt, so with two attempts the total wait can
                // reach twice timeoutSeconds.
                var cts = new System.Threading.CancellationTokenSource(TimeSpan.FromSeconds(timeoutSeconds));
                var response = await client.GetReferralAsync(request, cancellationToken: cts.Token);
                // response.Referral is passed through as is, so success may carry whatever the
                // response holds for that field.
                return BaseResult<Referral>.CreateSuccessResult(response.Referral);
            }
            catch (RpcException ex) when ((ex.StatusCode == StatusCode.Unavailable || ex.StatusCode == StatusCode.DeadlineExceeded || ex.StatusCode == StatusCode.Cancelled) && attempt == 0)
            {
                // The first connectivity failure lands here because of the attempt == 0 test in
                // this clause's filter.
                LogHelper.Error($"gRPC GetReferral connectivity failure, switching URL: {ex.Status.Detail}", nameof(GetReferralAsync));
                // Awaited so that attempt 1 picks up the switched endpoint.
                await _grpcChannelProvider.OnCallFailedAsync();
            }
            catch (RpcException ex) when (ex.StatusCode == StatusCode.Unavailable || ex.StatusCode == StatusCode.DeadlineExceeded || ex.StatusCode == StatusCode.Cancelled)
            {
                // Not awaited, so the provider switch finishes after the failure result has been
                // returned.
                _grpcChannelProvider.OnCallFailedAsync();
                LogHelper.Error($"gRPC GetReferral connection failure after retry: {ex.Status.Detail}", nameof(GetReferralAsync));
                return BaseResult<Referral>.CreateFailureResult("MessageNetworkFailure_Text");
            }
            catch (RpcException ex)
            {
                // Non-connectivity statuses are not retried and map to the generic key.
                LogHelper.Error($"gRPC GetReferral Failed: {ex.Status.Detail}", nameof(GetReferralAsync));
                return BaseResult<Referral>.CreateFailureResult("MessageGenericError_Text");
            }
            catch (Exception ex)
            {
                // Exceptions outside gRPC are logged by message and map to the generic key.
                LogHelper.Error($"GetReferral Unhandled Exception: {ex.Message}", nameof(GetReferralAsync));
                return BaseResult<Referral>.CreateFailureResult("MessageGenericError_Text");
            }
        }
        // Kept for the compiler, and it uses the network key.
        return BaseResult<Referral>.CreateFailureResult("MessageNetworkFailure_Text");
    }

    /// <summary>
    /// The token is the only field in the request. There is no app channel or language.
    /// </summary>
    public async System.Threading.Tasks.Task<BaseResult<UserReferral>> GetUserReferralAsync(string token, int timeoutSeconds)
    {
        const int maxRetries = 1;
        for (int attempt = 0; attempt <= maxRetries; attempt++)
        {
            try
            {
                var channel = await _grpcChannelProvider.GetChannelAsync();
                var interceptedChannel = channel.Intercept(_interceptor);
                var client = new ApiClient(interceptedChannel);

                // Only Token is set. The other request fields keep their protobuf defaults.
                var request = new GetUserReferral.Types.Request
                {
                    Token = token
                };

                // The timeout is per attempt; two attempts can together last up to twice
                // timeoutSeconds.
                var cts = new System.Threading.CancellationTokenSource(TimeSpan.FromSeconds(timeoutSeconds));
                var response = await client.GetUserReferralAsync(request, cancellationToken: cts.Token);
                // response.Referral here is typed UserReferral, a different type from the one
                // GetReferralAsync returns under the same field name.
                return BaseResult<UserReferral>.CreateSuccessResult(response.Referral);
            }
            catch (RpcException ex) when ((ex.StatusCode == StatusCode.Unavailable || ex.StatusCode == StatusCode.DeadlineExceeded || ex.StatusCode == StatusCode.Cancelled) && attempt == 0)
            {
                LogHelper.Error($"gRPC GetUserReferral connectivity failure, switching URL: {ex.Status.Detail}", nameof(GetUserReferralAsync));
                // Awaited, so the retry asks the provider for a channel only after the switch.
                await _grpcChannelProvider.OnCallFailedAsync();
            }
            catch (RpcException ex) when (ex.StatusCode == StatusCode.Unavailable || ex.StatusCode == StatusCode.DeadlineExceeded || ex.StatusCode == StatusCode.Cancelled)
            {
                // Not awaited, so the failure returns without waiting for the switch.
                _grpcChannelProvider.OnCallFailedAsync();
                LogHelper.Error($"gRPC GetUserReferral connection failure after retry: {ex.Status.Detail}", nameof(GetUserReferralAsync));
                return BaseResult<UserReferral>.CreateFailureResult("MessageNetworkFailure_Text");
            }
            catch (RpcException ex)
            {
                // Non-connectivity statuses go straight to the generic key without a second
                // attempt.
                LogHelper.Error($"gRPC GetUserReferral Failed: {ex.Status.Detail}", nameof(GetUserReferralAsync));
                return BaseResult<UserReferral>.CreateFailureResult("MessageGenericError_Text");
            }
            catch (Exception ex)
            {
                // Exceptions outside gRPC also end in the generic key.
                LogHelper.Error($"GetUserReferral Unhandled Exception: {ex.Message}", nameof(GetUserReferralAsync));
                return BaseResult<UserReferral>.CreateFailureResult("MessageGenericError_Text");
            }
        }
        // Kept for the compiler, and it uses the network key like the other methods.
        return BaseResult<UserReferral>.CreateFailureResult("MessageNetworkFailure_Text");
    }
}
