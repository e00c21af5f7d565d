using System.Net.Http;
using System.Reflection;
using System.Security.Cryptography.X509Certificates;
using IxreZo.Core.Constants;
using IxreZo.Core.Managers;
using IxreZo.Core.Options;
using IxreZo.Core.Services.Grpc;

namespace IxreZo.Core.Services;

/// <summary>
/// Shared base of the backend services: the state and app settings, plus the REST call that goes
/// to the same backend address the gRPC channel has chosen (SettingState.primaryUrl).
/// </summary>
public abstract class BaseService
{
    protected readonly IStateManager _stateManager;
    protected readonly IAppSettings _appSettings;

    /// <summary>
    /// One client for every service; like the gRPC channel it skips the system proxy and trusts
    /// the backend only through the bundled CA.
    /// </summary>
    private static readonly Lazy<HttpClient> RestClient = new(CreateRestClient);

    protected BaseService(IStateManager stateManager, IAppSettings appSettings)
    {
        _stateManager = stateManager;
        _appSettings = appSettings;
    }

    /// <summary>
    /// Sends a REST request to path on the current backend. query is appended as an encoded query
    /// string and headers are added as given (an Authorization value without a scheme is kept). The
    /// whole call is bounded by timeoutSec. With ensureSuccess a non-2xx status throws; otherwise
    /// the caller inspects the response.
    /// </summary>
    protected async Task<HttpResponseMessage> SendAsync(string path, HttpMethod method,
        Dictionary<string, string>? query, Dictionary<string, string>? headers, HttpContent? body,
        int timeoutSec, bool ensureSuccess)
    {
        // The backend the gRPC channel picked; before it picked one there is no base, and the
        // request fails into the caller's error branch.
        var url = (_stateManager.SettingState.primaryUrl ?? string.Empty).TrimEnd('/') + path;
        if (query is { Count: > 0 })
        {
            url += "?" + string.Join("&", query.Select(q => $"{Uri.EscapeDataString(q.Key)}={Uri.EscapeDataString(q.Value ?? "")}"));
        }

        using var request = new HttpRequestMessage(method, url);
        request.Headers.Host = CoreConstants.Urls.Host;
        request.Headers.TryAddWithoutValidation("User-Agent", CoreConstants.Urls.UserAgent);
        if (headers != null)
        {
            foreach (var header in headers)
            {
                request.Headers.TryAddWithoutValidation(header.Key, header.Value);
            }
        }
        request.Content = body;

        using var cts = new CancellationTokenSource(TimeSpan.FromSeconds(timeoutSec));
        var response = await RestClient.Value.SendAsync(request, cts.Token);
        if (ensureSuccess)
        {
            response.EnsureSuccessStatusCode();
        }

        return response;
    }

    private static HttpClient CreateRestClient()
    {
        using var stream = Assembly.GetExecutingAssembly().GetManifestResourceStream("IxreZo.Core.Resources.ixrezo.pem");
        using var reader = new StreamReader(stream!);
        var caCert = X509Certificate2.CreateFromPem(reader.ReadToEnd());

        return new HttpClient(GrpcChannelProvider.CreateHttpHandler(caCert));
    }
}
