/*
 * Client interceptor that stamps each unary gRPC call with device, OS, app, language and user
 * metadata read from the state manager and app settings. It then wraps the response task so the
 * developer-mode store records the request, response, status, error and duration once the call
 * ends. Headers are rebuilt from current state on every call, so a change of language or login
 * applies to the next call.
 */
using System;
using System.Diagnostics;
using System.Threading.Tasks;
using Grpc.Core;
using Grpc.Core.Interceptors;
using IxreZo.Core.Enums;
using IxreZo.Core.Managers;
using IxreZo.Core.Options;
using IxreZo.Core.Services.DeveloperMode;

namespace IxreZo.Core.Services.Grpc
{
    public class ClientMetadataInterceptor : Interceptor
    {
        private readonly IStateManager _stateManager;
        private readonly IAppSettings _appSettings;

        public ClientMetadataInterceptor(IStateManager stateManager, IAppSettings appSettings)
        {
            _stateManager = stateManager;
            _appSettings = appSettings;
        }

        public override AsyncUnaryCall<TResponse> AsyncUnaryCall<TRequest, TResponse>(
            TRequest request,
            ClientInterceptorContext<TRequest, TResponse> context,
            AsyncUnaryCallContinuation<TRequest, TResponse> continuation)
        {
            // Prepare metadata
            var originalOptions = context.Options;
            // Headers already present on the call options are added to in place; only when none
            // exist is a fresh Metadata collection used.
            var headers = originalOptions.Headers ?? new Metadata();

            if (!string.IsNullOrEmpty(_stateManager.AppState.DeviceId))
            {
                headers.Add("device-id", _stateManager.AppState.DeviceId);
            }

            // Any host that is not Windows is reported as macos.
            headers.Add("os", OperatingSystem.IsWindows() ? "windows" : "macos");

            // Windows sends the major version and build, for example v:10 (22631). Other systems
            // send the full version string.
            headers.Add("os-version", OperatingSystem.IsWindows() ?
                $"v:{Environment.OSVersion.Version.Major} ({Environment.OSVersion.Version.Build})" :
                $"v:{Environment.OSVersion.Version}");

            if (!string.IsNullOrEmpty(_stateManager.AppState.Version))
            {
                headers.Add("app-version", _stateManager.AppState.Version);
            }

            headers.Add("source", _appSettings.SourceId.ToString());

            if (!string.IsNullOrEmpty(_appSettings.AppId))
            {
                headers.Add("app-id", _appSettings.AppId);
                headers.Add("From-App", _appSettings.AppId);
            }

            // Languages without a mapping fall back to zhs, the same value as zh_Hans.
            string lang = _stateManager.SettingState.Language switch
            {
                LanguageEnum.zh_Hans => "zhs",
                LanguageEnum.en_US => "en",
                _ => "zhs",
            };

            headers.Add("lang", lang);

            if (!string.IsNullOrEmpty(_stateManager.UserState.User?.ExternalToken))
            {
                headers.Add("user-token", _stateManager.UserState.User.ExternalToken);
            }

            // These five methods also receive two empty binary headers. gRPC treats keys ending in
            // -bin as binary metadata.
            if (context.Method.Name == "GetNodes" || context.Method.Name == "GetVipZones" || context.Method.Name == "GetAppVersion" || context.Method.Name == "GetConfigs" || context.Method.Name == "GetApiServers")
            {
                headers.Add("app-info-bin", new byte[0]);
                headers.Add("app-state-bin", new byte[0]);
            }

            if (!string.IsNullOrEmpty(_stateManager.UserState.User?.ExternalId))
            {
                headers.Add("external-id", _stateManager.UserState.User.ExternalId);
            }

            // Create the new options with the modified headers
            var newOptions = originalOptions.WithHeaders(headers);

            // Create a new context with the updated options
            var newContext = new ClientInterceptorContext<TRequest, TResponse>(
                context.Method,
                context.Host,
                newOptions);

            // Continue the call with the updated context; the developer-mode gRPC log gets the
            // call once it completes.
            var call = continuation(request, newContext);
            // The request is formatted before any response exists, so the log entry holds it even
            // when the call fails.
            var entry = new GrpcLogEntry { Method = context.Method.FullName, RequestJson = DeveloperModeStore.FormatMessage(request) };
            // Only the response task is wrapped. Headers, status, trailers and disposal pass
            // straight through to the original call. The stopwatch starts after the call has been
            // issued.
            return new AsyncUnaryCall<TResponse>(LogCallAsync(call.ResponseAsync, entry, Stopwatch.StartNew()),
                call.ResponseHeadersAsync, call.GetStatus, call.GetTrailers, call.Dispose);
        }

        /// <summary>
        /// Fills the log entry from the awaited result or from the exception, rethrows any failure
        /// to the caller unchanged, and stores the entry with its elapsed time in the finally block
        /// whatever the outcome.
        /// </summary>
        private static async Task<TResponse> LogCallAsync<TResponse>(Task<TResponse> response, GrpcLogEntry entry, Stopwatch stopwatch)
        {
            try
            {
                var result = await response;
                entry.Status = StatusCode.OK.ToString();
                entry.ResponseJson = DeveloperModeStore.FormatMessage(result);
                return result;
            }
            catch (Exception ex)
            {
                // An RpcException supplies the gRPC status code and its detail. Any other
                // exception is recorded as Error together with its message.
                entry.Status = (ex as RpcException)?.StatusCode.ToString() ?? "Error";
                entry.Error = (ex as RpcException)?.Status.Detail ?? ex.Message;
                throw;
            }
            finally
            {
                entry.DurationMs = stopwatch.ElapsedMilliseconds;
                DeveloperModeStore.AddGrpcEntry(entry);
            }
        }
    }
}
