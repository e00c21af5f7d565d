/*
 * Reads the last sing-box config JSON kept by DeveloperModeStore and walks route.rule_set. For
 * each entry it reports the file's state on disk, where it comes from, the route and DNS rules
 * that name its tag, and its last recorded download. The work runs on the thread pool through
 * Task.Run, because it parses JSON and touches the file system. An entry counts as
 * download-managed when its file name matches one of the ConfigFile values held by the properties
 * of CoreConstants.FileData.
 */
using System.IO;
using System.Linq;
using System.Text.Json;
using IxreZo.Core.Constants;
using IxreZo.Core.Managers;

namespace IxreZo.Core.Services.DeveloperMode;

/// <summary>
/// Lists the rule sets that the last generated sing-box config names, with their state on disk,
/// the rules that use them and the last download of each.
/// </summary>
public static class RuleSetInspector
{
    public sealed record Result(List<RuleSetInfo> Items, bool HasConfig, string ConfigSource);

    public static Task<Result> CollectAsync(IStateManager stateManager)
    {
        return Task.Run(() => Collect(DeveloperModeStore.SingBoxConfigJson));
    }

    private static Result Collect(string json)
    {
        // An empty stored config gives HasConfig false, an empty list and an explanatory source
        // text instead of a parse error.
        if (string.IsNullOrEmpty(json))
            return new Result(new List<RuleSetInfo>(), false, "no sing-box config generated yet (connect to a server first)");

        // Only the time of day, as HH:mm:ss, goes into the source label.
        var source = $"{DeveloperModeStore.SingBoxConfigMode} config generated at {DeveloperModeStore.SingBoxConfigGeneratedAt:HH:mm:ss}";
        using var doc = JsonDocument.Parse(json);
        var items = new List<RuleSetInfo>();
        // A config without route or route.rule_set still counts as present and gives an empty
        // list.
        if (!doc.RootElement.TryGetProperty("route", out var route) || !route.TryGetProperty("rule_set", out var ruleSets))
            return new Result(items, true, source);

        // GetValue(null) reads these as static properties. Properties whose value is not a
        // ConfigFile become null and are filtered out.
        var managed = typeof(CoreConstants.FileData).GetProperties()
            .Select(p => p.GetValue(null) as CoreConstants.ConfigFile)
            .Where(f => f != null)
            .ToList();

        foreach (var ruleSet in ruleSets.EnumerateArray())
        {
            var tag = Text(ruleSet, "tag");
            var path = Text(ruleSet, "path");
            // A rule set with no path gets no FileInfo, so Exists is false and its size, time and
            // version stay empty.
            var file = string.IsNullOrEmpty(path) ? null : new FileInfo(path);
            var exists = file?.Exists == true;
            // Matching uses the bare file name, so a managed file is recognised whatever folder
            // the config puts it in.
            var download = managed.FirstOrDefault(f => f.Name == Path.GetFileName(path));

            // Source prefers the managed download URL, then the path, and uses the url field only
            // for rule sets without a path. LastDownload is looked up by the managed file's name
            // and falls back to the tag.
            items.Add(new RuleSetInfo
            {
                Name = tag,
                Tag = tag,
                Path = path,
                Exists = exists,
                SizeBytes = exists ? file.Length : 0,
                ModifiedAt = exists ? file.LastWriteTime : null,
                FormatVersion = exists ? ReadSrsVersion(path) : null,
                Source = download?.Url ?? (string.IsNullOrEmpty(path) ? Text(ruleSet, "url") : path),
                IsDownloadManaged = download != null,
                InUse = true,
                UsedByRules = UsedBy(doc.RootElement, tag),
                LastDownload = RuleSetLogStore.GetLastDownload(download?.Name ?? tag),
            });
        }

        return new Result(items, true, source);
    }

    /// <summary>
    /// Route and DNS rules whose rule_set list names the tag, e.g. "route -> direct".
    /// </summary>
    private static List<string> UsedBy(JsonElement root, string tag)
    {
        var used = new List<string>();
        // Route rules are labelled by their outbound and DNS rules by their server. A rule without
        // that key falls back to its action, so a route rule with action reject gives "route ->
        // reject".
        foreach (var (section, target) in new[] { ("route", "outbound"), ("dns", "server") })
        {
            if (!root.TryGetProperty(section, out var part) || !part.TryGetProperty("rules", out var rules))
                continue;
            foreach (var rule in rules.EnumerateArray())
            {
                // Only an array-valued rule_set is searched, and the tag must match one element
                // exactly.
                if (rule.TryGetProperty("rule_set", out var sets) && sets.ValueKind == JsonValueKind.Array
                    && sets.EnumerateArray().Any(s => s.GetString() == tag))
                    used.Add($"{section} -> {(rule.TryGetProperty(target, out _) ? Text(rule, target) : Text(rule, "action"))}");
            }
        }
        return used;
    }

    /// <summary>
    /// A binary rule set starts with "SRS" and a version byte.
    /// </summary>
    private static int? ReadSrsVersion(string path)
    {
        try
        {
            using var stream = File.OpenRead(path);
            var header = new byte[4];
            // The fourth byte becomes the version only when the first three read 'S', 'R', 'S', so
            // the header 'S','R','S',3 gives 3. A file shorter than four bytes or with another
            // header gives null.
            return stream.Read(header, 0, 4) == 4 && header[0] == 'S' && header[1] == 'R' && header[2] == 'S' ? header[3] : null;
        }
        catch (IOException)
        {
            return null;
        }
    }

    private static string Text(JsonElement element, string name)
    {
        // Non-string values give an empty string, unlike the SingBoxApiClient helper of the same
        // name. The element must be an object for TryGetProperty.
        return element.TryGetProperty(name, out var value) && value.ValueKind == JsonValueKind.String ? value.GetString() : string.Empty;
    }
}
