/*
 * Supplies one shared gRPC channel to the backend. Its address is either a developer-mode override
 * or the winner of a race in which a GetProducts call is sent to every candidate URL and the
 * fastest success is kept. GetChannelAsync reuses the cached channel until it reaches
 * TransientFailure or Shutdown or the override changes. It then rebuilds the channel under a
 * semaphore with a double check, so concurrent callers build it only once. OnCallFailedAsync
 * reruns the race after a failed call and swaps in a new channel under the same semaphore. Each
 * channel trusts the server only through the CA certificate embedded in the assembly.
 */
using Google.Protobuf;
using Grpc.Core.Interceptors;
using Grpc.Net.Client;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Net.Security;
using System.Reflection;
using System.Security.Cryptography.X509Certificates;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;
using IxreZo.Core.Constants;
using IxreZo.Core.Helpers;
using IxreZo.Core.Managers;
using IxreZo.Core.Services.DeveloperMode;

namespace IxreZo.Core.Services.Grpc
{
    public class GrpcChannelProvider : IGrpcChannelProvider, IDisposable
    {
        private readonly IStateManager _stateManager;
        private GrpcChannel? _channel;
        /// <summary>
        /// Built-in URL list for the environment read at construction, either production or
        /// staging. GetFasterUrlAsync also uses it as its last-resort fallback.
        /// </summary>
        private readonly List<string> _baseUrls;
        private readonly ClientMetadataInterceptor _interceptor;
        /// <summary>
        /// Serializes channel creation and replacement between GetChannelAsync and
        /// OnCallFailedAsync.
        /// </summary>
        private readonly SemaphoreSlim _channelLock = new(1, 1);
        /// <summary>
        /// A 0/1 flag switched with Interlocked, so only one OnCallFailedAsync refresh runs at a
        /// time.
        /// </summary>
        private int _isRefreshing = 0;
        /// <summary>
        /// The developer-mode URL override the current channel was built for (null = fastest URL).
        /// </summary>
        private string? _channelOverride;

        public GrpcChannelProvider(IStateManager stateManager, ClientMetadataInterceptor interceptor)
        {
            _stateManager = stateManager;
            // The environment is read once here, so changing it later does not switch the built-in
            // list.
            _baseUrls = stateManager.AppState.Environment == CoreConstants.EnvironmentTypeEnum.Production ? CoreConstants.Urls.ProductionUrls : CoreConstants.Urls.StagingUrl;
            _interceptor = interceptor;
        }

        public async Task<GrpcChannel> GetChannelAsync()
        {
            // Fast path without the lock: a usable channel built for the current override is
            // returned as it is.
            if (_channel != null && _channel.State != global::Grpc.Core.ConnectivityState.TransientFailure
                && _channel.State != global::Grpc.Core.ConnectivityState.Shutdown && _channelOverride == DeveloperModeStore.GrpcUrlOverride)
            {
                return _channel;
            }

            await _channelLock.WaitAsync();
            try
            {
                // Checked again after taking the lock, because another caller may have built the
                // channel while this one was waiting.
                if (_channel != null && _channel.State != global::Grpc.Core.ConnectivityState.TransientFailure
                    && _channel.State != global::Grpc.Core.ConnectivityState.Shutdown && _channelOverride == DeveloperModeStore.GrpcUrlOverride)
                {
                    return _channel;
                }

                if (_channel != null)
                {
                    LogHelper.Error(
                        $"gRPC channel is in state {_channel.State}, which prevents calls. Recreating channel.",
                        nameof(GetChannelAsync));
                }

                // Speed-testing every candidate URL happens inside the lock, so concurrent callers
                // wait for the whole test, which can take up to the 5-second deadline per round.
                // A URL pinned in developer mode is used as it is, without the speed test.
                _channelOverride = DeveloperModeStore.GrpcUrlOverride;
                // A null override starts the speed test. GetFasterUrlAsync returns an empty string
                // when there are no candidates at all.
                var baseUrl = _channelOverride ?? await GetFasterUrlAsync();
                var caCert = await GetCaCertAsync();
                _channel = CreateChannelForUrl(baseUrl, caCert);
                DeveloperModeStore.SetActiveGrpcUrl(baseUrl);

                return _channel;
            }
            finally
            {
                _channelLock.Release();
            }
        }

        /// <summary>
        /// Reads the PEM resource embedded in this assembly and parses it into a certificate. A
        /// missing resource throws FileNotFoundException, and every call creates a new certificate
        /// object.
        /// </summary>
        public static async Task<X509Certificate2> GetCaCertAsync()
        {
            var assembly = Assembly.GetExecutingAssembly();
            var resourceName = "IxreZo.Core.Resources.ixrezo.pem";

            using var stream = assembly.GetManifestResourceStream(resourceName);
            if (stream == null)
            {
                throw new FileNotFoundException($"Resource not found: {resourceName}");
            }
            using var reader = new StreamReader(stream);
            var pemContent = await reader.ReadToEndAsync();
            return X509Certificate2.CreateFromPem(pemContent);
        }

        /// <summary>
        /// Each channel gets its own handler, which carries the CA check.
        /// </summary>
        private GrpcChannel CreateChannelForUrl(string baseUrl, X509Certificate2 caCert)
        {
            return GrpcChannel.ForAddress(baseUrl, new GrpcChannelOptions
            {
                HttpHandler = CreateHttpHandler(caCert),
            });
        }

        /// <summary>
        /// The handler every backend call goes through: no system proxy, TLS to host "Local",
        /// trusted only through caCert (the bundled CA). Each call builds a new one.
        /// </summary>
        public static SocketsHttpHandler CreateHttpHandler(X509Certificate2 caCert)
        {
            // The callback accepts the server certificate in two cases. Either its hash equals the
            // CA's hash, or a chain built with the CA as an extra store contains the CA and
            // reports no expiry or signature error. Revocation is not checked, and an unknown root
            // is allowed so that a chain ending at the CA, which is not in the system store, can
            // still build.
            var httpHandler = new SocketsHttpHandler
            {
                SslOptions =
                {
                    TargetHost = "Local", // Our cert hostname

                    RemoteCertificateValidationCallback = (sender, cert, chain, sslPolicyErrors) =>
                    {
                        // 1. FIRST: Check if server cert is EXACTLY our CA
                        if (cert != null && string.Equals(cert.GetCertHashString(), caCert.GetCertHashString(), StringComparison.OrdinalIgnoreCase))
                        {
                            // GetCertHashString gives the SHA-1 thumbprint as hex, so the
                            // comparison ignores case.
                            return true; // Accept self-signed CA directly
                        }

                        // 2. SECOND: Build chain for other certificates
                        using var customChain = new X509Chain();
                        customChain.ChainPolicy.RevocationMode = X509RevocationMode.NoCheck;
                        customChain.ChainPolicy.VerificationFlags = X509VerificationFlags.AllowUnknownCertificateAuthority;
                        customChain.ChainPolicy.ExtraStore.Add(caCert);

                        // Build the chain for the received certificate
                        customChain.Build((X509Certificate2)cert!);

                        // Verify the root is our CA
                        var chainContainsOurCa = false;
                        // A match on any element of the chain counts, not only on the root.
                        foreach (var element in customChain.ChainElements)
                        {
                            if (string.Equals(element.Certificate.GetCertHashString(), caCert.GetCertHashString(), StringComparison.OrdinalIgnoreCase))
                            {
                                chainContainsOurCa = true;
                                break;
                            }
                        }

                        if (chainContainsOurCa)
                        {
                            // Check for important errors (like expiration)
                            foreach (var status in customChain.ChainStatus)
                            {
                                // Only the NotTimeValid and NotSignatureValid statuses reject the
                                // chain here. Other flags, such as UntrustedRoot, which the
                                // allowed unknown authority can produce, do not block acceptance.
                                if (status.Status == X509ChainStatusFlags.NotTimeValid)
                                {
                                    LogHelper.Error($"Server Certificate Expired: {status.StatusInformation}", nameof(CreateChannelForUrl));
                                    return false;
                                }
                                if (status.Status == X509ChainStatusFlags.NotSignatureValid)
                                {
                                    LogHelper.Error($"Server Certificate Signature Invalid: {status.StatusInformation}", nameof(CreateChannelForUrl));
                                    return false;
                                }
                            }
                            return true;
                        }

                        // DEBUG logging
                        LogHelper.Error("Certificate Validation Failed.", nameof(CreateChannelForUrl));
                        LogHelper.Error($"PolicyErrors: {sslPolicyErrors}", nameof(CreateChannelForUrl));
                        foreach (var status in customChain.ChainStatus)
                        {
                            LogHelper.Error($"Chain Status: {status.Status} - {status.StatusInformation}", nameof(CreateChannelForUrl));
                        }

                        if (customChain.ChainElements.Count > 0)
                        {
                            // The last element is the root the chain build reached. It is logged
                            // next to the expected CA so the two can be compared.
                            var actualRoot = customChain.ChainElements[customChain.ChainElements.Count - 1].Certificate;
                            LogHelper.Error($"Actual Chain Root: {actualRoot.Subject} [{actualRoot.Thumbprint}]", nameof(CreateChannelForUrl));
                            LogHelper.Error($"Expected CA: {caCert.Subject} [{caCert.Thumbprint}]", nameof(CreateChannelForUrl));
                        }

                        return false;
                    },
                },
                UseProxy = false,
            };

            return httpHandler;
        }

        /// <summary>
        /// Saved URLs for the current environment, stored as a JSON array, replace the built-in
        /// list. This does not happen on the fallback pass, or when the saved JSON is empty,
        /// unparseable or an empty array. For example, a saved two-URL array replaces _baseUrls,
        /// while a saved "[]" keeps the built-in list.
        /// </summary>
        private async Task<string> GetFasterUrlAsync(bool fallback = false)
        {
            List<string>? configUrls = _baseUrls;

            var savedUrlsJson = _stateManager.AppState.Environment == CoreConstants.EnvironmentTypeEnum.Production
                ? _stateManager.SettingState.ProductionBaseurls
                : _stateManager.SettingState.StagingBaseurls;

            if (!string.IsNullOrEmpty(savedUrlsJson)
                        && !fallback)
            {
                try
                {
                    var savedUrls = JsonSerializer.Deserialize<List<string>>(savedUrlsJson);
                    if (savedUrls != null && savedUrls.Count > 0)
                    {
                        configUrls = savedUrls;
                    }
                }
                catch
                {
                }
            }

            if (configUrls == null || configUrls.Count == 0)
            {
                // OnCallFailedAsync skips the channel swap when it gets this empty result.
                return "";
            }

            // Times one GetProducts call with a 5-second deadline over a throwaway channel that
            // passes through the metadata interceptor, so each probe also shows up in the
            // developer-mode gRPC log. Any failure, including a missed deadline, scores
            // long.MaxValue with Success false.
            static async Task<(string Name, long Time, bool Success)>
                                TestResult(string url, X509Certificate2 caCert, GrpcChannelProvider channelProvider)
            {
                if (string.IsNullOrEmpty(url))
                {
                    return ("", long.MaxValue, false);
                }
                try
                {

                    var sw = new System.Diagnostics.Stopwatch();
                    using var channel = channelProvider.CreateChannelForUrl(url, caCert);
                    var client = new Evlalor.Services.Product.Api.ApiClient(channel.Intercept(channelProvider._interceptor));
                    var request = new Evlalor.Services.Product.GetProducts.Types.Request
                    {
                        AppChannel = Evlalor.Types.AppChannel.None,
                        Language = "",
                        ProductType = Evlalor.Types.ProductType.Base,
                        ProductUnit = Evlalor.Types.ProductUnit.All,
                        Token = "",
                        VipType = 0,
                    };
                    sw.Start();
                    // Only the completion time matters; the response content is discarded.
                    await client.GetProductsAsync(request, deadline: DateTime.UtcNow.AddSeconds(5));
                    sw.Stop();
                    return (url, sw.ElapsedMilliseconds, true); // Success
                }
                catch
                {
                    return (url, long.MaxValue, false); // Fail
                }
            }

            var caCert = await GetCaCertAsync();

            // All probes run concurrently, so a round takes roughly as long as the slowest probe,
            // bounded by the deadline.
            var testResults = await Task.WhenAll(configUrls.Select(url => TestResult(url, caCert, this)));

            // Pick the fastest successful response.
            var fastestUrl = testResults
                    .Where(r => r.Success)
                    .OrderBy(r => r.Time)
                    .Select(r => r.Name)
                    .FirstOrDefault();

            // If no probe succeeded, a second pass probes the built-in list only. If that pass
            // also fails, it returns the first built-in URL untested, or an empty string when the
            // list is empty. For example, when every saved URL times out, the built-in URLs are
            // probed, and if all of those fail too, _baseUrls[0] is returned and then saved as the
            // primary URL.
            if (string.IsNullOrEmpty(fastestUrl))
            {
                if (fallback)
                {
                    return _baseUrls.FirstOrDefault() ?? "";
                }
                fastestUrl = await GetFasterUrlAsync(fallback: true);
                if (string.IsNullOrEmpty(fastestUrl))
                {
                    return "";
                }
            }

            // Only the last dot-separated part of each host is logged. For a host with four dotted
            // parts, only the fourth part appears.
            if (_stateManager.SettingState.primaryUrl != null)
            {
                LogHelper.Information(
                    $"Replace primary url from {ExtractLastOctet(_stateManager.SettingState.primaryUrl)} " +
                    $"to {ExtractLastOctet(fastestUrl)}",
                    nameof(GetFasterUrlAsync));
            }
            else
            {
                LogHelper.Information(
                    $"The primary url is {ExtractLastOctet(fastestUrl)}",
                    nameof(GetFasterUrlAsync));
            }

            // The winner is persisted through UpdateSettingsAsync and then read back from settings
            // as the return value.
            _stateManager.SettingState.primaryUrl = fastestUrl;
            await _stateManager.UpdateSettingsAsync(_stateManager.SettingState);

            return _stateManager.SettingState.primaryUrl;
        }

        public async Task OnCallFailedAsync()
        {
            // CompareExchange moves the flag from 0 to 1. A caller that finds it already at 1
            // returns at once, without waiting for the refresh that is running.
            if (Interlocked.CompareExchange(ref _isRefreshing, 1, 0) != 0)
            {
                return;
            }

            try
            {
                LogHelper.Error("gRPC call failed — re-selecting fastest URL.", nameof(OnCallFailedAsync));
                // The speed test runs outside the channel lock, so callers whose channel is still
                // usable take the fast path and are not blocked.
                var newUrl = await GetFasterUrlAsync().ConfigureAwait(false);
                if (!string.IsNullOrEmpty(newUrl))
                {
                    var caCert = await GetCaCertAsync().ConfigureAwait(false);
                    // The swap holds _channelLock, so it cannot overwrite a channel that
                    // GetChannelAsync is building at the same time.
                    await _channelLock.WaitAsync().ConfigureAwait(false);
                    try
                    {
                        var oldChannel = _channel;
                        _channel = CreateChannelForUrl(newUrl, caCert);
                        // Clearing the override means that a later GetChannelAsync rebuilds the
                        // channel if a developer-mode override is set; with no override set, this
                        // new channel is kept.
                        _channelOverride = null;
                        DeveloperModeStore.SetActiveGrpcUrl(newUrl);
                        // The old channel is disposed only after the new one has been stored.
                        oldChannel?.Dispose();
                    }
                    finally
                    {
                        _channelLock.Release();
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors end the refresh after being logged. The finally block resets the flag so
                // that a later failure can start a new attempt.
                LogHelper.Error($"Failed to re-select fastest URL: {ex.Message}", nameof(OnCallFailedAsync));
            }
            finally
            {
                Interlocked.Exchange(ref _isRefreshing, 0);
            }
        }

        /// <summary>
        /// Disposes the current channel and the semaphore. Later calls that need the lock will
        /// throw ObjectDisposedException.
        /// </summary>
        public void Dispose()
        {
            _channel?.Dispose();
            _channelLock.Dispose();
        }

        /// <summary>
        /// Returns the text after the last dot of the URL's host, or the whole host when it has no
        /// dot. An unparseable URL, including an empty one, is returned unchanged.
        /// </summary>
        private string ExtractLastOctet(string url)
        {
            try
            {
                var uri = new Uri(url);
                var host = uri.Host;
                var parts = host.Split('.');
                return parts.Length > 0 ? parts.Last() : host;
            }
            catch
            {
                return url; // fallback if URI parsing fails
            }
        }

    }
}
