/*
 * Backs a diagnostic window with several panels: rule-set files, device information, captured
 * proxy connections, the sing-box log, the generated sing-box config, API base-URL selection with
 * a health check, outbound latency, a gRPC call log and an app log. Data comes from static stores
 * and trackers whose events are handled either by posting to the Avalonia UI dispatcher or, for
 * sing-box lines, by parking them in a locked list that a 400 ms UI timer drains. Most panels keep
 * a full list plus a filtered list bound to the view: filter setters rebuild the filtered list
 * from scratch, while live updates insert into both. The constructor loads current snapshots,
 * subscribes to events and starts the first scans. Dispose stops the timer and detaches every
 * static event handler; without it the static events keep this instance reachable.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Linq;
using System.Reactive;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;
using Avalonia.Collections;
using Avalonia.Controls;
using Avalonia.Threading;
using Grpc.Core.Interceptors;
using Grpc.Health.V1;
using ReactiveUI;
using IxreZo.Core.Constants;
using IxreZo.Core.Generators.Config;
using IxreZo.Core.Helpers;
using IxreZo.Core.Managers;
using IxreZo.Core.Options;
using IxreZo.Core.Services.DeveloperMode;
using IxreZo.Core.Services.Grpc;
using IxreZo.Desktop.Services;

namespace IxreZo.Desktop.ViewModels
{
    /// <summary>
    /// View model for the developer mode diagnostic window.
    /// </summary>
    public class DeveloperModeViewModel : ViewModelBase, System.IDisposable
    {
        private readonly ICopyService _copyService;
        private readonly IStateManager _stateManager;
        private readonly IGrpcChannelProvider _grpcChannelProvider;
        private readonly ClientMetadataInterceptor _interceptor;
        private readonly IAppSettings _appSettings;
        private readonly IRegistryEditor _registryEditor;
        private readonly IAppManager _appManager;
        /// <summary>
        /// Owned by this view model and used only by the outbound panel, for listing urltest nodes
        /// and running delay tests.
        /// </summary>
        private readonly SingBoxApiClient _singBoxApi = new SingBoxApiClient();

        /// <summary>
        /// Sets when <see cref="SelectedApiUrl"/> is changed programmatically (refresh/rebuild), which would
        /// otherwise be mistaken for a user selection and, in Auto mode, wrongly pin to the active server.
        /// </summary>
        private bool _updatingApiSelection;

        /// <summary>Rule-sets found by the last scan.</summary>
        public AvaloniaList<RuleSetInfo> RuleSetItems { get; } = new AvaloniaList<RuleSetInfo>();

        /// <summary>Every download attempt recorded this session — successes and failures.</summary>
        public AvaloniaList<RuleSetDownloadRecord> RuleSetDownloads { get; } = new AvaloniaList<RuleSetDownloadRecord>();

        /// <summary>
        /// Starts as "Scanning..." because the constructor launches a scan right away.
        /// </summary>
        private string _ruleSetStatusText = "Scanning...";
        public ReactiveCommand<Unit, Unit> RefreshRuleSets { get; }

        public ReactiveCommand<Unit, Unit> DownloadRuleSets { get; }

        public string RuleSetStatusText
        {
            get => _ruleSetStatusText;
            set => this.RaiseAndSetIfChanged(ref _ruleSetStatusText, value);
        }

        private RuleSetInfo _selectedRuleSet;

        /// <summary>
        /// SelectedRuleSetText is computed on every read and has no backing field, so the setter
        /// must raise it by hand.
        /// </summary>
        public RuleSetInfo SelectedRuleSet
        {
            get => _selectedRuleSet;
            set
            {
                this.RaiseAndSetIfChanged(ref _selectedRuleSet, value);
                this.RaisePropertyChanged(nameof(SelectedRuleSetText));
            }
        }

        /// <summary>Multi-line detail for the selected rule-set.</summary>
        public string SelectedRuleSetText
        {
            get
            {
                // Returns an empty string when nothing is selected, so the detail box goes blank
                // instead of showing labels with no values.
                var item = SelectedRuleSet;
                if (item == null) return string.Empty;

                var text = new StringBuilder();
                text.Append("Tag: ").Append(item.Tag)
                    .Append("    Status: ").Append(item.StatusText)
                    .Append("    Size: ").Append(item.SizeText)
                    .Append("    Modified: ").Append(item.ModifiedText)
                    .Append("    SRS version: ").AppendLine(item.VersionText);
                text.Append("Path: ").AppendLine(item.Path);
                text.Append("Source: ").Append(item.SourceKindText).Append(" — ").AppendLine(item.Source);
                text.Append("Last download: ").AppendLine(item.LastDownloadText);
                text.Append("Content: ").AppendLine(item.ContentSummary);
                // Writes "-" when no rule uses the set; otherwise each rule gets its own indented
                // line after the label. Two rules give the label line followed by two lines of
                // four spaces plus the rule, with no trailing newline.
                text.Append("Used by rules: ").Append(item.UsedByRules.Count == 0 ? "-" : string.Empty);
                foreach (var rule in item.UsedByRules)
                    text.AppendLine().Append("    ").Append(rule);

                return text.ToString();
            }
        }

        /// <summary>
        /// Scans the rule-sets referenced by the current state, replaces the whole list and
        /// rebuilds the status line. All exceptions are caught and shown in the status text, so the
        /// command never faults.
        /// </summary>
        private async Task RefreshRuleSetsAsync()
        {
            RuleSetStatusText = "Scanning...";

            var stopwatch = Stopwatch.StartNew();
            try
            {
                var scan = await RuleSetInspector.CollectAsync(_stateManager);
                stopwatch.Stop();

                var items = scan.Items;
                // The scan returns new instances, so the old selection is matched again by Name;
                // if that name is gone, the selection becomes null.
                var selectedName = SelectedRuleSet?.Name;

                RuleSetItems.Clear();
                RuleSetItems.AddRange(items);
                SelectedRuleSet = items.FirstOrDefault(i => i.Name == selectedName);

                // The list is still filled before this check; the status then only says why there
                // is nothing to show, using the scan's config source text.
                if (!scan.HasConfig)
                {
                    RuleSetStatusText = "Nothing to show: " + scan.ConfigSource;
                    return;
                }

                // Example: 12 items, 2 of them missing, a 35 ms scan give "12 rule-sets, 2 MISSING
                // on disk    Source: …    (scanned in 35 ms)". With no missing files the middle
                // part is left out.
                var missing = items.Count(i => i.IsMissing);
                RuleSetStatusText = $"{items.Count} rule-sets" +
                                    (missing > 0 ? $", {missing} MISSING on disk" : string.Empty) +
                                    $"    Source: {scan.ConfigSource}    (scanned in {stopwatch.ElapsedMilliseconds} ms)";
            }
            catch (System.Exception ex)
            {
                RuleSetStatusText = "Failed — " + ex.Message;
            }
        }

        private async Task DownloadRuleSetsAsync()
        {
            RuleSetStatusText = "Downloading rule-set files...";

            // The boolean only decides whether the status gets a failure prefix; per-file results
            // reach RuleSetDownloads through OnRuleSetDownloadRecorded.
            var ok = await _appManager.RefreshRoutingFilesAsync();

            await RefreshRuleSetsAsync();

            // The rescan overwrites the status line, so put the failure in front of it.
            if (!ok)
                RuleSetStatusText = "Download failed — see the download list below.    " + RuleSetStatusText;
        }

        /// <summary>
        /// Posted to the UI thread because the bound list may only change there. Inserting at 0
        /// keeps the list newest-first, the same order the constructor builds by reversing the
        /// stored snapshot.
        /// </summary>
        private void OnRuleSetDownloadRecorded(RuleSetDownloadRecord record)
        {
            Dispatcher.UIThread.Post(() => RuleSetDownloads.Insert(0, record));
        }

        /// <summary>Copies the visible rule-set list and the download record to the clipboard, tab separated.</summary>
        public Task CopyRuleSetLogAsync(Window window)
        {
            // The header's column order must match the array order below, or pasted columns will
            // be mislabelled.
            var text = new StringBuilder();
            text.AppendLine("Name\tStatus\tTag\tSize\tModified\tSRS version\tSource kind\tSource\tPath\tContent\tLast download\tUsed by rules");
            foreach (var item in RuleSetItems)
            {
                // UsedByRules is joined with " | " so any number of rules stays inside a single
                // tab-separated field.
                text.AppendLine(string.Join('\t', new[]
                {
                    item.Name, item.StatusText, item.Tag, item.SizeText, item.ModifiedText, item.VersionText,
                    item.SourceKindText, item.Source, item.Path, item.ContentSummary, item.LastDownloadText,
                    string.Join(" | ", item.UsedByRules)
                }));
            }

            // The download section is added only when there are records, and is written in list
            // order, which is newest first.
            if (RuleSetDownloads.Count > 0)
            {
                text.AppendLine().AppendLine("Downloads this session (newest first)");
                foreach (var record in RuleSetDownloads)
                    text.AppendLine($"{record.Timestamp:yyyy-MM-dd HH:mm:ss}\t{record.Name}\t{record.ResultText}\t{record.Url}");
            }

            return _copyService.OnCopyAsync(window, text.ToString());
        }

        /// <summary>
        /// Executed once from the constructor, so the panel fills without user action.
        /// </summary>
        public ReactiveCommand<Unit, Unit> RefreshDeviceInfo { get; }

        private string _deviceInfoStatusText = "Collecting...";

        public string DeviceInfoStatusText
        {
            get => _deviceInfoStatusText;
            set => this.RaiseAndSetIfChanged(ref _deviceInfoStatusText, value);
        }

        private string _deviceInfoFilterText = string.Empty;

        /// <summary>Filters both by key and by value, case-insensitively. Headers are kept for sections with a match.</summary>
        public string DeviceInfoFilterText
        {
            get => _deviceInfoFilterText;
            set
            {
                // Every change, including each keystroke, rebuilds the whole filtered list.
                this.RaiseAndSetIfChanged(ref _deviceInfoFilterText, value);
                RebuildFilteredDeviceInfo();
            }
        }

        /// <summary>
        /// The full result of the last successful collection, section header rows (IsSection)
        /// included. A refresh replaces it wholesale; a failed refresh leaves the old items in
        /// place.
        /// </summary>
        private List<DeviceInfoItem> _deviceInfoItems = new List<DeviceInfoItem>();

        public AvaloniaList<DeviceInfoItem> FilteredDeviceInfoItems { get; } = new AvaloniaList<DeviceInfoItem>();

        private async Task RefreshDeviceInfoAsync()
        {
            DeviceInfoStatusText = "Collecting...";

            var stopwatch = Stopwatch.StartNew();
            try
            {
                _deviceInfoItems = await DeviceInfoCollector.CollectAsync(_stateManager, _appSettings, _registryEditor);
                stopwatch.Stop();

                RebuildFilteredDeviceInfo();

                // Section headers are not counted. Example: 3 headers and 40 values give "40
                // values collected at 14:02:11 in 120 ms".
                var countLabel = $"{_deviceInfoItems.Count(item => !item.IsSection)} values collected at {System.DateTime.Now:HH:mm:ss} in {stopwatch.ElapsedMilliseconds} ms";
                DeviceInfoStatusText = countLabel;
            }
            catch (System.Exception ex)
            {
                DeviceInfoStatusText = "Failed — " + ex.Message;
            }
        }

        /// <summary>
        /// Called after each collection and on each filter change; it always starts from an empty
        /// FilteredDeviceInfoItems and the full _deviceInfoItems.
        /// </summary>
        private void RebuildFilteredDeviceInfo()
        {
            FilteredDeviceInfoItems.Clear();

            // Whitespace-only input counts as no filter after Trim, so the full list, headers
            // included, is shown in its original order.
            var filter = DeviceInfoFilterText.Trim();
            if (filter.Length == 0)
            {
                FilteredDeviceInfoItems.AddRange(_deviceInfoItems);
                return;
            }

            // Groups follow the order in which sections first appear. The original header rows are
            // dropped by the !IsSection test, and a fresh header is made for each section that has
            // a match. Example: "cpu" matching two rows in one section gives one header and those
            // two rows; sections with no match disappear entirely.
            foreach (var group in _deviceInfoItems.GroupBy(item => item.Section))
            {
                var matches = group.Where(item => !item.IsSection)
                                   .Where(item => item.Key.Contains(filter, System.StringComparison.OrdinalIgnoreCase) ||
                                                  item.Value.Contains(filter, System.StringComparison.OrdinalIgnoreCase))
                                   .ToList();
                if (matches.Count == 0) continue;

                FilteredDeviceInfoItems.Add(DeviceInfoItem.Header(group.Key));
                FilteredDeviceInfoItems.AddRange(matches);
            }
        }

        /// <summary>Copies the visible (filtered) device info as "key: value" lines with section headers.</summary>
        public Task CopyDeviceInfoAsync(Window window)
        {
            // Writes a blank line before every header except the first (text.Length is 0 only
            // then), giving blocks like "== Section" followed by "key: value" lines.
            var text = new StringBuilder();
            foreach (var item in FilteredDeviceInfoItems)
            {
                if (item.IsSection)
                {
                    if (text.Length > 0) text.AppendLine();
                    text.Append("== ").AppendLine(item.Section);
                    continue;
                }

                text.Append(item.Key).Append(": ").AppendLine(item.Value);
            }

            return _copyService.OnCopyAsync(window, text.ToString());
        }

        /// <summary>
        /// Every connection captured, newest first.
        /// </summary>
        public AvaloniaList<ConnectionLogItem> ConnectionItems { get; } = new AvaloniaList<ConnectionLogItem>();

        /// <summary>The rows currently shown — same data, passed through the filter box and the active toggle.</summary>
        public AvaloniaList<ConnectionLogItem> FilteredConnectionItems { get; } = new AvaloniaList<ConnectionLogItem>();

        /// <summary>
        /// Maps each entry Id to its row wrapper, so a repeated Id updates the existing row instead
        /// of adding a duplicate. It must stay in step with ConnectionItems: trimming, reloading
        /// and clearing remove from both.
        /// </summary>
        private readonly Dictionary<string, ConnectionLogItem> _connectionItemsById = new Dictionary<string, ConnectionLogItem>();

        private string _connectionFilterText = string.Empty;

        /// <summary>Filter over host, IP, process, outbound, rule and network. Applies instantly.</summary>
        public string ConnectionFilterText
        {
            get => _connectionFilterText;
            set
            {
                this.RaiseAndSetIfChanged(ref _connectionFilterText, value);
                RebuildFilteredConnectionItems();
            }
        }

        private bool _showActiveConnectionsOnly;

        /// <summary>Hides the history and shows only connections still open.</summary>
        public bool ShowActiveConnectionsOnly
        {
            get => _showActiveConnectionsOnly;
            set
            {
                // Turning the toggle on hides closed rows at once; turning it off brings history
                // back, in ConnectionItems order.
                this.RaiseAndSetIfChanged(ref _showActiveConnectionsOnly, value);
                RebuildFilteredConnectionItems();
            }
        }

        private ConnectionLogItem _selectedConnection;

        public ConnectionLogItem SelectedConnection
        {
            get => _selectedConnection;
            set
            {
                // The detail text is computed from the selected row's current Entry, so it is
                // raised here and again after any poll that could change it.
                this.RaiseAndSetIfChanged(ref _selectedConnection, value);
                this.RaisePropertyChanged(nameof(SelectedConnectionText));
            }
        }

        /// <summary>Everything known about the selected connection, as a readable block.</summary>
        public string SelectedConnectionText
        {
            get
            {
                // Reads the row's Entry at call time; ApplyConnectionUpdates swaps Entry in place,
                // so the same selection can show newer numbers on the next read.
                var entry = SelectedConnection?.Entry;
                if (entry == null) return string.Empty;

                var text = new StringBuilder();
                text.Append("Host: ").Append(entry.HostText)
                    .Append("    Destination: ").Append(entry.DestinationText)
                    .Append("    Network: ").Append(entry.NetworkText)
                    .Append("    Inbound: ").AppendLine(entry.Inbound);
                text.Append("Status: ").Append(entry.StatusText)
                    .Append("    Reachable: ").Append(entry.ReachabilityText)
                    .Append("    Started: ").Append(entry.StartedAt.ToString("HH:mm:ss.fff"))
                    .Append("    Duration: ").AppendLine(entry.DurationText);
                text.Append("Upload: ").Append(entry.UploadText)
                    .Append("    Download: ").Append(entry.DownloadText)
                    .Append("    Speed").Append(entry.IsActive ? " (live): " : " (average): ").AppendLine(entry.SpeedText);
                text.Append("Rule: ").Append(entry.Rule)
                    .Append("    Chain: ").Append(entry.ChainText)
                    .Append("    Source: ").Append(entry.SourceIp).Append(':').Append(entry.SourcePort)
                    .Append("    Process: ").Append(entry.ProcessText);
                return text.ToString();
            }
        }

        /// <summary>
        /// Computed on every read. Example: 40 rows, 12 shown, 3 active, API up give "12 of 40
        /// connections, 3 active    sing-box reports 3 open    ↑ … ↓ … total". When the API is
        /// down, the message depends on whether any poll ever succeeded.
        /// </summary>
        public string ConnectionStatusText
        {
            get
            {
                var activeCount = ConnectionItems.Count(item => item.Entry.IsActive);
                string pollState;
                if (!ConnectionLogTracker.IsApiReachable)
                {
                    var lastSeen = ConnectionLogTracker.LastSuccessfulPollAt;
                    pollState = lastSeen == null
                        ? "sing-box API not reachable — connect to start recording"
                        : $"sing-box API not answering since {lastSeen.Value:HH:mm:ss} — open entries were marked closed";
                }
                else
                {
                    pollState = $"sing-box reports {ConnectionLogTracker.LastReportedActiveCount} open    " +
                                $"↑ {ConnectionLogEntry.FormatBytes(ConnectionLogTracker.UploadTotal)}  " +
                                $"↓ {ConnectionLogEntry.FormatBytes(ConnectionLogTracker.DownloadTotal)} total";
                }

                return $"{FilteredConnectionItems.Count} of {ConnectionItems.Count} connections, {activeCount} active    {pollState}";
            }
        }

        public ReactiveCommand<Unit, Unit> ClearConnectionLog { get; }

        public Task CopyConnectionLogAsync(Window window)
        {
            var text = new StringBuilder();
            text.AppendLine("Started\tStatus\tNet\tHost\tDestination\tUpload\tDownload\tSpeed\tReachable\tDuration\tOutbound\tRule\tProcess");
            // The visible list is newest first; Reverse makes the clipboard text run oldest to
            // newest. Only rows that pass the current filter are copied.
            foreach (var item in FilteredConnectionItems.Reverse())
            {
                var entry = item.Entry;
                text.AppendLine(string.Join('\t', new[]
                {
                    entry.StartedAt.ToString("yyyy-MM-dd HH:mm:ss.fff"), entry.StatusText, entry.NetworkText,
                    entry.HostText, entry.DestinationText, entry.UploadText, entry.DownloadText, entry.SpeedText,
                    entry.ReachabilityText, entry.DurationText, entry.Outbound, entry.Rule, entry.ProcessText
                }));
            }

            return _copyService.OnCopyAsync(window, text.ToString());
        }

        /// <summary>Bounded because apps hold connections all day.</summary>
        private const int MaxConnectionUiEntries = 1000;

        /// <summary>
        /// The tracker's changes are marshalled to the UI thread before any bound list is touched.
        /// </summary>
        private void OnConnectionEntriesUpdated(IReadOnlyList<ConnectionLogEntry> changed)
        {
            Dispatcher.UIThread.Post(() => ApplyConnectionUpdates(changed));
        }

        /// <summary>
        /// Only the status line is refreshed here; added and changed rows arrive through
        /// <see cref="ConnectionLogTracker.EntriesUpdated"/>.
        /// </summary>
        private void OnConnectionLogPolled()
        {
            // Only a notification is posted; the status text itself is computed when the binding
            // reads it.
            Dispatcher.UIThread.Post(() => this.RaisePropertyChanged(nameof(ConnectionStatusText)));
        }

        /// <summary>
        /// Merges a batch of new or changed entries into the three collections, then trims and
        /// refreshes the status and detail text.
        /// </summary>
        private void ApplyConnectionUpdates(IReadOnlyList<ConnectionLogEntry> changed)
        {
            // Processed oldest first so that each new row, inserted at index 0, lands above the
            // older ones. Example: starts at 10:00:01 and 10:00:02 leave the 10:00:02 row on top.
            var ordered = changed.OrderBy(e => e.StartedAt);
            foreach (var entry in ordered)
            {
                // For a known Id, the row wrapper is kept and only its Entry is replaced.
                // Visibility is tested before and after the swap because a connection that closes
                // can drop out while the active-only toggle is on.
                if (_connectionItemsById.TryGetValue(entry.Id, out var existing))
                {
                    // Contains is a linear scan of the filtered list, done once for each changed
                    // entry that is already known.
                    var wasVisible = FilteredConnectionItems.Contains(existing);
                    existing.Entry = entry;
                    var isVisible = MatchesConnectionFilter(entry);

                    if (wasVisible && !isVisible)
                        FilteredConnectionItems.Remove(existing);
                    else if (!wasVisible && isVisible)
                        InsertConnectionByStart(FilteredConnectionItems, existing);
                }
                else
                {
                    // A new Id gets a wrapper that is registered in the map and placed at the top
                    // of the full list, and at the top of the filtered list if it passes the
                    // filter.
                    var item = new ConnectionLogItem(entry);
                    _connectionItemsById[entry.Id] = item;
                    ConnectionItems.Insert(0, item);
                    if (MatchesConnectionFilter(entry))
                        FilteredConnectionItems.Insert(0, item);
                }
            }

            // Trim the oldest rows once too many have piled up in a long-running session.
            while (ConnectionItems.Count > MaxConnectionUiEntries)
            {
                // ConnectionItems is newest first, so the last row is the oldest. Each pass
                // removes it from all three collections. Example: 1003 rows after a batch means
                // three passes.
                var oldest = ConnectionItems[ConnectionItems.Count - 1];
                ConnectionItems.RemoveAt(ConnectionItems.Count - 1);
                FilteredConnectionItems.Remove(oldest);
                _connectionItemsById.Remove(oldest.Id);
            }

            // The grid shows model values without property change notifications, so the detail box is the
            // one label that has to be refreshed by hand when a poll changes the *selected* entry.
            if (SelectedConnection != null) this.RaisePropertyChanged(nameof(SelectedConnectionText));
            // Raised on every batch because the counts and active totals may have changed.
            this.RaisePropertyChanged(nameof(ConnectionStatusText));
        }

        /// <summary>Keeps the visible list newest-first. These are the same item instances the UI is bound to.</summary>
        private static void InsertConnectionByStart(AvaloniaList<ConnectionLogItem> list, ConnectionLogItem item)
        {
            // Skips every row that started strictly later, so the item goes just before the first
            // row with an equal or earlier start; ties go above. Example: starts [10:05, 10:03,
            // 10:01] and a new 10:03 give index 1.
            var index = 0;
            while (index < list.Count && list[index].Entry.StartedAt > item.Entry.StartedAt)
                index++;

            list.Insert(index, item);
        }

        /// <summary>
        /// The active-only toggle is checked first; a closed entry fails regardless of the text.
        /// </summary>
        private bool MatchesConnectionFilter(ConnectionLogEntry entry)
        {
            if (ShowActiveConnectionsOnly && !entry.IsActive)
                return false;

            if (string.IsNullOrWhiteSpace(ConnectionFilterText))
                return true;

            // Host, destination IP, process path, outbound and rule match on any substring,
            // ignoring case. Network must equal the filter exactly, so "tcp" matches by network
            // but "tc" does not.
            var filter = ConnectionFilterText.Trim();
            return entry.Host.Contains(filter, System.StringComparison.OrdinalIgnoreCase)
                || entry.DestinationIp.Contains(filter, System.StringComparison.OrdinalIgnoreCase)
                || entry.ProcessPath.Contains(filter, System.StringComparison.OrdinalIgnoreCase)
                || entry.Outbound.Contains(filter, System.StringComparison.OrdinalIgnoreCase)
                || entry.Rule.Contains(filter, System.StringComparison.OrdinalIgnoreCase)
                || entry.Network.Equals(filter, System.StringComparison.OrdinalIgnoreCase);
        }

        private void RebuildFilteredConnectionItems()
        {
            // Rebuilt in ConnectionItems order, so the filtered view stays newest first.
            FilteredConnectionItems.Clear();
            FilteredConnectionItems.AddRange(ConnectionItems.Where(item => MatchesConnectionFilter(item.Entry)));

            // A selection that the new filter hides is cleared, which also blanks the detail text
            // through the setter.
            if (SelectedConnection != null && !FilteredConnectionItems.Contains(SelectedConnection))
                SelectedConnection = null;

            this.RaisePropertyChanged(nameof(ConnectionStatusText));
        }

        /// <summary>
        /// Replaces all rows with a newest-first snapshot of the tracker's entries and rebuilds the
        /// Id map from it; used during construction.
        /// </summary>
        private void ReloadConnectionLogFromTracker()
        {
            ConnectionItems.Clear();
            _connectionItemsById.Clear();

            foreach (var entry in ConnectionLogTracker.GetEntries().OrderByDescending(e => e.StartedAt))
            {
                var item = new ConnectionLogItem(entry);
                _connectionItemsById[entry.Id] = item;
                ConnectionItems.Add(item);
            }

            RebuildFilteredConnectionItems();
        }

        private string _singBoxConfigText = string.Empty;

        public string SingBoxConfigText
        {
            get => _singBoxConfigText;
            set => this.RaiseAndSetIfChanged(ref _singBoxConfigText, value);
        }

        private string _singBoxConfigInfo = string.Empty;

        public string SingBoxConfigInfo
        {
            get => _singBoxConfigInfo;
            set => this.RaiseAndSetIfChanged(ref _singBoxConfigInfo, value);
        }

        private string _outboundStatusText = string.Empty;

        public string OutboundStatusText
        {
            get => _outboundStatusText;
            set => this.RaiseAndSetIfChanged(ref _outboundStatusText, value);
        }

        public DeveloperModeViewModel(ICopyService copyService,
                                      IStateManager stateManager,
                                      IGrpcChannelProvider grpcChannelProvider,
                                      ClientMetadataInterceptor interceptor,
                                      IAppSettings appSettings,
                                      IRegistryEditor registryEditor,
                                      IAppManager appManager)
        {
            _copyService = copyService;
            _stateManager = stateManager;
            _grpcChannelProvider = grpcChannelProvider;
            _interceptor = interceptor;
            _appSettings = appSettings;
            _registryEditor = registryEditor;
            _appManager = appManager;

            // The stored snapshot is reversed so the list is newest first, matching the Insert(0,
            // …) used by the live handlers.
            foreach (var entry in DeveloperModeStore.GetGrpcEntries().Reverse())
            {
                GrpcEntries.Add(entry);
            }
            RebuildFilteredGrpcEntries();

            foreach (var log in DeveloperModeStore.GetAppLogs().Reverse())
            {
                AppLogs.Add(log);
            }

            // These loads all run before the event subscriptions below.
            ReloadSingBoxLogsFromStore();
            ReloadConnectionLogFromTracker();
            UpdateSingBoxConfig();
            RebuildApiUrls();

            DeveloperModeStore.GrpcEntryAdded += OnGrpcEntryAdded;
            DeveloperModeStore.AppLogAdded += OnAppLogAdded;
            DeveloperModeStore.SingBoxLogAdded += OnSingBoxLogAdded;
            DeveloperModeStore.SingBoxConfigChanged += OnSingBoxConfigChanged;
            DeveloperModeStore.ActiveGrpcUrlChanged += OnActiveGrpcUrlChanged;
            ConnectionLogTracker.EntriesUpdated += OnConnectionEntriesUpdated;
            ConnectionLogTracker.Polled += OnConnectionLogPolled;
            // Started after EntriesUpdated and Polled are subscribed, so this instance receives
            // the results of the tracker's polls.
            ConnectionLogTracker.Start();

            // Clears the tracker's own entries as well as the three local connection collections,
            // and drops the selection.
            ClearConnectionLog = ReactiveCommand.Create(() =>
            {
                ConnectionLogTracker.Clear();
                ConnectionItems.Clear();
                FilteredConnectionItems.Clear();
                _connectionItemsById.Clear();
                SelectedConnection = null;
                this.RaisePropertyChanged(nameof(ConnectionStatusText));
            });

            ClearGrpcLog = ReactiveCommand.Create(() =>
            {
                DeveloperModeStore.ClearGrpcEntries();
                GrpcEntries.Clear();
                FilteredGrpcEntries.Clear();
                SelectedEntry = null;
            });

            ClearAppLog = ReactiveCommand.Create(() =>
            {
                DeveloperModeStore.ClearAppLogs();
                AppLogs.Clear();
            });

            ClearSingBoxLog = ReactiveCommand.Create(() =>
            {
                DeveloperModeStore.ClearSingBoxLogs();
                // Pending lines are dropped under the lock as well, so the next timer tick cannot
                // re-add lines captured before the clear.
                lock (_pendingSingBoxLock) { _pendingSingBoxLogs.Clear(); }
                SingBoxLogs.Clear();
                FilteredSingBoxLogs.Clear();
                SelectedSingBoxEntry = null;
                SingBoxDroppedWhilePaused = 0;
                this.RaisePropertyChanged(nameof(SingBoxStatusText));
            });

            RefreshOutbounds = ReactiveCommand.CreateFromTask(RefreshOutboundsAsync);
            TestOutboundLatency = ReactiveCommand.CreateFromTask(TestOutboundLatencyAsync);
            TestApiCall = ReactiveCommand.CreateFromTask(TestApiCallAsync);

            RefreshDeviceInfo = ReactiveCommand.CreateFromTask(RefreshDeviceInfoAsync);
            // Execute().Subscribe() starts the command without awaiting it; the constructor
            // returns while the collection is still running.
            RefreshDeviceInfo.Execute().Subscribe();

            RefreshRuleSets = ReactiveCommand.CreateFromTask(RefreshRuleSetsAsync);
            DownloadRuleSets = ReactiveCommand.CreateFromTask(DownloadRuleSetsAsync);
            // Reversed for newest first, matching the Insert(0, …) in OnRuleSetDownloadRecorded.
            foreach (var record in RuleSetLogStore.GetDownloads().Reverse())
                RuleSetDownloads.Add(record);
            RuleSetLogStore.DownloadRecorded += OnRuleSetDownloadRecorded;
            RefreshRuleSets.Execute().Subscribe();

            // DispatcherTimer ticks on the UI thread, so FlushSingBoxLogs can touch the bound
            // lists directly; each tick drains whatever has built up in the last 400 ms.
            _singBoxFlushTimer = new DispatcherTimer { Interval = TimeSpan.FromMilliseconds(400) };
            _singBoxFlushTimer.Tick += (_, _) => FlushSingBoxLogs();
            _singBoxFlushTimer.Start();

            // The first outbound fetch also runs unawaited; if sing-box is not up, the status says
            // so.
            RefreshOutbounds.Execute().Subscribe();
        }

        public void Dispose()
        {
            // The timer is stopped and nulled first so no flush runs against a disposed view
            // model.
            _singBoxFlushTimer?.Stop();
            _singBoxFlushTimer = null;

            // Every handler attached in the constructor is detached here.
            DeveloperModeStore.GrpcEntryAdded -= OnGrpcEntryAdded;
            DeveloperModeStore.AppLogAdded -= OnAppLogAdded;
            DeveloperModeStore.SingBoxLogAdded -= OnSingBoxLogAdded;
            DeveloperModeStore.SingBoxConfigChanged -= OnSingBoxConfigChanged;
            DeveloperModeStore.ActiveGrpcUrlChanged -= OnActiveGrpcUrlChanged;
            ConnectionLogTracker.EntriesUpdated -= OnConnectionEntriesUpdated;
            ConnectionLogTracker.Polled -= OnConnectionLogPolled;
            RuleSetLogStore.DownloadRecorded -= OnRuleSetDownloadRecorded;
        }

        // Lines arriving on the log-reader thread are parked here and drained by a UI timer, one pass per tick.
        // Posting a separate UI callback per line floods the dispatcher and starves pointer input.
        private readonly object _pendingSingBoxLock = new object();
        /// <summary>
        /// Shared between the reader thread, which appends, and the timer, which drains it; every
        /// access takes _pendingSingBoxLock.
        /// </summary>
        private readonly List<SingBoxLogEntry> _pendingSingBoxLogs = new List<SingBoxLogEntry>();

        /// <summary>
        /// Caps the pending buffer, SingBoxLogs and FilteredSingBoxLogs alike.
        /// </summary>
        private const int MaxSingBoxUiEntries = 2000;

        /// <summary>
        /// Most recent lines first.
        /// </summary>
        public AvaloniaList<SingBoxLogEntry> SingBoxLogs { get; } = new AvaloniaList<SingBoxLogEntry>();

        public AvaloniaList<SingBoxLogEntry> FilteredSingBoxLogs { get; } = new AvaloniaList<SingBoxLogEntry>();

        private DispatcherTimer _singBoxFlushTimer;

        /// <summary>
        /// While paused, new lines are only counted. <see cref="DeveloperModeStore"/> keeps buffering
        /// regardless, so resuming reloads what happened.
        /// </summary>
        private bool _isSingBoxLogPaused;

        public bool IsSingBoxLogPaused
        {
            get => _isSingBoxLogPaused;
            set
            {
                // PauseButtonText depends on this flag, so it is raised alongside.
                this.RaiseAndSetIfChanged(ref _isSingBoxLogPaused, value);
                this.RaisePropertyChanged(nameof(PauseButtonText));

                // Catch up to whatever arrived while paused.
                if (!value)
                {
                    SingBoxDroppedWhilePaused = 0;
                    // Reloading from the store brings in the lines that flushes counted but did
                    // not show while paused.
                    ReloadSingBoxLogsFromStore();
                }
            }
        }

        public string PauseButtonText => IsSingBoxLogPaused ? "Resume" : "Pause";

        /// <summary>
        /// Counts lines flushed while paused; reset on resume and by ClearSingBoxLog.
        /// </summary>
        private int SingBoxDroppedWhilePaused { get; set; }

        /// <summary>How many lines the display currently holds, and the newest-at-top convention.</summary>
        public string SingBoxStatusText => IsSingBoxLogPaused
            ? $"Paused — {SingBoxDroppedWhilePaused} new lines buffered"
            : $"{FilteredSingBoxLogs.Count} of {SingBoxLogs.Count} lines (newest first)";

        private string _singBoxFilterText = string.Empty;

        public string SingBoxFilterText
        {
            get => _singBoxFilterText;
            set
            {
                this.RaiseAndSetIfChanged(ref _singBoxFilterText, value);
                RebuildFilteredSingBoxLogs();
            }
        }

        /// <summary>
        /// The labels map to severity thresholds in SingBoxMinSeverity; a label edited here must be
        /// edited there too.
        /// </summary>
        public string[] SingBoxLevelOptions { get; } =
        {
            "All", "Debug and above", "Info and above", "Warn and above", "Errors only"
        };

        private string _selectedSingBoxLevel = "All";

        public string SelectedSingBoxLevel
        {
            get => _selectedSingBoxLevel;
            set
            {
                // Blank or null values are ignored and the previous level is kept.
                if (string.IsNullOrWhiteSpace(value)) return;

                this.RaiseAndSetIfChanged(ref _selectedSingBoxLevel, value);
                RebuildFilteredSingBoxLogs();
            }
        }

        /// <summary>
        /// Maps the label to a minimum severity from 0 to 4; "All" and any unknown label give 0,
        /// which hides nothing. Example: "Warn and above" gives 3, hiding lines with severity 0, 1
        /// or 2.
        /// </summary>
        private int SingBoxMinSeverity
        {
            get
            {
                switch (SelectedSingBoxLevel)
                {
                    case "Debug and above": return 1;
                    case "Info and above": return 2;
                    case "Warn and above": return 3;
                    case "Errors only": return 4;
                    default: return 0;
                }
            }
        }

        private SingBoxLogEntry _selectedSingBoxEntry;

        public SingBoxLogEntry SelectedSingBoxEntry
        {
            get => _selectedSingBoxEntry;
            set
            {
                this.RaiseAndSetIfChanged(ref _selectedSingBoxEntry, value);
                this.RaisePropertyChanged(nameof(SelectedSingBoxText));
            }
        }

        public string SelectedSingBoxText => SelectedSingBoxEntry != null
            ? $"{SelectedSingBoxEntry.Timestamp:yyyy-MM-dd HH:mm:ss.fff}  {SelectedSingBoxEntry.Message}"
            : string.Empty;

        public ReactiveCommand<Unit, Unit> ClearSingBoxLog { get; }

        /// <summary>
        /// Runs on the thread that raises SingBoxLogAdded and only touches the pending list under
        /// the lock; the UI lists are left to the timer.
        /// </summary>
        private void OnSingBoxLogAdded(SingBoxLogEntry entry)
        {
            lock (_pendingSingBoxLock)
            {
                _pendingSingBoxLogs.Add(entry);

                // Drops the oldest pending lines past the cap. Example: 2005 pending lines lose
                // their first 5.
                if (_pendingSingBoxLogs.Count > MaxSingBoxUiEntries)
                    _pendingSingBoxLogs.RemoveRange(0, _pendingSingBoxLogs.Count - MaxSingBoxUiEntries);
            }
        }

        /// <summary>Keeps only the newest lines, discarding the oldest.</summary>
        private static void Trim(AvaloniaList<SingBoxLogEntry> list)
        {
            // The lists are newest first, so cutting from index MaxSingBoxUiEntries to the end
            // removes the oldest. Example: 2150 lines lose 150, starting at index 2000.
            if (list.Count > MaxSingBoxUiEntries)
                list.RemoveRange(MaxSingBoxUiEntries, list.Count - MaxSingBoxUiEntries);
        }

        private void FlushSingBoxLogs()
        {
            List<SingBoxLogEntry> batch;
            // The pending lines are copied and cleared inside the lock, so the UI work below runs
            // without holding it and the reader is not blocked.
            lock (_pendingSingBoxLock)
            {
                if (_pendingSingBoxLogs.Count == 0) return;
                batch = new List<SingBoxLogEntry>(_pendingSingBoxLogs);
                _pendingSingBoxLogs.Clear();
            }

            if (IsSingBoxLogPaused)
            {
                // While paused the batch is not kept here; it is only counted, and the store is
                // relied on for the later reload.
                SingBoxDroppedWhilePaused += batch.Count;
                this.RaisePropertyChanged(nameof(SingBoxStatusText));
                return; // Re-project when the user turns this back off.
            }

            // A batch is oldest-first, so reverse it to land the newest lines at the top as a block.
            batch.Reverse();
            // Inserted as one block and then trimmed, so each tick changes the bound list in one
            // range operation instead of once per line.
            SingBoxLogs.InsertRange(0, batch);
            Trim(SingBoxLogs);

            // Filters the same batch rather than re-querying the store, so the two lists can never
            // disagree about which lines exist.
            var matching = batch.Where(MatchesSingBoxFilter).ToList();
            // Skipped when nothing matches, so an unchanged filtered list raises no collection
            // change.
            if (matching.Count > 0)
            {
                FilteredSingBoxLogs.InsertRange(0, matching);
                Trim(FilteredSingBoxLogs);
            }

            this.RaisePropertyChanged(nameof(SingBoxStatusText));
        }

        private bool MatchesSingBoxFilter(SingBoxLogEntry entry)
        {
            // Lines without a recognised level have a negative severity and are never filtered away.
            if (entry.Severity >= 0 && entry.Severity < SingBoxMinSeverity)
                return false;

            // The filter text is trimmed on each call; a blank filter accepts every line that
            // passed the severity test.
            return string.IsNullOrWhiteSpace(SingBoxFilterText)
                || entry.Message.Contains(SingBoxFilterText.Trim(), System.StringComparison.OrdinalIgnoreCase);
        }

        private void RebuildFilteredSingBoxLogs()
        {
            // Rebuilt from SingBoxLogs, which already holds at most MaxSingBoxUiEntries lines
            // after any flush.
            FilteredSingBoxLogs.Clear();
            FilteredSingBoxLogs.AddRange(SingBoxLogs.Where(MatchesSingBoxFilter));
            this.RaisePropertyChanged(nameof(SingBoxStatusText));
        }

        private void ReloadSingBoxLogsFromStore()
        {
            SingBoxLogs.Clear();
            // The store's snapshot is reversed for newest first; the old UI contents are discarded
            // first.
            SingBoxLogs.AddRange(DeveloperModeStore.GetSingBoxLogs().Reverse());
            RebuildFilteredSingBoxLogs();
        }

        private void OnActiveGrpcUrlChanged()
        {
            // Posted because the event may be raised off the UI thread and RebuildApiUrls changes
            // a bound collection.
            Dispatcher.UIThread.Post(RebuildApiUrls);
        }

        /// <summary>The configured base urls for this environment, falling back to the built-in defaults.</summary>
        private List<string> GetCandidateApiUrls()
        {
            // Defaults depend on the environment. A settings value that parses as a non-empty JSON
            // list replaces them; a parse error leaves the defaults.
            var isProduction = _stateManager.AppState.Environment == CoreConstants.EnvironmentTypeEnum.Production;
            var defaults = isProduction ? CoreConstants.Urls.ProductionUrls : CoreConstants.Urls.StagingUrl;
            var settingsValue = isProduction
                ? _stateManager.SettingState.ProductionBaseurls
                : _stateManager.SettingState.StagingBaseurls;

            if (!string.IsNullOrEmpty(settingsValue))
            {
                try
                {
                    var configured = JsonSerializer.Deserialize<List<string>>(settingsValue);
                    if (configured != null && configured.Count > 0)
                        defaults = configured;
                }
                catch
                {
                }
            }

            // Empty entries and duplicates are removed. Example: ["A", "", "A", "B"] gives [A, B].
            return defaults.Where(url => !string.IsNullOrEmpty(url)).Distinct().ToList();
        }

        /// <summary>
        /// Rebuilds the combo without raising the selection handler, then selects the row matching
        /// the persisted override. Re-run after every health check, since each one can move the
        /// connection to a different server.
        /// </summary>
        private void RebuildApiUrls()
        {
            // Guards the SelectedApiUrl setter against persisting the selections made below; the
            // finally block resets it even if building the list throws.
            _updatingApiSelection = true;
            try
            {
                var overrideUrl = DeveloperModeStore.GrpcUrlOverride;
                // Falls back to the settings' primaryUrl when the store has no active URL yet;
                // both may be null, which the status line shows as "(no channel yet)".
                var activeUrl = DeveloperModeStore.ActiveGrpcUrl ?? _stateManager.SettingState.primaryUrl;

                ApiUrls.Clear();

                // The Auto row has a null Url; choosing it passes null to SetGrpcUrlOverride and
                // so clears any pin.
                var autoItem = new ApiUrlItem { Url = null, Display = "Auto (fastest URL by speed test)", IsActive = false };
                ApiUrls.Add(autoItem);

                var candidates = GetCandidateApiUrls();
                // A pinned URL that is not among the candidates is still added, so the pinned row
                // exists and can be selected.
                if (overrideUrl != null && !candidates.Contains(overrideUrl))
                    candidates.Add(overrideUrl);

                foreach (var url in candidates)
                {
                    // Marks the row whose URL equals the active one; at most one candidate can
                    // match because the list is distinct.
                    ApiUrls.Add(new ApiUrlItem { Url = url, Display = url, IsActive = url == activeUrl });
                }

                // If the override has no matching row this is null, which the setter would ignore
                // anyway.
                SelectedApiUrl = overrideUrl == null
                    ? autoItem
                    : ApiUrls.FirstOrDefault(item => item.Url == overrideUrl);

                ApiUrlStatusText = $"Mode: {(overrideUrl == null ? "Auto" : "Pinned")}    " +
                                   $"Active: {activeUrl ?? "(no channel yet)"}";
            }
            finally
            {
                _updatingApiSelection = false;
            }
        }

        /// <summary>Calls the health endpoint over the app's own channel, bypassing the speed test.</summary>
        private async Task TestApiCallAsync()
        {
            try
            {
                ApiUrlStatusText = "Calling grpc.health.v1.Health/Check...";

                // Uses the app's own channel wrapped with the same interceptor, so the check goes
                // through the normal channel selection and carries the client metadata.
                var channel = await _grpcChannelProvider.GetChannelAsync();
                var client = new Health.HealthClient(channel.Intercept(_interceptor));

                var stopwatch = Stopwatch.StartNew();
                // A five-second deadline from now; a call that runs longer fails with an
                // RpcException and lands in the catch below.
                var response = await client.CheckAsync(new HealthCheckRequest(), deadline: System.DateTime.UtcNow.AddSeconds(5));
                stopwatch.Stop();

                // The list is rebuilt after the call, success or failure, because the call may
                // have changed which URL is active.
                RebuildApiUrls();

                ApiUrlStatusText = response.Status == HealthCheckResponse.Types.ServingStatus.Serving
                    ? $"OK — {DeveloperModeStore.ActiveGrpcUrl} answered SERVING in {stopwatch.ElapsedMilliseconds} ms"
                    : $"Failed — health status: {response.Status}";
            }
            catch (Grpc.Core.RpcException ex)
            {
                RebuildApiUrls();
                // Shows the status code plus the server's detail, falling back to the exception
                // message when the detail is empty.
                ApiUrlStatusText = $"Failed — {ex.StatusCode}: {(string.IsNullOrEmpty(ex.Status.Detail) ? ex.Message : ex.Status.Detail)}";
            }
            catch (System.Exception ex)
            {
                RebuildApiUrls();
                ApiUrlStatusText = "Failed — " + ex.Message;
            }
        }

        public ObservableCollection<ApiUrlItem> ApiUrls { get; } = new ObservableCollection<ApiUrlItem>();

        private string _apiUrlStatusText = string.Empty;

        public string ApiUrlStatusText
        {
            get => _apiUrlStatusText;
            set => this.RaiseAndSetIfChanged(ref _apiUrlStatusText, value);
        }

        /// <summary>Selecting a row pins the environment to that exact base url on the next API call.</summary>
        private ApiUrlItem _selectedApiUrl;

        public ApiUrlItem SelectedApiUrl
        {
            get => _selectedApiUrl;
            set
            {
                // The value is stored and raised first, so the combo stays in step even for
                // guarded or null changes.
                this.RaiseAndSetIfChanged(ref _selectedApiUrl, value);

                if (_updatingApiSelection || value == null) return;

                // Only selections made outside RebuildApiUrls reach here. The override is written
                // to the store, and the status says it applies from the next call.
                DeveloperModeStore.SetGrpcUrlOverride(value.Url);
                ApiUrlStatusText = value.Url == null
                    ? "Auto mode — fastest URL wins. Takes effect on the next API call."
                    : "Pinned to " + value.Url + ". Takes effect on the next API call.";
            }
        }

        public ReactiveCommand<Unit, Unit> TestApiCall { get; }

        public ReactiveCommand<Unit, Unit> ClearGrpcLog { get; }

        public ReactiveCommand<Unit, Unit> ClearAppLog { get; }

        public ReactiveCommand<Unit, Unit> RefreshOutbounds { get; }

        public ReactiveCommand<Unit, Unit> TestOutboundLatency { get; }

        /// <summary>
        /// All captured gRPC calls, newest first; FilteredGrpcEntries is the bound subset.
        /// </summary>
        public ObservableCollection<GrpcLogEntry> GrpcEntries { get; } = new ObservableCollection<GrpcLogEntry>();

        public ObservableCollection<GrpcLogEntry> FilteredGrpcEntries { get; } = new ObservableCollection<GrpcLogEntry>();

        private string _grpcFilterText = string.Empty;

        public string GrpcFilterText
        {
            get => _grpcFilterText;
            set
            {
                this.RaiseAndSetIfChanged(ref _grpcFilterText, value);
                RebuildFilteredGrpcEntries();
            }
        }

        public ObservableCollection<AppLogEntry> AppLogs { get; } = new ObservableCollection<AppLogEntry>();

        public ObservableCollection<OutboundNodeStatus> OutboundNodes { get; } = new ObservableCollection<OutboundNodeStatus>();

        private GrpcLogEntry _selectedEntry;

        public GrpcLogEntry SelectedEntry
        {
            get => _selectedEntry;
            set
            {
                this.RaiseAndSetIfChanged(ref _selectedEntry, value);
                this.RaisePropertyChanged(nameof(RequestJson));
                this.RaisePropertyChanged(nameof(ResponseJson));
            }
        }

        private void OnGrpcEntryAdded(GrpcLogEntry entry)
        {
            // Both collections are changed on the UI thread, the new entry going on top of each.
            Dispatcher.UIThread.Post(() =>
            {
                GrpcEntries.Insert(0, entry);
                if (MatchesGrpcFilter(entry)) FilteredGrpcEntries.Insert(0, entry);
            });
        }

        private bool MatchesGrpcFilter(GrpcLogEntry entry)
        {
            // Filters on the method name only, ignoring case; a blank filter shows everything.
            return string.IsNullOrWhiteSpace(GrpcFilterText) ||
                   entry.Method.Contains(GrpcFilterText.Trim(), System.StringComparison.OrdinalIgnoreCase);
        }

        private void RebuildFilteredGrpcEntries()
        {
            FilteredGrpcEntries.Clear();
            foreach (var entry in GrpcEntries.Where(MatchesGrpcFilter)) FilteredGrpcEntries.Add(entry);
            // A selection hidden by the new filter is cleared, which also blanks the request and
            // response boxes.
            if (SelectedEntry != null && !FilteredGrpcEntries.Contains(SelectedEntry)) SelectedEntry = null;
        }

        private void OnAppLogAdded(AppLogEntry entry)
        {
            // The app log has no filter, so the entry is only inserted at the top.
            Dispatcher.UIThread.Post(() => AppLogs.Insert(0, entry));
        }

        private void OnSingBoxConfigChanged()
        {
            // Posted because the config event may come from another thread and both steps update
            // bound state.
            Dispatcher.UIThread.Post(() =>
            {
                UpdateSingBoxConfig();

                // A new config is also the signal that the rule-set files changed — fetch or switched servers.
                RefreshRuleSets.Execute().Subscribe();
            });
        }

        private void UpdateSingBoxConfig()
        {
            // GeneratedAt is the test for whether any config has been captured; without it,
            // placeholder text is shown instead.
            if (DeveloperModeStore.SingBoxConfigGeneratedAt.HasValue)
            {
                SingBoxConfigText = DeveloperModeStore.SingBoxConfigJson ?? string.Empty;
                SingBoxConfigInfo = $"Mode: {DeveloperModeStore.SingBoxConfigMode}    " +
                                    $"Generated: {DeveloperModeStore.SingBoxConfigGeneratedAt:yyyy-MM-dd HH:mm:ss}";
            }
            else
            {
                SingBoxConfigText = "No sing-box configuration has been generated yet. Connect to a server to capture it.";
                SingBoxConfigInfo = "No configuration captured yet";
            }
        }

        private async Task RefreshOutboundsAsync()
        {
            // Asks sing-box for the outbounds of the "urltest" group. The list is cleared before
            // the null check, so when the API is unreachable the grid empties instead of showing
            // stale nodes.
            var outbounds = await _singBoxApi.GetOutboundNodesAsync("urltest");
            OutboundNodes.Clear();

            if (outbounds == null)
            {
                OutboundStatusText = "sing-box API not reachable. Connect to a server first.";
                return;
            }

            foreach (var node in outbounds) OutboundNodes.Add(node);

            // Shows the node urltest has chosen, if any, with its delay.
            var selected = outbounds.FirstOrDefault(n => n.IsSelected);
            OutboundStatusText = selected != null
                ? $"{outbounds.Count} outbounds — urltest selected: {selected.Tag} ({selected.DelayText})"
                : $"{outbounds.Count} outbounds — urltest has not selected a node yet";
        }

        private async Task TestOutboundLatencyAsync()
        {
            // If the grid is empty, a fetch is tried first; if it is still empty, the method
            // returns and the fetch has already set the status.
            if (OutboundNodes.Count == 0) await RefreshOutboundsAsync();

            var tags = OutboundNodes.Select(n => n.Tag).ToList();
            if (tags.Count == 0) return;

            OutboundStatusText = $"Testing latency of {tags.Count} outbounds...";

            // The same setting production ping uses, so measurements agree with the server list.
            var testUrl = SingBoxTemplateConfigBuilder.ResolvePingUrl(_stateManager.SettingState, _stateManager.ServerState.CurrentSelectedNode?.Country);
            // All delay tests run at once and the method waits for every one; the results are read
            // back by the refresh that follows.
            await System.Threading.Tasks.Task.WhenAll(tags.Select(tag => _singBoxApi.TestProxyDelayAsync(tag, testUrl, 3000)));

            await RefreshOutboundsAsync();
        }

        public Task CopyConfigAsync(Window window)
        {
            // Copies from the store, not from SingBoxConfigText, so the placeholder message is
            // never copied; with no config captured, the clipboard gets an empty string.
            return _copyService.OnCopyAsync(window, DeveloperModeStore.SingBoxConfigJson ?? string.Empty);
        }

        public Task CopyRequestAsync(Window window)
        {
            // Copies the request JSON of the selected gRPC entry, or an empty string when nothing
            // is selected.
            return _copyService.OnCopyAsync(window, RequestJson);
        }

        public Task CopyResponseAsync(Window window)
        {
            return _copyService.OnCopyAsync(window, ResponseJson);
        }

        public Task CopyAppLogAsync(Window window)
        {
            var text = new StringBuilder();
            // Reads the store directly, in its own order, rather than the newest-first AppLogs
            // collection.
            foreach (var entry in DeveloperModeStore.GetAppLogs())
            {
                text.AppendLine($"{entry.Timestamp:yyyy-MM-dd HH:mm:ss.fff} [{entry.Level}] {entry.Message}");
            }
            return _copyService.OnCopyAsync(window, text.ToString());
        }

        public Task CopySingBoxLogAsync(Window window)
        {
            var text = new StringBuilder();
            // Copies only the lines the current filter shows, reversed so they run oldest to
            // newest.
            foreach (var entry in FilteredSingBoxLogs.Reverse())
                text.AppendLine($"{entry.Timestamp:yyyy-MM-dd HH:mm:ss.fff} {entry.Message}");
            return _copyService.OnCopyAsync(window, text.ToString());
        }

        public string RequestJson => SelectedEntry?.RequestJson ?? string.Empty;

        /// <summary>
        /// When the entry has an error, the response box shows "status: error" instead of the
        /// response JSON.
        /// </summary>
        public string ResponseJson => SelectedEntry == null
            ? string.Empty
            : (string.IsNullOrEmpty(SelectedEntry.Error)
                ? SelectedEntry.ResponseJson
                : $"{SelectedEntry.Status}: {SelectedEntry.Error}");
    }
}
