/*
 * Binds this device to the backend over gRPC, building a fresh client on each attempt from the
 * channel provider's channel plus the shared metadata interceptor. At most two attempts run. A
 * connectivity failure on the first attempt calls OnCallFailedAsync and loops again. Any other
 * failure, and any failure on the second attempt, is logged and ends the call without throwing, so
 * callers never see an exception from it.
 */
using System.Net.Sockets;
using Grpc.Core;
using Grpc.Core.Interceptors;
using IxreZo.Core.Helpers;
using IxreZo.Core.Managers;
using IxreZo.Core.Options;
using IxreZo.Core.Services.Grpc;

namespace IxreZo.Core.Services;

/// <summary>
/// Registers (binds) this installation's device with the backend.
/// </summary>
public class DeviceService : BaseService, IDeviceService
{
    private readonly IGrpcChannelProvider _grpcChannelProvider;
    private readonly ClientMetadataInterceptor _interceptor;

    public DeviceService(IStateManager stateManager, IAppSettings appSettings,
        IGrpcChannelProvider grpcChannelProvider,
        ClientMetadataInterceptor interceptor) : base(stateManager, appSettings)
    {
        _grpcChannelProvider = grpcChannelProvider;
        _interceptor = interceptor;
    }

    /// <summary>
    /// Same two-attempt pattern as the other services: a connectivity failure on the first attempt
    /// switches the backend address and tries once more. Other failures are logged only.
    /// </summary>
    public async Task CreateDeviceAsync(string deviceId, string appVersion, string os, string osVersion)
    {
        const int timeoutSeconds = 10;
        int attempt = 0;

        while (attempt < 2)
        {
            try
            {
                // The channel is fetched inside the loop so that the second attempt picks up
                // whatever OnCallFailedAsync changed.
                var channel = await _grpcChannelProvider.GetChannelAsync();
                var invoker = channel.Intercept(_interceptor);
                var client = new Evlalor.Services.Device.Api.ApiClient(invoker);

                var request = new Evlalor.Services.Device.BindDevice.Types.Request
                {
                    DeviceId = deviceId,
                    AppVersion = appVersion,
                    Os = os,
                    OsVersion = osVersion
                };

                // The call is cancelled after 10 seconds. That surfaces as an RpcException with a
                // status the first filter accepts, so a first-attempt timeout leads to a retry.
                var cts = new CancellationTokenSource(TimeSpan.FromSeconds(timeoutSeconds));
                await client.BindDeviceAsync(request, cancellationToken: cts.Token);
                LogHelper.Information("Device registered.", nameof(CreateDeviceAsync));
                return;
            }
            catch (RpcException ex) when ((ex.StatusCode == global::Grpc.Core.StatusCode.Unavailable ||
                                          ex.StatusCode == global::Grpc.Core.StatusCode.DeadlineExceeded ||
                                          ex.StatusCode == global::Grpc.Core.StatusCode.Cancelled) && attempt == 0)
            {
                // The attempt == 0 filter sends second-attempt connectivity failures on to the
                // next catch, which logs them and returns.
                LogHelper.Error($"gRPC BindDevice connectivity failure, switching URL: {ex.Status.Detail}", nameof(CreateDeviceAsync));
                await _grpcChannelProvider.OnCallFailedAsync();
            }
            catch (RpcException ex)
            {
                LogHelper.Error($"gRPC BindDevice Failed: {ex.Status.Detail}", nameof(CreateDeviceAsync));
                return;
            }
            catch (HttpRequestException ex) when (ex.InnerException is SocketException && attempt == 0)
            {
                // A socket error under an HttpRequestException on the first attempt switches the
                // address silently. On the second attempt it reaches the general catch and is
                // logged.
                await _grpcChannelProvider.OnCallFailedAsync();
            }
            catch (Exception ex)
            {
                LogHelper.Error($"BindDevice Unhandled Exception: {ex.Message}", nameof(CreateDeviceAsync));
                return;
            }
            // Reached only after a handled first-attempt failure, because every other path has
            // already returned.
            attempt++;
        }
    }
}
