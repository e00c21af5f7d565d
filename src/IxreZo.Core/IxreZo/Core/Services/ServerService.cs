/*
 * Fetches the node list and the VIP zones over a channel from the injected provider and returns
 * both raw responses together in one result. One attempt builds a client, then sends GetNodes and
 * GetVipZones one after the other, each under its own timeout, and returns success only when both
 * complete. Connectivity failures cause one endpoint switch and one more attempt, whether they
 * come as a gRPC status or as a socket error wrapped in HttpRequestException. Other failures
 * return at once, some with text built from the exception rather than a localization key.
 */
using System;
using System.Diagnostics;
using System.Net.Http;
using System.Net.Sockets;
using System.Threading.Tasks;
using Grpc.Core.Interceptors;
using Serilog;
using IxreZo.Core.Helpers;
using IxreZo.Core.Managers;
using IxreZo.Core.Models.Data;
using IxreZo.Core.Models.Enums;
using IxreZo.Core.Models.Response;
using IxreZo.Core.Models.Results.Base;
using IxreZo.Core.Options;
using IxreZo.Core.Services.Grpc;
using System.Collections.Concurrent;

namespace IxreZo.Core.Services;

using Evlalor.Services.Nodes.V2;
using static Evlalor.Services.Nodes.V2.Api;

/// <summary>
/// Loads the node list and VIP zones in one result. Both RPCs must succeed on the same attempt for
/// the method to succeed.
/// </summary>
public class ServerService : BaseService, IServerService
{
    /// <summary>
    /// Supplies the channel for each attempt and is told about connectivity failures so that it can
    /// switch endpoints.
    /// </summary>
    private readonly IGrpcChannelProvider _grpcChannelProvider;
    private readonly ClientMetadataInterceptor _interceptor;

    public ServerService(
        IStateManager stateManager,
        IAppSettings appSettings,
        IGrpcChannelProvider grpcChannelProvider,
        ClientMetadataInterceptor interceptor)
        : base(stateManager, appSettings)
    {
        // Unlike PromotionService, null dependencies fail here at construction with
        // ArgumentNullException, not later inside a call.
        _grpcChannelProvider = grpcChannelProvider ?? throw new ArgumentNullException(nameof(grpcChannelProvider));
        _interceptor = interceptor ?? throw new ArgumentNullException(nameof(interceptor));
    }

    /// <summary>
    /// When isTimerTrigger is set, timeoutSeconds is replaced by a fixed 15 and the timing logs
    /// are skipped.
    /// </summary>
    public async Task<BaseResult<SubscribedServersResponse>> GetSubscribedServersAsync(string subscriptionUrl, string token, string region, int timeoutSeconds, bool fromIpUrl = false, bool isTimerTrigger = false)
    {
        const int maxRetries = 1;

        // Attempt 0, then attempt 1. Only the two attempt-0 connectivity catches let the loop
        // continue.
        for (int attempt = 0; attempt <= maxRetries; attempt++)
        {
            try
            {
                var channel = await _grpcChannelProvider.GetChannelAsync();
                var interceptedChannel = channel.Intercept(_interceptor);
                var client = new ApiClient(interceptedChannel);

                // Windows is hard-coded to true whatever the OS, and Version is read from shared
                // AppState. Both requests use this same object.
                var versionInfo = new Evlalor.Types.AppVersionInfo
                {
                    Windows = true,
                    Version = _stateManager.AppState.Version
                };

                // token must be an even-length hex string. For example, "0a1b" becomes the bytes
                // 0A 1B and is sent as base64 "Chs=". Odd length, non-hex characters or null make
                // Convert.FromHexString throw, and the catch-all turns that into an "HTTP Request
                // Error:" result with no retry.
                var request = new GetNodes.Types.Request
                {
                    SnapshotId = string.Empty,
                    VersionInfo = versionInfo,
                    Meta = new Evlalor.Types.MetaInfo
                    {
                        Token = Convert.ToBase64String(Convert.FromHexString(token)),
                        Region = region,
                        Cid = _stateManager.AppState.DeviceId
                    },
                    ProtoType = Evlalor.Types.ProtoType.AllProto,
                    ChannelCode = Evlalor.Types.Channel.Home,
                    VpnMode = Evlalor.Types.VpnMode.ChinaToOversea
                };

                // The zones request carries only the channel code and version info, with no token,
                // region or device id.
                var zonesRequest = new Evlalor.Services.Nodes.V2.GetVipZones.Types.Request
                {
                    ChannelCode = Evlalor.Types.Channel.Home,
                    VersionInfo = versionInfo
                };

                // Each of the two calls gets its own full timeout. With 15 seconds, one attempt
                // can take up to about 30 seconds.
                int callTimeoutSeconds = isTimerTrigger ? 15 : timeoutSeconds;
                // This token source is not linked to any caller token, so a running call can be
                // stopped only by its own timer.
                var nodesTimeout = new System.Threading.CancellationTokenSource(TimeSpan.FromSeconds(callTimeoutSeconds));
                var nodesStopwatch = Stopwatch.StartNew();
                // If the timer fires, the call fails as Cancelled, and the connectivity filters
                // below retry that.
                var nodesResponse = await client.GetNodesAsync(request, cancellationToken: nodesTimeout.Token);
                nodesStopwatch.Stop();
                if (!isTimerTrigger)
                {
                    Log.Information("GetNodes completed in {ElapsedMs}ms", nodesStopwatch.ElapsedMilliseconds);
                }

                // Zones are fetched only after nodes succeed. If zones fail, the node response is
                // dropped and the retry fetches both again.
                var zonesTimeout = new System.Threading.CancellationTokenSource(TimeSpan.FromSeconds(callTimeoutSeconds));
                var zonesStopwatch = Stopwatch.StartNew();
                var zonesResponse = await client.GetVipZonesAsync(zonesRequest, cancellationToken: zonesTimeout.Token);
                zonesStopwatch.Stop();
                if (!isTimerTrigger)
                {
                    Log.Information("GetVipZones completed in {ElapsedMs}ms", zonesStopwatch.ElapsedMilliseconds);
                }

                // Both protobuf responses are handed back as received. Nothing is filtered or
                // merged here.
                return BaseResult<SubscribedServersResponse>.CreateSuccessResult(new SubscribedServersResponse
                {
                    NodesResponse = nodesResponse,
                    ZonesResponse = zonesResponse
                });
            }
            catch (global::Grpc.Core.RpcException ex) when ((ex.StatusCode == global::Grpc.Core.StatusCode.Unavailable || ex.StatusCode == global::Grpc.Core.StatusCode.DeadlineExceeded || ex.StatusCode == global::Grpc.Core.StatusCode.Cancelled) && attempt == 0)
            {
                LogHelper.Error($"gRPC GetSubscribedServers connectivity failure, switching URL: {ex.Status.Detail}", nameof(GetSubscribedServersAsync));
                // Awaited so that attempt 1 starts on the switched endpoint.
                await _grpcChannelProvider.OnCallFailedAsync();
            }
            catch (global::Grpc.Core.RpcException ex) when (ex.StatusCode == global::Grpc.Core.StatusCode.Unavailable || ex.StatusCode == global::Grpc.Core.StatusCode.DeadlineExceeded || ex.StatusCode == global::Grpc.Core.StatusCode.Cancelled)
            {
                // The discard marks the task as deliberately not awaited, so the result returns
                // without waiting for the switch.
                _ = _grpcChannelProvider.OnCallFailedAsync();
                LogHelper.Error($"gRPC GetSubscribedServers connection failure after retry: {ex.Status.Detail}", nameof(GetSubscribedServersAsync));
                return BaseResult<SubscribedServersResponse>.CreateFailureResult("MessageNetworkFailure_Text");
            }
            catch (global::Grpc.Core.RpcException ex)
            {
                LogHelper.Error($"gRPC GetSubscribedServers Failed: {ex.Status.Detail}", nameof(GetSubscribedServersAsync));
                // Other gRPC statuses are not retried. The message is built from the server's
                // status detail, not from a localization key.
                return BaseResult<SubscribedServersResponse>.CreateFailureResult($"gRPC Error: {ex.Status.Detail}");
            }
            catch (HttpRequestException ex) when (ex.InnerException is SocketException && attempt == 0)
            {
                // A socket error wrapped in HttpRequestException is retried like Unavailable, but
                // nothing is logged on this path.
                await _grpcChannelProvider.OnCallFailedAsync();
            }
            catch (HttpRequestException ex) when (ex.InnerException is SocketException)
            {
                // This mirrors the gRPC branch on attempt 1: the switch is not awaited, the
                // network key is returned, and no log line is written.
                _ = _grpcChannelProvider.OnCallFailedAsync();
                return BaseResult<SubscribedServersResponse>.CreateFailureResult("MessageNetworkFailure_Text");
            }
            catch (Exception ex)
            {
                LogHelper.Error($"GetSubscribedServers Unhandled Exception: {ex.Message}", nameof(GetSubscribedServersAsync));
                // Every other exception ends here, including a FormatException from the hex token
                // and an HttpRequestException with no socket cause. The message always carries the
                // same prefix, whatever the exception type.
                return BaseResult<SubscribedServersResponse>.CreateFailureResult($"HTTP Request Error: {ex.Message}");
            }
        }

        // The compiler requires this return; every catch on attempt 1 already returns. Note that
        // this fallback uses the generic key, not the network key.
        return BaseResult<SubscribedServersResponse>.CreateFailureResult("MessageGenericError_Text");
    }
}
