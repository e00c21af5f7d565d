/*
 * Offers three user queries. Two are HTTP requests made through the base class's SendAsync,
 * reading the user's info flag and subscription profile with the access token as the Authorization
 * header; the third is a gRPC call that fetches a sharing URL. The HTTP methods parse the body as
 * a CommonResponse and wrap it in a BaseResult. Socket failures become MessageNetworkFailure_Text
 * and other errors MessageGenericError_Text. The gRPC method follows the two-attempt pattern of
 * the tool service, asking the channel provider for a channel on each attempt and reporting
 * connectivity failures to it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Json;
using System.Threading;
using System.Threading.Tasks;
using Grpc.Core.Interceptors;
using IxreZo.Core.Exceptions;
using IxreZo.Core.Helpers;
using IxreZo.Core.Managers;
using IxreZo.Core.Models.Response;
using IxreZo.Core.Models.Results.Base;
using IxreZo.Core.Options;
using IxreZo.Core.Services.Grpc;

namespace IxreZo.Core.Services
{
    public class UserService : BaseService, IUserService
    {
        /// <summary>
        /// Used only by GetSharingUrlAsync; the HTTP methods go through the base class.
        /// </summary>
        private readonly IGrpcChannelProvider _grpcChannelProvider;
        private readonly ClientMetadataInterceptor _interceptor;

        public UserService(IStateManager stateManager, IAppSettings appSettings,
            IGrpcChannelProvider grpcChannelProvider,
            ClientMetadataInterceptor interceptor) : base(stateManager, appSettings)
        {
            _grpcChannelProvider = grpcChannelProvider;
            _interceptor = interceptor;
        }

        /// <summary>
        /// Blank tokens, network errors and unparsable bodies all come back as failure results
        /// rather than exceptions.
        /// </summary>
        public async Task<BaseResult<bool>> GetUserInfo(string accessToken, int timeoutSeconds)
        {
            // A blank token is rejected before any request is made, so no call is sent without an
            // Authorization header.
            if (string.IsNullOrWhiteSpace(accessToken))
            {
                return BaseResult<bool>.CreateFailureResult("Access token is empty");
            }

            // The token is sent as it is as the Authorization value; no scheme prefix is added
            // here.
            Dictionary<string, string> headers = new()
            {
                { "Authorization", accessToken }
            };

            try
            {
                // The HTTP status is not checked here. The outcome depends only on the
                // deserialized body, and a non-JSON error body makes Deserialize throw into the
                // generic-error branch.
                HttpResponseMessage response = await SendAsync("/info", HttpMethod.Post, null, headers, null, timeoutSeconds, false);
                var json = await response.Content.ReadAsStringAsync();
                var responseDeserializeObject = System.Text.Json.JsonSerializer.Deserialize<CommonResponse<bool>>(json);
                // A body that is the JSON literal null deserializes to null; the throw sends that
                // case to the generic-error branch.
                if (responseDeserializeObject == null)
                {
                    throw new InvalidOperationException("Failed to receive data from server");
                }

                LogHelper.Debug(responseDeserializeObject.Status);
                // The success or failure state comes from the server's CommonResponse, not from
                // the HTTP status.
                return new BaseResult<bool>(responseDeserializeObject);
            }
            catch (HttpRequestException ex) when (ex.InnerException is System.Net.Sockets.SocketException)
            {
                // Both catch blocks log the full exception through Serilog, unlike the gRPC
                // method, which logs only detail text through LogHelper.
                Serilog.Log.Error(ex, "Get user info request failed");
                return BaseResult<bool>.CreateFailureResult("MessageNetworkFailure_Text");
            }
            catch (Exception e)
            {
                Serilog.Log.Error(e, "Get user info request failed");
                return BaseResult<bool>.CreateFailureResult("MessageGenericError_Text");
            }
        }

        /// <summary>
        /// Unlike GetUserInfo, the blank-token check sits inside the try, but it returns before any
        /// request, so the outcome is the same.
        /// </summary>
        public async Task<BaseResult<SubscriptionInfo>> GetSubscriptionInfo(string accessToken, string appVersion,
            int timeoutSeconds)
        {
            try
            {
                if (string.IsNullOrWhiteSpace(accessToken))
                {
                    return BaseResult<SubscriptionInfo>.CreateFailureResult("Access token is empty");
                }

                // The app version is sent as the version query parameter.
                Dictionary<string, string> query = new()
                {
                    { "version", appVersion }
                };

                Dictionary<string, string> headers = new()
                {
                    { "Authorization", accessToken }
                };

                // Sent as GET with the token header. Unlike GetUserInfo, the HTTP status is
                // checked right after.
                HttpResponseMessage response =
                    await SendAsync("/fetch-profile-2", HttpMethod.Get, query, headers, null, timeoutSeconds, false);
                // Any non-success HTTP status is turned into a ServiceException, which the generic
                // catch below maps to MessageGenericError_Text. The exception's message is never
                // shown to the user.
                if (!response.IsSuccessStatusCode)
                {
                    LogHelper.Error(response.StatusCode.ToString());
                    throw new ServiceException("Access token is empty");
                }

                var json = await response.Content.ReadAsStringAsync();
                // A body that is not JSON makes this throw, which the generic catch maps to
                // MessageGenericError_Text.
                var responseDeserializeObject = System.Text.Json.JsonSerializer.Deserialize<CommonResponse<SubscriptionInfo>>(json);
                // A body with null Data is treated as a failure, so callers can rely on Data being
                // set whenever this method reports success.
                if (responseDeserializeObject == null || responseDeserializeObject.Data == null)
                {
                    throw new ServiceException("Response is empty");
                }

                LogHelper.Debug(responseDeserializeObject.Status);

                return new BaseResult<SubscriptionInfo>(responseDeserializeObject);
            }
            catch (HttpRequestException e) when (e.InnerException is System.Net.Sockets.SocketException)
            {
                // Neither failure branch in this method writes a log entry.
                return BaseResult<SubscriptionInfo>.CreateFailureResult("MessageNetworkFailure_Text");
            }
            catch (Exception)
            {
                return BaseResult<SubscriptionInfo>.CreateFailureResult("MessageGenericError_Text");
            }
        }

        /// <summary>
        /// Returns the first sharing URL the server lists for appName, with a two-attempt retry on
        /// connectivity failures.
        /// </summary>
        public async Task<BaseResult<string>> GetSharingUrlAsync(string appName, int timeoutSeconds)
        {
            // This uses the same two-attempt retry on connectivity failures as ToolService. There
            // is no HttpRequestException branch, so socket errors are not retried.
            int maxAttempts = 2;
            int attempt = 0;
 
            while (attempt < maxAttempts)
            {
                try
                {
                    // A channel is fetched on each attempt, so the retry picks up the provider's
                    // state after OnCallFailedAsync.
                    var channel = await _grpcChannelProvider.GetChannelAsync();
                    var invoker = channel.Intercept(_interceptor);
                    var client = new Evlalor.Services.User.Api.ApiClient(invoker);
 
                    var request = new Evlalor.Services.User.GetSharingUrls.Types.Request
                    {
                        AppName = appName
                    };

                    var cts = new CancellationTokenSource(TimeSpan.FromSeconds(timeoutSeconds));
                    var cancellationToken = cts.Token;

                    // The per-attempt token limits this single call to timeoutSeconds; on expiry
                    // the call fails with status Cancelled and is handled as a connectivity
                    // failure.
                    var response = await client.GetSharingUrlsAsync(request, cancellationToken: cancellationToken);
                    // If the server returns no URLs, the result is a success with an empty string.
                    // Callers must check for an empty string, not only the result status.
                    var url = response.Urls.FirstOrDefault() ?? string.Empty;
                    return BaseResult<string>.CreateSuccessResult(url);
                }
                catch (global::Grpc.Core.RpcException ex) when ((ex.StatusCode == global::Grpc.Core.StatusCode.Unavailable || 
                                                       ex.StatusCode == global::Grpc.Core.StatusCode.DeadlineExceeded || 
                                                       ex.StatusCode == global::Grpc.Core.StatusCode.Cancelled) && attempt == 0)
                {
                    // First-attempt connectivity failure: await the provider, then loop and fetch
                    // a channel again.
                    LogHelper.Error($"gRPC GetSharingUrls connectivity failure, switching URL: {ex.Status.Detail}", nameof(GetSharingUrlAsync));
                    await _grpcChannelProvider.OnCallFailedAsync();
                }
                catch (global::Grpc.Core.RpcException ex) when (ex.StatusCode == global::Grpc.Core.StatusCode.Unavailable || 
                                                       ex.StatusCode == global::Grpc.Core.StatusCode.DeadlineExceeded || 
                                                       ex.StatusCode == global::Grpc.Core.StatusCode.Cancelled)
                {
                    // Second connectivity failure: the provider notification is not awaited before
                    // the network-failure result returns.
                    _ = _grpcChannelProvider.OnCallFailedAsync();
                    LogHelper.Error($"gRPC GetSharingUrls connection failure after retry: {ex.Status.Detail}", nameof(GetSharingUrlAsync));
                    return BaseResult<string>.CreateFailureResult("MessageNetworkFailure_Text");
                }
                catch (global::Grpc.Core.RpcException ex)
                {
                    // Other gRPC statuses are not retried and map to the generic-error key.
                    LogHelper.Error($"gRPC GetSharingUrls Failed: {ex.Status.Detail}", nameof(GetSharingUrlAsync));
                    return BaseResult<string>.CreateFailureResult("MessageGenericError_Text");
                }
                catch (Exception ex)
                {
                    // HttpRequestException with a socket cause also ends here, with the
                    // generic-error key.
                    LogHelper.Error($"GetSharingUrls Unhandled Exception: {ex.Message}", nameof(GetSharingUrlAsync));
                    return BaseResult<string>.CreateFailureResult("MessageGenericError_Text");
                }
                attempt++;
            }
            // Safeguard only; both attempts return or retry before this point.
            return BaseResult<string>.CreateFailureResult("MessageNetworkFailure_Text");
        }
    }
}
