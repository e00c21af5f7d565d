/*
 * Wraps four gRPC calls: fetching the newest app version for the running OS, listing the signed-in
 * user's devices, unbinding one device, and reading the maximum number of online devices from the
 * app configuration. Each method gets a channel from the shared channel provider, wraps it with
 * the metadata interceptor, builds a client and request, and limits the call with its own timeout.
 * A method runs at most two attempts. A connectivity failure on the first attempt notifies the
 * provider and loops; later or other failures are logged and turned into a failed BaseResult
 * carrying a message key. Request data such as the app version, device id and external user token
 * is read from the shared state manager.
 */
using System.Net.Http.Json;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Text.Json;
using Device = Evlalor.Services.Device;
using IxreZo.Core.Exceptions;
using IxreZo.Core.Helpers;
using IxreZo.Core.Managers;
using IxreZo.Core.Models.Data;
using IxreZo.Core.Models.Results.Base;
using IxreZo.Core.Models.Response;
using IxreZo.Core.Options;
using OsArchitecture = System.Runtime.InteropServices.Architecture;
using IxreZo.Core.Services.Grpc;
using Evlalor.Types;
using Grpc.Core;
using Grpc.Core.Interceptors;

namespace IxreZo.Core.Services
{
    /// <summary>
    /// The base class supplies the _stateManager and _appSettings members that the methods below
    /// read for request data.
    /// </summary>
    public class ToolService : BaseService, IToolService
    {
        /// <summary>
        /// Source of the gRPC channel for every attempt; connectivity failures are reported back to
        /// it through OnCallFailedAsync.
        /// </summary>
        private readonly IGrpcChannelProvider _grpcChannelProvider;
        /// <summary>
        /// Applied to every call by wrapping the channel's invoker, so each client built below
        /// passes through this interceptor.
        /// </summary>
        private readonly ClientMetadataInterceptor _interceptor;

        public ToolService(IStateManager stateManager, IAppSettings appSettings, 
            IGrpcChannelProvider grpcChannelProvider,
            ClientMetadataInterceptor interceptor) : base(stateManager, appSettings)
        {
            _grpcChannelProvider = grpcChannelProvider;
            _interceptor = interceptor;
        }

        /// <summary>
        /// Get the latest version of the application (gRPC)
        /// </summary>
        public async Task<BaseResult<UpdateVersionInfo>> GetLatestAppVersionAsync(string appId, string language, int timeoutSeconds)
        {
            // Two attempts in total: the first call, plus one retry after the channel provider has
            // been told to switch servers. A second connectivity failure ends the loop.
            int maxAttempts = 2;
            // Counts finished attempts. The catch filters test it for 0 to tell the first failure,
            // which is retried, from the second, which ends the method.
            int attempt = 0;

            while (attempt < maxAttempts)
            {
                try
                {
                    // The channel is fetched inside the loop, so the retry uses whatever channel
                    // the provider hands out after OnCallFailedAsync has run.
                    var channel = await _grpcChannelProvider.GetChannelAsync();
                    var invoker = channel.Intercept(_interceptor);
                    var client = new Evlalor.Services.Update.V3.Api.ApiClient(invoker);

                    // An appId that does not parse as an AppId name (case-insensitive) falls back
                    // to AppId.EvlaLor, and no error is raised.
                    var parsedAppId = AppId.EvlaLor;
                    if (Enum.TryParse<AppId>(appId, ignoreCase: true, out var localAppId))
                    {
                        parsedAppId = localAppId;
                    }

                    // OS & Architecture detection
                    OsType osType = OsType.Windows;
                    Evlalor.Types.Architecture chipArchitecture = Evlalor.Types.Architecture.Unspecified;
                    // Any OS other than macOS, Linux included, is reported as Windows with an
                    // Unspecified chip architecture.
                    if (OperatingSystem.IsMacOS())
                    {
                        osType = OsType.Macos;
                        var osArch = System.Runtime.InteropServices.RuntimeInformation.OSArchitecture;
                        // For example, OSArchitecture Arm64 prints as "Arm64", lowercases to
                        // "arm64" and maps to AppleSilicon; X64, or any other value, maps to
                        // Intel64.
                        chipArchitecture = osArch.ToString().ToLower() == "arm64" 
                            ? Evlalor.Types.Architecture.AppleSilicon 
                            : Evlalor.Types.Architecture.Intel64;
                    }

                    // The server gets the running version from app state. The channel is always
                    // Home and BundleId is sent empty.
                    var request = new Evlalor.Services.Update.V3.GetAppVersion.Types.Request
                    {
                        CurVersion = _stateManager.AppState.Version,
                        AppId = parsedAppId,
                        Platform = osType,
                        Channel = Evlalor.Types.Channel.Home,
                        BundleId = "",
                        ChipArchitecture = chipArchitecture
                    };

                    // The timeout covers only this one call. The token source is created anew on
                    // each attempt, so a retry gets a full new budget of timeoutSeconds
                    // seconds.
                    var cts = new CancellationTokenSource(TimeSpan.FromSeconds(timeoutSeconds));
                    var cancellationToken = cts.Token;

                    // When the token source fires, the call fails with an RpcException of status
                    // Cancelled, which the first two catch clauses treat as a connectivity
                    // failure.
                    var response = await client.GetAppVersionAsync(request, cancellationToken: cancellationToken);

                    // This InvalidOperationException is caught by the generic handler below, so a
                    // null reply gives MessageGenericError_Text with no retry.
                    if (response == null)
                    {
                        // IMPORTANT: No fallback values
                        throw new InvalidOperationException("Failed to receive valid data from server");
                    }

                    // Find best platform info
                    string platformUrl = "";
                    string platformVersion = "";
                    string platformLeastVersion = "";

                    // Only the block for the running OS is read. If that block is missing, the
                    // result is still a success, with Version, DownloadUrl and LeastVersion all
                    // empty strings.
                    if (osType == OsType.Windows && response.Windows != null)
                    {
                        platformVersion = response.Windows.Version;
                        // With no package or an empty URL list, Version is kept but DownloadUrl
                        // and LeastVersion stay empty, so LeastVersion is only reported together
                        // with a download URL.
                        if (response.Windows.Package != null && response.Windows.Package.DownloadUrl.Count > 0)
                        {
                            platformUrl = response.Windows.Package.DownloadUrl[0]; // Get first URL
                            platformLeastVersion = response.Windows.LeastVersion;
                        }
                    }
                    else if (osType == OsType.Macos && response.Macos != null)
                    {
                        platformVersion = response.Macos.Version;
                        if (response.Macos.Package != null && response.Macos.Package.DownloadUrl.Count > 0)
                        {
                            platformUrl = response.Macos.Package.DownloadUrl[0]; // Get first URL
                            platformLeastVersion = response.Macos.LeastVersion;
                        }
                    }

                    // Success here does not mean an update exists: empty strings mean the server
                    // sent nothing usable for this platform.
                    return BaseResult<UpdateVersionInfo>.CreateSuccessResult(new UpdateVersionInfo
                    {
                        Version = platformVersion,
                        DownloadUrl = platformUrl,
                        LeastVersion = platformLeastVersion
                    });
                }
                catch (RpcException ex) when ((ex.StatusCode == global::Grpc.Core.StatusCode.Unavailable || 
                                             ex.StatusCode == global::Grpc.Core.StatusCode.DeadlineExceeded || 
                                             ex.StatusCode == global::Grpc.Core.StatusCode.Cancelled) && attempt == 0)
                {
                    // First-attempt connectivity failure. The provider call is awaited so it
                    // finishes before the next GetChannelAsync; control then falls through to
                    // attempt++.
                    LogHelper.Error($"gRPC GetLatestAppVersion connectivity failure, switching URL: {ex.Status.Detail}", nameof(GetLatestAppVersionAsync));
                    await _grpcChannelProvider.OnCallFailedAsync();
                }
                catch (RpcException ex) when (ex.StatusCode == global::Grpc.Core.StatusCode.Unavailable || 
                                             ex.StatusCode == global::Grpc.Core.StatusCode.DeadlineExceeded || 
                                             ex.StatusCode == global::Grpc.Core.StatusCode.Cancelled)
                {
                    // On the second failure the provider is still notified, but the task is
                    // discarded rather than awaited, so the failure result returns without waiting
                    // for it.
                    _ = _grpcChannelProvider.OnCallFailedAsync();
                    LogHelper.Error($"gRPC GetLatestAppVersion connection failure after retry: {ex.Status.Detail}", nameof(GetLatestAppVersionAsync));
                    return BaseResult<UpdateVersionInfo>.CreateFailureResult("MessageNetworkFailure_Text");
                }
                catch (RpcException ex)
                {
                    // Any other gRPC status, for example NotFound or Unauthenticated, is logged
                    // and not retried.
                    LogHelper.Error($"gRPC GetLatestAppVersion Failed: {ex.Status.Detail}", nameof(GetLatestAppVersionAsync));
                    return BaseResult<UpdateVersionInfo>.CreateFailureResult("MessageGenericError_Text");
                }
                catch (HttpRequestException ex) when (ex.InnerException is SocketException && attempt == 0)
                {
                    // A socket-level failure wrapped in HttpRequestException is retried the same
                    // way as the gRPC connectivity statuses, but with no log entry.
                    await _grpcChannelProvider.OnCallFailedAsync();
                }
                catch (HttpRequestException ex) when (ex.InnerException is SocketException)
                {
                    // Second socket failure: the provider is notified without awaiting, and the
                    // network-failure key is returned.
                    _ = _grpcChannelProvider.OnCallFailedAsync();
                    return BaseResult<UpdateVersionInfo>.CreateFailureResult("MessageNetworkFailure_Text");
                }
                catch (Exception ex)
                {
                    // Everything else ends here with no retry, including the null-reply
                    // InvalidOperationException and any exception type not matched above.
                    LogHelper.Error($"GetLatestAppVersion Unhandled Exception: {ex.Message}", nameof(GetLatestAppVersionAsync));
                    return BaseResult<UpdateVersionInfo>.CreateFailureResult("MessageGenericError_Text");
                }
                // Reached only after one of the two first-attempt catch clauses; every other path
                // has already returned.
                attempt++;
            }
            // This is reached only if the loop runs out without returning. With maxAttempts = 2,
            // every branch on attempt 1 returns, so in practice this line is a safeguard.
            return BaseResult<UpdateVersionInfo>.CreateFailureResult("MessageNetworkFailure_Text");
        }

        /// <summary>
        /// Get device list (gRPC)
        /// </summary>
        public async Task<BaseResult<List<DeviceItem>>> GetDeviceListAsync(string appId, string language, int timeoutSeconds)
        {
            // This uses the same two-attempt, switch-server-on-connectivity-failure pattern as
            // GetLatestAppVersionAsync.
            int maxAttempts = 2;
            int attempt = 0;
 
            while (attempt < maxAttempts)
            {
                try
                {
                    // A new intercepted client is built on every attempt, as in the version check.
                    var channel = await _grpcChannelProvider.GetChannelAsync();
                    var invoker = channel.Intercept(_interceptor);
                    var client = new Evlalor.Services.Device.Api.ApiClient(invoker);
                    
                    // Without a signed-in user the token is sent as an empty string and the call
                    // still goes out.
                    var request = new Evlalor.Services.Device.GetUserDevices.Types.Request
                    {
                        Token = _stateManager.UserState.User?.ExternalToken ?? ""
                    };

                    var cts = new CancellationTokenSource(TimeSpan.FromSeconds(timeoutSeconds));
                    var cancellationToken = cts.Token;

                    var response = await client.GetUserDevicesAsync(request, cancellationToken: cancellationToken);

                    // IMPORTANT: No fallback values. If it fails, it fails.
                    if (response == null || response.Devs == null)
                    {
                        throw new InvalidOperationException("Failed to receive valid data from server");
                    }

                    // Each device from the server becomes one DeviceItem. An empty Devs list gives
                    // a successful empty list.
                    var deviceList = response.Devs.Select(dev => {
                        string platform = "Unknown";
                        string version = "";

                        // The first platform block that is set wins, checked in the order Windows,
                        // macOS, Android, iOS. If none is set, the platform is "Unknown" and the
                        // version is empty.
                        if (dev.Windows != null) { platform = "Windows"; version = dev.Windows.Version; }
                        else if (dev.Macos != null) { platform = "macOS"; version = dev.Macos.Version; }
                        else if (dev.Android != null) { platform = "Android"; version = dev.Android.Version; }
                        else if (dev.Ios != null) { platform = "iOS"; version = dev.Ios.Version; }

                        // Name and DeviceName both take dev.Name. IsCurrentDevice is true only for
                        // entries whose Id equals the DeviceId held in app state.
                        return new DeviceItem
                        {
                            DeviceID = dev.Id,
                            Architecture = dev.Arch,
                            Name = dev.Name,
                            Platform = platform,
                            Version = version,
                            DeviceName = dev.Name,
                            IsCurrentDevice = dev.Id == _stateManager.AppState.DeviceId
                        };
                    }).ToList();

                    return BaseResult<List<DeviceItem>>.CreateSuccessResult(deviceList);
                }
                catch (RpcException ex) when ((ex.StatusCode == global::Grpc.Core.StatusCode.Unavailable || 
                                             ex.StatusCode == global::Grpc.Core.StatusCode.DeadlineExceeded || 
                                             ex.StatusCode == global::Grpc.Core.StatusCode.Cancelled) && attempt == 0)
                {
                    // Same first-attempt handling as the version check: log, await the provider,
                    // then loop.
                    LogHelper.Error($"gRPC GetDeviceList connectivity failure, switching URL: {ex.Status.Detail}", nameof(GetDeviceListAsync));
                    await _grpcChannelProvider.OnCallFailedAsync();
                }
                catch (RpcException ex) when (ex.StatusCode == global::Grpc.Core.StatusCode.Unavailable || 
                                             ex.StatusCode == global::Grpc.Core.StatusCode.DeadlineExceeded || 
                                             ex.StatusCode == global::Grpc.Core.StatusCode.Cancelled)
                {
                    // Second connectivity failure: notify the provider without awaiting and return
                    // the network-failure key.
                    _ = _grpcChannelProvider.OnCallFailedAsync();
                    LogHelper.Error($"gRPC GetDeviceList connection failure after retry: {ex.Status.Detail}", nameof(GetDeviceListAsync));
                    return BaseResult<List<DeviceItem>>.CreateFailureResult("MessageNetworkFailure_Text");
                }
                catch (RpcException ex)
                {
                    LogHelper.Error($"gRPC GetDeviceList Failed: {ex.Status.Detail}", nameof(GetDeviceListAsync));
                    return BaseResult<List<DeviceItem>>.CreateFailureResult("MessageGenericError_Text");
                }
                catch (HttpRequestException ex) when (ex.InnerException is SocketException && attempt == 0)
                {
                    // Socket failure on the first attempt: notify the provider and retry, with no
                    // log entry.
                    await _grpcChannelProvider.OnCallFailedAsync();
                }
                catch (HttpRequestException ex) when (ex.InnerException is SocketException)
                {
                    // Second socket failure: the provider notification is not awaited before the
                    // failure result returns.
                    _ = _grpcChannelProvider.OnCallFailedAsync();
                    return BaseResult<List<DeviceItem>>.CreateFailureResult("MessageNetworkFailure_Text");
                }
                catch (Exception ex)
                {
                    // Also handles the null-reply check above, so missing device data is reported
                    // as a generic error.
                    LogHelper.Error($"GetDeviceList Unhandled Exception: {ex.Message}", nameof(GetDeviceListAsync));
                    return BaseResult<List<DeviceItem>>.CreateFailureResult("MessageGenericError_Text");
                }
                attempt++;
            }
            // Safeguard only; each pass through the loop either returns or retries before this
            // point.
            return BaseResult<List<DeviceItem>>.CreateFailureResult("MessageNetworkFailure_Text");
        }

        /// <summary>
        /// Remove Session / Unbind Device
        /// </summary>
        public async Task<BaseResult<bool>> RemoveSessionAsync(
            string appId,
            string language,
            int timeoutSeconds,
            DeviceItem device)
        {
            // This uses the same two-attempt retry pattern. If the unbind reached the server but
            // the reply was lost, the retry sends the same unbind request again.
            int maxAttempts = 2;
            int attempt = 0;
   
            while (attempt < maxAttempts)
            {
                try
                {
                    var channel = await _grpcChannelProvider.GetChannelAsync();
                    var invoker = channel.Intercept(_interceptor);
                    var client = new Evlalor.Services.Device.Api.ApiClient(invoker);
 
                    // DevId comes from the passed DeviceItem. A null device throws inside the try
                    // and ends in the generic-error branch.
                    var request = new Evlalor.Services.Device.UnbindDevice.Types.Request
                    {
                        Token = _stateManager.UserState.User?.ExternalToken ?? "",
                        DevId = device.DeviceID
                    };

                    var cts = new CancellationTokenSource(TimeSpan.FromSeconds(timeoutSeconds));
                    var cancellationToken = cts.Token;

                    // The reply body is ignored: any call that completes without an exception
                    // counts as a successful unbind.
                    await client.UnbindDeviceAsync(request, cancellationToken: cancellationToken);
                    return BaseResult<bool>.CreateSuccessResult(true);
                }
                catch (RpcException ex) when ((ex.StatusCode == global::Grpc.Core.StatusCode.Unavailable ||
                                              ex.StatusCode == global::Grpc.Core.StatusCode.DeadlineExceeded ||
                                              ex.StatusCode == global::Grpc.Core.StatusCode.Cancelled) && attempt == 0)
                {
                    // First-attempt connectivity failure: await the provider notification, then
                    // the loop sends the unbind again.
                    LogHelper.Error($"gRPC UnbindDevice connectivity failure, switching URL: {ex.Status.Detail}", nameof(RemoveSessionAsync));
                    await _grpcChannelProvider.OnCallFailedAsync();
                }
                catch (RpcException ex) when (ex.StatusCode == global::Grpc.Core.StatusCode.Unavailable || 
                                             ex.StatusCode == global::Grpc.Core.StatusCode.DeadlineExceeded || 
                                             ex.StatusCode == global::Grpc.Core.StatusCode.Cancelled)
                {
                    // Second connectivity failure: notify the provider without awaiting and report
                    // a network failure.
                    _ = _grpcChannelProvider.OnCallFailedAsync();
                    LogHelper.Error($"gRPC UnbindDevice connection failure after retry: {ex.Status.Detail}", nameof(RemoveSessionAsync));
                    return BaseResult<bool>.CreateFailureResult("MessageNetworkFailure_Text");
                }
                catch (RpcException ex)
                {
                    // Non-connectivity gRPC errors end the unbind at once with the generic-error
                    // key.
                    LogHelper.Error($"gRPC UnbindDevice Failed: {ex.Status.Detail}", nameof(RemoveSessionAsync));
                    return BaseResult<bool>.CreateFailureResult("MessageGenericError_Text");
                }
                catch (HttpRequestException ex) when (ex.InnerException is SocketException && attempt == 0)
                {
                    await _grpcChannelProvider.OnCallFailedAsync();
                }
                catch (HttpRequestException ex) when (ex.InnerException is SocketException)
                {
                    _ = _grpcChannelProvider.OnCallFailedAsync();
                    return BaseResult<bool>.CreateFailureResult("MessageNetworkFailure_Text");
                }
                catch (Exception ex)
                {
                    // Any other exception, including one raised while building the request, gives
                    // the generic-error key.
                    LogHelper.Error($"UnbindDevice Unhandled Exception: {ex.Message}", nameof(RemoveSessionAsync));
                    return BaseResult<bool>.CreateFailureResult("MessageGenericError_Text");
                }
                attempt++;
            }
            return BaseResult<bool>.CreateFailureResult("MessageNetworkFailure_Text");
        }

        /// <summary>
        /// Get App Configuration
        /// </summary>
        public async Task<BaseResult<int>> GetAppConfigAsync(int timeoutSeconds)
        {
            // Unlike the other gRPC methods, this one has no HttpRequestException branch. Socket
            // errors fall to the generic handler and are not retried.
            int maxAttempts = 2;
            int attempt = 0;

            while (attempt < maxAttempts)
            {
                try
                {
                    var channel = await _grpcChannelProvider.GetChannelAsync();
                    var invoker = channel.Intercept(_interceptor);
                    var client = new Evlalor.Services.User.Api.ApiClient(invoker);
                    
                    // Windows is true on every OS except macOS, matching the AppChannel choice in
                    // the request below.
                    var appVersion = new Evlalor.Types.AppVersionInfo
                    {
                        Windows = !OperatingSystem.IsMacOS(),
                        Version = _stateManager.AppState.Version
                    };

                    // AppName comes from app settings rather than a parameter, so every caller
                    // gets the configuration for this application's id.
                    var request = new Evlalor.Services.User.GetAppConfig.Types.Request
                    {
                        AppChannel = OperatingSystem.IsMacOS() 
                            ? Evlalor.Types.AppChannel.Macos 
                            : Evlalor.Types.AppChannel.Windows,
                        AppName = _appSettings.AppId,
                        ChannelCode = Evlalor.Types.Channel.Home,
                        AppVersion = appVersion
                    };

                    var cts = new CancellationTokenSource(TimeSpan.FromSeconds(timeoutSeconds));
                    var cancellationToken = cts.Token;

                    // Only MaxOnlineDevices is taken from the config response. An unset field
                    // comes back as the protobuf default of 0, which still counts as a success.
                    var response = await client.GetAppConfigAsync(request, cancellationToken: cancellationToken);

                    return BaseResult<int>.CreateSuccessResult(response.MaxOnlineDevices);
                }
                catch (RpcException ex) when ((ex.StatusCode == global::Grpc.Core.StatusCode.Unavailable || 
                                              ex.StatusCode == global::Grpc.Core.StatusCode.DeadlineExceeded || 
                                              ex.StatusCode == global::Grpc.Core.StatusCode.Cancelled) && attempt == 0)
                {
                    // First-attempt connectivity failure: await the provider, then loop to fetch a
                    // channel again.
                    LogHelper.Error($"gRPC GetAppConfig connectivity failure, switching URL: {ex.Status.Detail}", nameof(GetAppConfigAsync));
                    await _grpcChannelProvider.OnCallFailedAsync();
                }
                catch (RpcException ex) when (ex.StatusCode == global::Grpc.Core.StatusCode.Unavailable || 
                                              ex.StatusCode == global::Grpc.Core.StatusCode.DeadlineExceeded || 
                                              ex.StatusCode == global::Grpc.Core.StatusCode.Cancelled)
                {
                    // Second connectivity failure: notify the provider without awaiting and return
                    // the network-failure key.
                    _ = _grpcChannelProvider.OnCallFailedAsync();
                    LogHelper.Error($"gRPC GetAppConfig connection failure after retry: {ex.Status.Detail}", nameof(GetAppConfigAsync));
                    return BaseResult<int>.CreateFailureResult("MessageNetworkFailure_Text");
                }
                catch (RpcException ex)
                {
                    // Other gRPC statuses are logged with their detail and not retried.
                    LogHelper.Error($"gRPC GetAppConfig Failed: {ex.Status.Detail}", nameof(GetAppConfigAsync));
                    return BaseResult<int>.CreateFailureResult("MessageGenericError_Text");
                }
                catch (Exception ex)
                {
                    // Socket failures wrapped in HttpRequestException also end here, with the
                    // generic-error key rather than the network-failure key the other methods use.
                    LogHelper.Error($"GetAppConfig Unhandled Exception: {ex.Message}", nameof(GetAppConfigAsync));
                    return BaseResult<int>.CreateFailureResult("MessageGenericError_Text");
                }
                attempt++;
            }
            // Safeguard only; both attempts end in a return or a retry before this point.
            return BaseResult<int>.CreateFailureResult("MessageNetworkFailure_Text");
        }
    }
}
