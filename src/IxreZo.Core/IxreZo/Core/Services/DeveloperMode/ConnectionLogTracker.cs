using System.Linq;
using IxreZo.Core.Helpers;

namespace IxreZo.Core.Services.DeveloperMode;

/// <summary>
/// Polls sing-box's Clash-compat API and builds a stable list of connection records.
/// <para>
/// sing-box only exposes aggregate traffic totals per connection, so upload/download
/// speed is computed here by diffing totals between consecutive polls.
/// </para>
/// </summary>
public static class ConnectionLogTracker
{
    /// <summary>
    /// Caps tracked records; ApplySnapshot evicts the oldest by first-seen order once the count
    /// passes this, closed or still active.
    /// </summary>
    private const int MaxEntries = 1000;
    private static readonly TimeSpan PollInterval = TimeSpan.FromSeconds(1);
    /// <summary>
    /// Used after a poll that failed, so an unreachable API is retried less often.
    /// </summary>
    private static readonly TimeSpan IdlePollInterval = TimeSpan.FromSeconds(3);

    private static readonly object Lock = new();
    /// <summary>
    /// ById and Order always hold the same ids; Order keeps first-seen order for display and
    /// eviction.
    /// </summary>
    private static readonly Dictionary<string, ConnectionLogEntry> ById = new();
    private static readonly List<string> Order = new();
    private static readonly SingBoxApiClient Api = new();
    private static CancellationTokenSource? _loopCts;
    private static DateTime? _lastPollAt;
    private static bool _apiReachable;

    public static event Action<IReadOnlyList<ConnectionLogEntry>>? EntriesUpdated;

    /// <summary>Raised after every poll, even when the active-connection set did not change.</summary>
    public static event Action? Polled;

    public static long UploadTotal { get; private set; }

    public static long DownloadTotal { get; private set; }

    /// <summary>True once the most recent poll reached the sing-box API successfully.</summary>
    public static bool IsApiReachable => _apiReachable;

    public static DateTime? LastSuccessfulPollAt { get; private set; }

    /// <summary>
    /// Number of active connections the API itself reported on the most recent successful poll
    /// (0 when the API was unreachable). Distinct from the tracked list, which also contains closed entries.
    /// </summary>
    public static int LastReportedActiveCount { get; private set; }

    public static bool IsRunning => _loopCts != null;

    public static void Start()
    {
        lock (Lock)
        {
            // Calling Start twice is a no-op, so only one poll loop runs at a time.
            if (_loopCts != null)
                return;

            var cts = new CancellationTokenSource();
            _loopCts = cts;
            // The loop gets its own token, so a Stop followed by Start cancels the old loop
            // without the new one sharing its token.
            _ = Task.Run(() => PollLoopAsync(cts.Token));
        }
    }

    public static void Stop()
    {
        lock (Lock)
        {
            // Cancelling only ends the delay; a poll already in flight still finishes and applies
            // its snapshot once.
            _loopCts?.Cancel();
            _loopCts = null;
        }
    }

    public static IReadOnlyList<ConnectionLogEntry> GetEntries()
    {
        lock (Lock)
            return Order.Select(id => ById[id]).ToList();
    }

    public static void Clear()
    {
        lock (Lock)
        {
            // The loop keeps running; connections still active reappear as new entries on the next
            // poll.
            ById.Clear();
            Order.Clear();
        }
    }

    private static async Task PollLoopAsync(CancellationToken token)
    {
        while (!token.IsCancellationRequested)
        {
            SingBoxConnectionsSnapshot? snapshot = null;
            try
            {
                // Any failure leaves snapshot null, which ApplySnapshot treats as "API
                // unreachable" and which selects the slower interval.
                snapshot = await Api.GetConnectionsAsync();
            }
            catch
            {
                // Ignore transient API errors; the next poll will retry.
            }

            // Merges under the lock; events below fire outside it so a subscriber cannot block the
            // loop while holding the lock.
            var changed = ApplySnapshot(snapshot, DateTime.Now);

            try
            {
                // Passes only new or changed records, not the full list.
                if (changed.Count > 0)
                    EntriesUpdated?.Invoke(changed);

                Polled?.Invoke();
            }
            catch
            {
                // Ignore subscriber errors
            }

            try
            {
                // Cancellation during the delay ends the loop; cancellation during the API call is
                // only seen at the next loop check.
                await Task.Delay(snapshot != null ? PollInterval : IdlePollInterval, token);
            }
            catch (OperationCanceledException)
            {
                break;
            }
        }
    }

    /// <summary>
    /// Merges one poll result into the tracked state, returning the entries created or changed (for incremental updates).
    /// A null <paramref name="snapshot"/> means the API was unreachable this cycle.
    /// </summary>
    private static List<ConnectionLogEntry> ApplySnapshot(SingBoxConnectionsSnapshot? snapshot, DateTime now)
    {
        var changed = new List<ConnectionLogEntry>();

        lock (Lock)
        {
            _apiReachable = snapshot != null;
            // An unreachable poll reports zero totals rather than keeping the last known values.
            UploadTotal = snapshot?.UploadTotal ?? 0;
            DownloadTotal = snapshot?.DownloadTotal ?? 0;
            LastReportedActiveCount = snapshot?.Connections.Count ?? 0;
            if (snapshot != null)
                LastSuccessfulPollAt = now;
            // Seconds since the previous poll, failed or not; zero on the very first poll, which
            // forces both speeds to 0. Example: 5000 new bytes over 1.0 s gives 5000 B/s.
            var elapsed = _lastPollAt.HasValue
                ? (now - _lastPollAt.Value).TotalSeconds
                : 0d;

            var seen = new HashSet<string>();
            if (snapshot != null)
            {
                foreach (var connection in snapshot.Connections)
                {
                    seen.Add(connection.Id);

                    // A new id stores the API record as is; its speeds stay at whatever the
                    // snapshot carried until the next poll diffs totals.
                    if (!ById.TryGetValue(connection.Id, out var existing))
                    {
                        ById[connection.Id] = connection;
                        Order.Add(connection.Id);
                        changed.Add(connection);
                        continue;
                    }

                    var uploadDelta = connection.Upload - existing.Upload;
                    var downloadDelta = connection.Download - existing.Download;

                    // Skips a record that is idle, already shows zero speed and is still active,
                    // so quiet connections do not count as changed every poll.
                    if (uploadDelta == 0
                        && downloadDelta == 0
                        && existing.UploadSpeed == 0
                        && existing.DownloadSpeed == 0
                        && existing.IsActive)
                    {
                        continue;
                    }

                    // Keeps the first non-empty host, and keeps the earlier chain or rule when the
                    // API reports them empty. Clearing ClosedAt reopens a record whose id shows up
                    // again.
                    var updated = existing with
                    {
                        Host = string.IsNullOrEmpty(existing.Host) ? connection.Host : existing.Host,
                        Chains = connection.Chains.Count > 0 ? connection.Chains : existing.Chains,
                        Rule = string.IsNullOrEmpty(connection.Rule) ? existing.Rule : connection.Rule,
                        Upload = connection.Upload,
                        Download = connection.Download,
                        UploadSpeed = elapsed > 0 ? Math.Max(0, uploadDelta / elapsed) : 0,
                        DownloadSpeed = elapsed > 0 ? Math.Max(0, downloadDelta / elapsed) : 0,
                        ClosedAt = null,
                    };
                    ById[connection.Id] = updated;
                    changed.Add(updated);
                }
            }

            // A connection that disappears from the active list emitted its final totals earlier;
            // mark it closed and freeze its speed so the UI reflects that it is gone.
            foreach (var id in Order.ToList())
            {
                var entry = ById[id];
                // Already-closed records keep their frozen values; only active ones missing from
                // this poll get closed.
                if (!entry.IsActive || seen.Contains(id))
                    continue;

                // Lifetime has a 1 ms floor so a record closed at its own start time does not
                // divide by zero.
                var lifetimeSeconds = Math.Max((now - entry.StartedAt).TotalSeconds, 0.001);
                // The frozen speed is the lifetime average. Example: 30000 bytes over 10 s gives
                // 3000 B/s.
                var closed = entry with
                {
                    ClosedAt = now,
                    UploadSpeed = entry.Upload / lifetimeSeconds,
                    DownloadSpeed = entry.Download / lifetimeSeconds,
                };
                ById[id] = closed;
                changed.Add(closed);
            }

            // Eviction runs after closing, so records closed this poll may be dropped right away
            // while still included in the changed list.
            if (Order.Count > MaxEntries)
            {
                var removeCount = Order.Count - MaxEntries;
                for (var i = 0; i < removeCount; i++)
                    ById.Remove(Order[i]);
                Order.RemoveRange(0, removeCount);
            }

            // Set even after a failed poll, so the next elapsed value only covers the gap since
            // that attempt.
            _lastPollAt = now;
        }

        return changed;
    }
}
