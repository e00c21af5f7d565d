/*
 * Queries the running engine's HTTP API and turns its JSON into a connection snapshot and
 * per-group member status. Every request goes through GetJsonAsync, which returns null when either
 * the request or the JSON parse throws, so the public getters return null whenever the API cannot
 * be read. Text and Number read fields defensively and yield an empty string or zero for missing
 * or mistyped values, so partial JSON still produces entries. TestProxyDelayAsync only starts a
 * measurement, and GetOutboundNodesAsync later reads the result back from the last item in each
 * proxy's history.
 */
using System.Collections.Generic;
using System.Net.Http;
using System.Text.Json;
using IxreZo.Core.Constants;
using IxreZo.Core.Services.DeveloperMode;

namespace IxreZo.Core.Helpers;

/// <summary>
/// Reads the running engine through its Clash-compatible API on 127.0.0.1 (no secret).
/// </summary>
public class SingBoxApiClient
{
    /// <summary>
    /// One static client serves every instance. Because UseProxy is false, loopback calls never go
    /// through a system proxy. The 5 second timeout caps each request, and a timed-out request ends
    /// up as null from GetJsonAsync.
    /// </summary>
    private static readonly HttpClient Http = new(new SocketsHttpHandler { UseProxy = false })
    {
        BaseAddress = new Uri($"http://{CoreConstants.Urls.Loopback}:{CoreConstants.Ports.SingBoxApiPort}"),
        Timeout = TimeSpan.FromSeconds(5),
    };

    /// <summary>
    /// GET /connections; null when the API does not answer.
    /// </summary>
    public async Task<SingBoxConnectionsSnapshot> GetConnectionsAsync()
    {
        using var doc = await GetJsonAsync("/connections");
        if (doc == null)
            return null;

        var root = doc.RootElement;
        var connections = new List<ConnectionLogEntry>();
        if (root.TryGetProperty("connections", out var list) && list.ValueKind == JsonValueKind.Array)
        {
            foreach (var c in list.EnumerateArray())
            {
                // Without metadata this becomes a default JsonElement whose ValueKind is
                // Undefined, and Text then returns empty strings for all the metadata fields.
                var meta = c.TryGetProperty("metadata", out var m) ? m : default;
                // In Chains, null array items become empty strings. StartedAt falls back to the
                // current local time when start is missing or cannot be parsed.
                connections.Add(new ConnectionLogEntry
                {
                    Id = Text(c, "id"),
                    Host = Text(meta, "host"),
                    DestinationIp = Text(meta, "destinationIP"),
                    DestinationPort = Text(meta, "destinationPort"),
                    SourceIp = Text(meta, "sourceIP"),
                    SourcePort = Text(meta, "sourcePort"),
                    Network = Text(meta, "network"),
                    Inbound = Text(meta, "type"),
                    ProcessPath = Text(meta, "processPath"),
                    Chains = c.TryGetProperty("chains", out var chains) && chains.ValueKind == JsonValueKind.Array
                        ? chains.EnumerateArray().Select(x => x.GetString() ?? string.Empty).ToList()
                        : new List<string>(),
                    Rule = Text(c, "rule"),
                    Upload = Number(c, "upload"),
                    Download = Number(c, "download"),
                    StartedAt = DateTime.TryParse(Text(c, "start"), out var start) ? start.ToLocalTime() : DateTime.Now,
                });
            }
        }

        // Totals are taken from the root object, and each is 0 when its field is missing or is not
        // a number.
        return new SingBoxConnectionsSnapshot
        {
            UploadTotal = Number(root, "uploadTotal"),
            DownloadTotal = Number(root, "downloadTotal"),
            Connections = connections,
        };
    }

    /// <summary>
    /// GET /proxies: the members of the group with their last measured delay; null when the API
    /// does not answer, empty when the group is not there.
    /// </summary>
    public async Task<List<OutboundNodeStatus>> GetOutboundNodesAsync(string groupTag)
    {
        using var doc = await GetJsonAsync("/proxies");
        if (doc == null)
            return null;

        var result = new List<OutboundNodeStatus>();
        // A missing proxies, group or all property gives an empty list instead of null, which
        // keeps "group not present" apart from "API not answering".
        if (!doc.RootElement.TryGetProperty("proxies", out var proxies)
            || !proxies.TryGetProperty(groupTag, out var group)
            || !group.TryGetProperty("all", out var all))
            return result;

        // now names the group's currently selected member. Tags are compared as exact strings to
        // set IsSelected.
        var now = Text(group, "now");
        foreach (var member in all.EnumerateArray())
        {
            var tag = member.GetString() ?? string.Empty;
            var proxy = proxies.TryGetProperty(tag, out var p) ? p : default;
            // Delay stays 0 when the member has no proxy entry, no history or an empty history.
            // Otherwise it is the last entry's delay, so a history of delays 120 then 85 gives 85.
            var delay = 0;
            if (proxy.ValueKind == JsonValueKind.Object && proxy.TryGetProperty("history", out var history)
                && history.ValueKind == JsonValueKind.Array && history.GetArrayLength() > 0)
                delay = (int)Number(history[history.GetArrayLength() - 1], "delay");

            result.Add(new OutboundNodeStatus
            {
                Tag = tag,
                Type = Text(proxy, "type"),
                DelayMs = delay,
                IsSelected = tag == now,
            });
        }

        return result;
    }

    /// <summary>
    /// GET /proxies/{tag}/delay; the engine keeps the result in the proxy's history.
    /// </summary>
    public async Task TestProxyDelayAsync(string tag, string url, int timeoutMs)
    {
        // The body is parsed and then dropped, so the call only waits for the engine to finish.
        // Tag and url are escaped so that slashes or query characters stay inside one path segment
        // or parameter.
        using var doc = await GetJsonAsync($"/proxies/{Uri.EscapeDataString(tag)}/delay?timeout={timeoutMs}&url={Uri.EscapeDataString(url)}");
    }

    private static async Task<JsonDocument> GetJsonAsync(string path)
    {
        try
        {
            using var response = await Http.GetAsync(path);
            // The status code is not checked: a non-success body that is valid JSON is still
            // returned, and a non-JSON body throws and becomes null.
            return JsonDocument.Parse(await response.Content.ReadAsStringAsync());
        }
        catch (Exception)
        {
            return null;
        }
    }

    private static string Text(JsonElement element, string name)
    {
        if (element.ValueKind != JsonValueKind.Object || !element.TryGetProperty(name, out var value))
            return string.Empty;
        // Non-string values come back as their raw JSON text, so a numeric port 443 becomes "443".
        return value.ValueKind == JsonValueKind.String ? value.GetString() ?? string.Empty : value.ToString();
    }

    private static long Number(JsonElement element, string name)
    {
        // Numbers are read as double and truncated toward zero, so 12.9 gives 12. Strings, null
        // and any non-object element all give 0.
        return element.ValueKind == JsonValueKind.Object && element.TryGetProperty(name, out var value)
            && value.ValueKind == JsonValueKind.Number ? (long)value.GetDouble() : 0;
    }
}
