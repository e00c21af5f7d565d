/*
 * Keeps a process-wide log of recent rule-set download records behind a single lock, capped at
 * 200, and notifies subscribers of each new record after it is stored.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace IxreZo.Core.Services.DeveloperMode;

public static class RuleSetLogStore
{
    private const int MaxRecords = 200;
    private static readonly object Lock = new();
    private static readonly List<RuleSetDownloadRecord> Records = new();

    public static event Action<RuleSetDownloadRecord>? DownloadRecorded;

    public static void RecordDownload(RuleSetDownloadRecord record)
    {
        lock (Lock)
        {
            Records.Add(record);
            // Drops the oldest entries from the front so only the newest 200 remain; with 201
            // records, index 0 is removed.
            if (Records.Count > MaxRecords)
                Records.RemoveRange(0, Records.Count - MaxRecords);
        }

        // Raised after the lock is released, so handlers run on the recording thread and can call
        // back into the store.
        DownloadRecorded?.Invoke(record);
    }

    public static IReadOnlyList<RuleSetDownloadRecord> GetDownloads()
    {
        lock (Lock)
        {
            // Returns a copy, so callers can enumerate it while other threads add or clear
            // records.
            return Records.ToList();
        }
    }

    public static RuleSetDownloadRecord? GetLastDownload(string name)
    {
        lock (Lock)
        {
            // Name match ignores case; the most recent match wins, and null comes back when none
            // match.
            return Records.LastOrDefault(r => string.Equals(r.Name, name, StringComparison.OrdinalIgnoreCase));
        }
    }

    public static void Clear()
    {
        lock (Lock)
        {
            Records.Clear();
        }
    }
}
