/*
 * Wraps the auth and user gRPC endpoints for login, registration, logout, email verification and
 * session checks, and turns every outcome into a BaseResult instead of letting exceptions escape.
 * Each method gets the current channel from the channel provider, wraps it with the shared
 * interceptor, builds a client and sends one request under a timeout. All methods share the same
 * two-attempt loop. A connectivity failure on the first try awaits the provider's failure hook and
 * retries on whatever channel it then hands out, while a second failure returns a network-failure
 * key. Server error details are translated into keys ending in _Text, which callers receive as the
 * failure message.
 */
using Grpc.Core;
using Grpc.Core.Interceptors;
using IxreZo.Core.Enums;
using IxreZo.Core.Managers;
using IxreZo.Core.Models.Response;
using System.Diagnostics;
using System.Net.NetworkInformation;
using Channel = Evlalor.Types.Channel;
using IxreZo.Core.Helpers;
using IxreZo.Core.Models.Results.Base;
using IxreZo.Core.Options;
using IxreZo.Core.Services.Grpc;

namespace IxreZo.Core.Services;

/// <summary>
/// Keeps no per-call state of its own. Every method builds its channel, client and timeout afresh,
/// so concurrent calls share only the injected provider, the interceptor and the state manager from
/// BaseService.
/// </summary>
public class AuthService : BaseService, IAuthService
{
    /// <summary>
    /// Supplies the channel for each attempt and is notified through OnCallFailedAsync when a call
    /// cannot reach the server. The next GetChannelAsync after that notification is what the retry
    /// uses.
    /// </summary>
    private readonly IGrpcChannelProvider _grpcChannelProvider;
    /// <summary>
    /// Applied to every channel through Intercept, so all five calls go out through this same
    /// interceptor instance.
    /// </summary>
    private readonly ClientMetadataInterceptor _interceptor;
    public AuthService(IStateManager stateManager, IAppSettings appSettings,
        IGrpcChannelProvider grpcChannelProvider, 
        ClientMetadataInterceptor interceptor) : base(stateManager, appSettings)
    {
        _grpcChannelProvider = grpcChannelProvider;
        _interceptor = interceptor;
    }

    /// <summary>
    /// User login
    /// </summary>
    public async Task<BaseResult<Evlalor.Services.Auth.Login.Types.Response>>  LoginAsync(string username, string password, string appVersion,string appId, string deviceId, string sourceId,string language,int timeoutSeconds)
    {
        // Attempt 0 is the first try and attempt 1 the only retry. Every catch returns on attempt
        // 1, so at most two calls are sent.
        int attempt = 0;
        while (attempt < 2)
        {
            try
            {
                // Fetched inside the loop so the retry picks up whatever channel the provider
                // holds after OnCallFailedAsync has run.
                var channel = await _grpcChannelProvider.GetChannelAsync();
                var invoker = channel.Intercept(_interceptor);
                var client = new Evlalor.Services.Auth.Api.ApiClient(invoker);

                // The password goes through HashHelper.ComputeSha1Hash before it is sent, as in
                // RegisterAsync, so both requests carry it in the same form.
                var request = new Evlalor.Services.Auth.Login.Types.Request
                {
                    Name = username,
                    Password = HashHelper.ComputeSha1Hash(password),
                    DeviceId = deviceId
                };

                // When the timeout elapses the call is cancelled, and gRPC surfaces that as an
                // RpcException with StatusCode.Cancelled, which the first catch treats as a
                // connectivity failure. With timeoutSeconds = 10, a login that never answers takes
                // about 20 seconds, plus provider time, before the network-failure key comes back.
                var cts = new CancellationTokenSource(TimeSpan.FromSeconds(timeoutSeconds));
                var cancellationToken = cts.Token;

                // Times only the LoginAsync call, not channel acquisition, so the logged figure
                // excludes any delay in the provider.
                var stopwatch = new Stopwatch();
                stopwatch.Start();

                var result = await client.LoginAsync(request,null,null, cancellationToken);

                stopwatch.Stop();
                LogHelper.Information($"gRPC User Login Execution Time: {stopwatch.ElapsedMilliseconds} ms", "LoginAsync");

                // A reply without a User counts as invalid. The exception thrown here is caught by
                // the last catch below and becomes MessageGenericError_Text without a retry.
                if (result == null || result.User == null)
                {
                    throw new InvalidOperationException("Failed to receive valid data from server");
                }

                return BaseResult<Evlalor.Services.Auth.Login.Types.Response>.CreateSuccessResult(result, null);
            }
            catch (RpcException ex) when (ex.StatusCode == StatusCode.Unavailable || ex.StatusCode == StatusCode.DeadlineExceeded || ex.StatusCode == StatusCode.Cancelled)
            {
                // Unavailable, DeadlineExceeded and Cancelled are the only retried status codes.
                // This filtered catch sits above the plain RpcException catch, so these codes
                // never reach the detail mapping.
                if (attempt == 0)
                {
                     LogHelper.Error("gRPC Login connectivity failure, switching URL: " + ex.Status.Detail, "LoginAsync");
                    // Awaited so the provider has finished its failure handling before the loop
                    // asks it for a channel again.
                    await _grpcChannelProvider.OnCallFailedAsync();
                }
                else
                {
                    // Failed again after switch attempt
                    _ = _grpcChannelProvider.OnCallFailedAsync();
                    LogHelper.Error("gRPC Login connection failure after retry: " + ex.Status.Detail, "LoginAsync");
                    // Both attempts failed to connect. The provider was notified on the line above
                    // without awaiting, so this result returns while that notification may still
                    // be running.
                    return BaseResult<Evlalor.Services.Auth.Login.Types.Response>.CreateFailureResult("MessageNetworkFailure_Text");
                }
            }
            catch (RpcException ex)
            {
                // Any other status is taken as the server's final answer and is not retried.
                var detail = ex.Status.Detail;

                // Only Internal and NotFound details are mapped here. Wrong password, missing name
                // or password, and unknown user all collapse to one key, so the result does not
                // tell them apart. A detail that matches nothing passes through unchanged, so the
                // caller receives the raw server string.
                if (ex.StatusCode == StatusCode.Internal || ex.StatusCode == StatusCode.NotFound)
                {
                    if (detail == "password_incorrect" || detail == "missing_name_or_password" || detail == "user_not_found")
                    {
                        detail = "MessageUserInfoIncorrect_Text";
                    }
                    else if (detail == "invalid_email")
                    {
                        detail = "MessageUserEmailInvalid_Text";
                    }
                    else if (detail == "user_deleted")
                    {
                        detail = "MessageUserDeleted_Text";
                    }
                    else if (detail == "user_disabled")
                    {
                        detail = "MessageUserDisabled_Text";
                    }
                }
                else if (ex.StatusCode == StatusCode.Aborted && detail == "login_password_max_try")
                {
                    // Aborted is mapped only together with login_password_max_try. Any other
                    // Aborted detail falls through unchanged.
                    detail = "MessageUserAttemptMax_Text";
                }

                // The log keeps the original server detail while the result carries the mapped
                // key. A null detail falls back to the generic key.
                LogHelper.Error("gRPC Login Failed: " + ex.Status.Detail, "LoginAsync");
                return BaseResult<Evlalor.Services.Auth.Login.Types.Response>.CreateFailureResult(detail ?? "MessageGenericError_Text");
            }
            catch (System.Net.Http.HttpRequestException ex) when (ex.InnerException is System.Net.Sockets.SocketException)
            {
                // Socket errors wrapped in HttpRequestException get the same first-attempt retry
                // as the filtered RpcException codes, but without any log lines.
                if (attempt == 0)
                {
                    await _grpcChannelProvider.OnCallFailedAsync();
                }
                else
                {
                    _ = _grpcChannelProvider.OnCallFailedAsync();
                    return BaseResult<Evlalor.Services.Auth.Login.Types.Response>.CreateFailureResult("MessageNetworkFailure_Text");
                }
            }
            catch (Exception ex)
            {
                // Also receives the invalid-reply exception thrown above. Nothing that lands here
                // is retried.
                LogHelper.Error("Login Unhandled Exception: " + ex.Message, "LoginAsync");
                return BaseResult<Evlalor.Services.Auth.Login.Types.Response>.CreateFailureResult("MessageGenericError_Text");
            }
            // Reached only after a first-attempt connectivity failure, since every other path has
            // already returned.
            attempt++;
        }
        // Network-failure key returned if the loop finishes both attempts without a result.
        return BaseResult<Evlalor.Services.Auth.Login.Types.Response>.CreateFailureResult("MessageNetworkFailure_Text");
    }

    /// <summary>
    /// User registration
    /// </summary>
    public async Task<BaseResult<Evlalor.Services.User.Create.Types.Response>> RegisterAsync(string password,string refercode, string appId,string deviceId, string language, int timeoutSeconds)
    {
        // Reads the language from the shared settings state rather than the language argument.
        // zh_Hans maps to zhs, en_US to en, and any other value also to zhs.
        var languageCode = _stateManager.SettingState.Language switch
        {
            LanguageEnum.zh_Hans => "zhs",
            LanguageEnum.en_US => "en",
            _ => "zhs"
        };

        int attempt = 0;
        while (attempt < 2)
        {
            try
            {
                // Same channel-per-attempt pattern as LoginAsync, using the user API client
                // instead of the auth one.
                var grpcChannel = await _grpcChannelProvider.GetChannelAsync();
                var invoker = grpcChannel.Intercept(_interceptor);
                var client = new Evlalor.Services.User.Api.ApiClient(invoker);

                // Region "all", Channel.Home and the refer code go with every registration. The
                // two referral errors mapped below come back for that refer code.
                var request = new Evlalor.Services.User.Create.Types.Request
                {
                    Email = "",
                    Password = HashHelper.ComputeSha1Hash(password),
                    EmailCode = "",
                    DeviceId = deviceId,
                    Language = languageCode,
                    Meta = new Evlalor.Types.MetaInfo
                    {
                        Region = "all"
                    },
                    Channel = Channel.Home,
                    ReferCode = refercode,
                };

                var cts = new CancellationTokenSource(TimeSpan.FromSeconds(timeoutSeconds));
                var cancellationToken = cts.Token;

                var result = await client.CreateAsync(request,null,null, cancellationToken);

                // Same User check as login: a missing User throws and ends as
                // MessageGenericError_Text.
                if (result == null || result.User == null)
                {
                    throw new InvalidOperationException("Failed to receive valid data from server");
                }

                return BaseResult<Evlalor.Services.User.Create.Types.Response>.CreateSuccessResult(result, null);
            }
            catch (RpcException ex) when (ex.StatusCode == StatusCode.Unavailable || ex.StatusCode == StatusCode.DeadlineExceeded || ex.StatusCode == StatusCode.Cancelled)
            {
                if (attempt == 0)
                {
                    LogHelper.Error("gRPC Register connectivity failure, switching URL: " + ex.Status.Detail, "RegisterAsync");
                    await _grpcChannelProvider.OnCallFailedAsync();
                }
                else
                {
                    _ = _grpcChannelProvider.OnCallFailedAsync();
                    LogHelper.Error("gRPC Register connection failure after retry: " + ex.Status.Detail, "RegisterAsync");
                    return BaseResult<Evlalor.Services.User.Create.Types.Response>.CreateFailureResult("MessageNetworkFailure_Text");
                }
            }
            catch (RpcException ex)
            {
                var detail = ex.Status.Detail;

                // Only the two referral errors are mapped. For example, Internal with
                // already_redeemed returns MessageUserRegisterReferRedeem_Text, while any other
                // detail reaches the caller as the server sent it.
                if (ex.StatusCode == StatusCode.Internal || ex.StatusCode == StatusCode.NotFound)
                {
                    if (detail == "invalid_ref_userId")
                    {
                        detail = "MessageUserRegisterInvalidRefer_Text";
                    }
                    else if (detail == "already_redeemed")
                    {
                        detail = "MessageUserRegisterReferRedeem_Text";
                    }
                }

                LogHelper.Error("gRPC Register Failed: " + ex.Status.Detail, "RegisterAsync");
                return BaseResult<Evlalor.Services.User.Create.Types.Response>.CreateFailureResult(detail ?? "MessageGenericError_Text");
            }
            catch (System.Net.Http.HttpRequestException ex) when (ex.InnerException is System.Net.Sockets.SocketException)
            {
                // Handled like the login socket case: the provider is awaited on the first
                // attempt, and the network key is returned on the second.
                if (attempt == 0)
                {
                    await _grpcChannelProvider.OnCallFailedAsync();
                }
                else
                {
                    _ = _grpcChannelProvider.OnCallFailedAsync();
                    return BaseResult<Evlalor.Services.User.Create.Types.Response>.CreateFailureResult("MessageNetworkFailure_Text");
                }
            }
            catch (Exception ex)
            {
                LogHelper.Error("Register Unhandled Exception: " + ex.Message, "RegisterAsync");
                return BaseResult<Evlalor.Services.User.Create.Types.Response>.CreateFailureResult("MessageGenericError_Text");
            }
            attempt++;
        }
        return BaseResult<Evlalor.Services.User.Create.Types.Response>.CreateFailureResult("MessageNetworkFailure_Text");
    }

    /// <summary>
    /// User exit
    /// </summary>
    public async Task<BaseResult<bool>> LogoutAsync(string externalToken,string appId, string language, int timeoutSeconds)
    {
        int attempt = 0;
        while (attempt < 2)
        {
            try
            {
                var channel = await _grpcChannelProvider.GetChannelAsync();
                var invoker = channel.Intercept(_interceptor);
                var client = new Evlalor.Services.Auth.Api.ApiClient(invoker);

                var request = new Evlalor.Services.Auth.Logout.Types.Request
                {
                    Token = externalToken
                };

                var cts = new CancellationTokenSource(TimeSpan.FromSeconds(timeoutSeconds));
                var cancellationToken = cts.Token;

                // The reply body is ignored, and returning from this call without an exception is
                // itself the success signal.
                await client.LogoutAsync(request,null,null, cancellationToken);

                return BaseResult<bool>.CreateSuccessResult(true, null);
            }
            catch (RpcException ex) when (ex.StatusCode == StatusCode.Unavailable || ex.StatusCode == StatusCode.DeadlineExceeded || ex.StatusCode == StatusCode.Cancelled)
            {
                if (attempt == 0)
                {
                    LogHelper.Error("gRPC Logout connectivity failure, switching URL: " + ex.Status.Detail, "LogoutAsync");
                    await _grpcChannelProvider.OnCallFailedAsync();
                }
                else
                {
                    _ = _grpcChannelProvider.OnCallFailedAsync();
                    LogHelper.Error("gRPC Logout connection failure after retry: " + ex.Status.Detail, "LogoutAsync");
                    return BaseResult<bool>.CreateFailureResult("MessageNetworkFailure_Text");
                }
            }
            catch (RpcException ex)
            {
                // Server-side logout errors are not mapped, so every one returns the generic key.
                LogHelper.Error("gRPC Logout Failed: " + ex.Status.Detail, "LogoutAsync");
                return BaseResult<bool>.CreateFailureResult("MessageGenericError_Text");
            }
            catch (Exception ex)
            {
                // There is no HttpRequestException catch here, so socket failures land in this
                // block and are not retried, unlike in login and registration.
                LogHelper.Error("Logout Unhandled Exception: " + ex.Message, "LogoutAsync");
                return BaseResult<bool>.CreateFailureResult("MessageGenericError_Text");
            }
            attempt++;
        }
        return BaseResult<bool>.CreateFailureResult("MessageNetworkFailure_Text");
    }

    /// <summary>
    /// Send email verification
    /// </summary>
    public async Task<BaseResult<bool?>> VerifyEmailAsync(string externalToken, string email, string appId, string language, int timeoutSeconds)
    {
        // Same language mapping as RegisterAsync, taken from the shared settings state.
        var languageCode = _stateManager.SettingState.Language switch
        {
            LanguageEnum.zh_Hans => "zhs",
            LanguageEnum.en_US => "en",
            _ => "zhs"
        };

        int attempt = 0;
        while (attempt < 2)
        {
            try
            {
                var grpcChannel = await _grpcChannelProvider.GetChannelAsync();
                var invoker = grpcChannel.Intercept(_interceptor);
                var client = new Evlalor.Services.User.Api.ApiClient(invoker);

                // Sends appId as AppName alongside the caller's token and the email to verify.
                var request = new Evlalor.Services.User.CreateVerifylink.Types.Request
                {
                    Token = externalToken,
                    Email = email,
                    Language = languageCode,
                    AppName = appId,
                };

                var cts = new CancellationTokenSource(TimeSpan.FromSeconds(timeoutSeconds));
                var cancellationToken = cts.Token;

                await client.CreateVerifylinkAsync(request, null, null, cancellationToken);

                return BaseResult<bool?>.CreateSuccessResult(true, null);
            }
            catch (RpcException ex) when (ex.StatusCode == StatusCode.Unavailable || ex.StatusCode == StatusCode.DeadlineExceeded || ex.StatusCode == StatusCode.Cancelled)
            {
                if (attempt == 0)
                {
                    LogHelper.Error("gRPC VerifyEmail connectivity failure, switching URL: " + ex.Status.Detail, "VerifyEmailAsync");
                    await _grpcChannelProvider.OnCallFailedAsync();
                }
                else
                {
                    _ = _grpcChannelProvider.OnCallFailedAsync();
                    LogHelper.Error("gRPC VerifyEmail connection failure after retry: " + ex.Status.Detail, "VerifyEmailAsync");
                    return BaseResult<bool?>.CreateFailureResult("MessageNetworkFailure_Text");
                }
            }
            catch (RpcException ex)
            {
                var detail = ex.Status.Detail;

                // Unlike the other methods, only StatusCode.Unknown is inspected, and only
                // already_registered is translated. Any other detail passes through as sent.
                if (ex.StatusCode == StatusCode.Unknown)
                {
                    if (detail == "already_registered")
                    {
                        detail = "MessageEmailAlreadyRegistered_Text";
                    }
                }

                LogHelper.Error("gRPC VerifyEmail Failed: " + ex.Status.Detail, "VerifyEmailAsync");
                return BaseResult<bool?>.CreateFailureResult(detail ?? "MessageGenericError_Text");
            }
            catch (Exception ex)
            {
                // Socket failures also end here, without a retry.
                LogHelper.Error("VerifyEmail Unhandled Exception: " + ex.Message, "VerifyEmailAsync");
                return BaseResult<bool?>.CreateFailureResult("MessageGenericError_Text");
            }
            attempt++;
        }
        return BaseResult<bool?>.CreateFailureResult("MessageNetworkFailure_Text");
    }

    /// <summary>
    /// Check login status
    /// </summary>
    public async Task<BaseResult<Evlalor.Services.User.Get.Types.Response>> CheckSessionAsync(string externalToken, string appId, string language, int timeoutSeconds)
    {
        // Every path in this method returns a success result, and the payload carries the outcome.
        // A filled Response means the server answered, an empty Response means the token was
        // rejected with one of four details, and null means the state could not be determined.
        Evlalor.Services.User.Get.Types.Response? userinfo = null;

        int attempt = 0;
        while (attempt < 2)
        {
            try
            {
                var channel = await _grpcChannelProvider.GetChannelAsync();
                var invoker = channel.Intercept(_interceptor);
                var client = new Evlalor.Services.User.Api.ApiClient(invoker);

                // The device id comes from the shared app state, not from any parameter.
                var request = new Evlalor.Services.User.Get.Types.Request
                {
                    Token = externalToken,
                    DeviceId = _stateManager.AppState.DeviceId
                };

                var cts = new CancellationTokenSource(TimeSpan.FromSeconds(timeoutSeconds));
                var cancellationToken = cts.Token;

                userinfo = await client.GetAsync(request, null, null, cancellationToken);

                return BaseResult<Evlalor.Services.User.Get.Types.Response>.CreateSuccessResult(userinfo,null);
            }
            catch (RpcException ex) when (ex.StatusCode == StatusCode.Unavailable || ex.StatusCode == StatusCode.DeadlineExceeded || ex.StatusCode == StatusCode.Cancelled)
            {
                if (attempt == 0)
                {
                    LogHelper.Error("gRPC CheckSession connectivity failure, switching URL: " + ex.Status.Detail, "CheckSessionAsync");
                    await _grpcChannelProvider.OnCallFailedAsync();
                }
                else
                {
                    _ = _grpcChannelProvider.OnCallFailedAsync();
                    // After a failed retry the session is reported as null, which keeps it
                    // distinct from the empty Response used for a rejected token.
                    userinfo = null;
                    LogHelper.Error("gRPC CheckSession connection failure after retry: " + ex.Status.Detail, "CheckSessionAsync");
                    return BaseResult<Evlalor.Services.User.Get.Types.Response>.CreateSuccessResult(userinfo, null);
                }
            }
            catch (RpcException ex)
            {
                userinfo = null;
                LogHelper.Error("gRPC CheckSession Failed: " + ex.Status.Detail,"CheckSessionAsync");
                // Only Unauthenticated with user_not_found, unauthorized, user_deleted or
                // user_disabled yields the empty Response. For example, Unauthenticated with any
                // other detail, or PermissionDenied with unauthorized, returns null instead.
                if (ex.StatusCode == StatusCode.Unauthenticated)
                {
                    var detail = ex.Status.Detail;
                    if (detail == "user_not_found" || detail == "unauthorized" || detail == "user_deleted" || detail == "user_disabled")
                    {
                        userinfo = new Evlalor.Services.User.Get.Types.Response();
                        return BaseResult<Evlalor.Services.User.Get.Types.Response>.CreateSuccessResult(userinfo, null);
                    }
                }
                return BaseResult<Evlalor.Services.User.Get.Types.Response>.CreateSuccessResult(userinfo, null);
            }
            catch (Exception)
            {
                // Any other exception, socket errors included, also yields null without a retry.
                userinfo = null;
                return BaseResult<Evlalor.Services.User.Get.Types.Response>.CreateSuccessResult(userinfo, null);
            }
            attempt++;
        }
        // userinfo is still null when control gets here, so this reports the session as
        // undetermined.
        return BaseResult<Evlalor.Services.User.Get.Types.Response>.CreateSuccessResult(userinfo, null);
    }
}
