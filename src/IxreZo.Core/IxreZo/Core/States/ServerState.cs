/*
 * Holds the observable connection-side state: the node list, the selected node and connected
 * server, connection status and several UI flags. Most setters raise PropertyChanged on every
 * assignment, while IsConnectionUnstable and SuppressAutoLoadOnce go through SetField and raise
 * only on a real change. CurrentSelectedServer, SmartConnectNode, IsConnected, IsConnecting and
 * IsLoaded are computed on each read and raise no change event of their own. Reset returns the
 * node, selection and status data to an empty, disconnected state.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using IxreZo.Core.Enums;
using IxreZo.Core.Models.Data;

namespace IxreZo.Core.States
{
    public sealed class ServerState : INotifyPropertyChanged, IServerState
    {
        private ObservableCollection<Node> _nodes = new ObservableCollection<Node>();
        private Node? _currentSelectedNode;
        public ObservableCollection<Node> Nodes { get => _nodes; set { _nodes = value; OnPropertyChanged(nameof(Nodes)); } }
        public Server? CurrentSelectedServer
        {
            get
            {
                // Picks the server with the lowest positive latency in the selected node, so
                // latencies 0, 35 and 12 yield the 12 server. Servers with no latency or latency
                // of 0 or below are skipped. Equal latencies keep their order in Servers, because
                // OrderBy is stable.
                var candidates = CurrentSelectedNode?.Servers
                    .Where(server => server.ServerLatency != null && server.ServerLatency.Latency > 0)
                    .OrderBy(server => server.ServerLatency?.Latency)
                    .ToList();
                // A null node gives a null list and an all-unmeasured node gives an empty one;
                // both return null.
                if (candidates == null || candidates.Count == 0)
                    return null;
                return candidates.FirstOrDefault();
            }
        }
        public Node? CurrentSelectedNode { get => _currentSelectedNode; set { _currentSelectedNode = value; OnPropertyChanged(nameof(CurrentSelectedNode)); } }


        private Server? _serverconnected;
        public Server? ServerConnected { get => _serverconnected; set { _serverconnected = value; OnPropertyChanged(nameof(ServerConnected)); } }

        /// <summary>
        /// Returns the first node flagged IsSmartConnect in list order, or null if none is flagged.
        /// </summary>
        public Node? SmartConnectNode => Nodes.FirstOrDefault(n => n.IsSmartConnect);

        /// <summary>
        /// NoInternet still counts as connected, so callers treat a live tunnel without upstream
        /// access as connected.
        /// </summary>
        public bool IsConnected => ConnectionStatus == ConnectionStatusEnum.Connected || ConnectionStatus == ConnectionStatusEnum.NoInternet;

        public bool IsConnecting => ConnectionStatus == ConnectionStatusEnum.Connecting;

        /// <summary>
        /// True once any node has been loaded; Reset sets this back to false.
        /// </summary>
        public bool IsLoaded => Nodes.Count > 0;

        private bool _isRefreshing;

        public bool IsFirstLoad { get; set; } = true;

        public bool IsRefreshing { get => _isRefreshing; set { _isRefreshing = value; OnPropertyChanged(nameof(IsRefreshing)); } }


        private bool _isRetriggerConnect = true;

        public bool IsRetriggerConnect { get => _isRetriggerConnect; set { _isRetriggerConnect = value; OnPropertyChanged(nameof(IsRetriggerConnect)); } }

        private NodeType? _previousNodeType;
        public NodeType? PreviousNodeType { get => _previousNodeType; set { _previousNodeType = value; OnPropertyChanged(nameof(PreviousNodeType)); } }

        private bool _isTunDetectedError;
        public bool IsTunDetectedError { get => _isTunDetectedError; set { _isTunDetectedError = value; OnPropertyChanged(nameof(IsTunDetectedError)); } }

        private bool _isTunCancelNeeded;
        public bool IsTunCancelNeeded { get => _isTunCancelNeeded; set { _isTunCancelNeeded = value; OnPropertyChanged(nameof(IsTunCancelNeeded)); } }

        private bool _isConnectionUnstable;
        /// <summary>
        /// Unlike the setters above, an assignment of the current value raises no event here.
        /// </summary>
        public bool IsConnectionUnstable { get => _isConnectionUnstable; set => SetField(ref _isConnectionUnstable, value); }

        private bool _suppressAutoLoadOnce;
        public bool SuppressAutoLoadOnce
        {
            get => _suppressAutoLoadOnce;
            set => SetField(ref _suppressAutoLoadOnce, value);
        }

        private Dictionary<string, bool> _expandedStates = new();

        public Dictionary<string, bool> ExpandedStates { get => _expandedStates; set { _expandedStates = value; OnPropertyChanged(nameof(ExpandedStates)); } }


        /// <summary>
        /// Starts at 0 rather than null.
        /// </summary>
        private long? _actualsystemtime = 0;

        public long? ActualSystemTime { get => _actualsystemtime; set { _actualsystemtime = value; OnPropertyChanged(nameof(ActualSystemTime)); } }
        private ConnectionStatusEnum _connectionStatus;

        public ConnectionStatusEnum ConnectionStatus
        {
            get => _connectionStatus;
            set
            {
                _connectionStatus = value;
                OnPropertyChanged(nameof(ConnectionStatus));
            }
        }



        /// <summary>
        /// ServerConnected, IsRefreshing, the Tun flags and PreviousNodeType keep their values.
        /// IsFirstLoad is restored only when the caller does not mark the session as valid.
        /// </summary>
        public void Reset(bool isValidSession = false)
        {
            // Replaces the collection instead of clearing it, so handlers still attached to the
            // old collection see no change.
            Nodes = [];
            CurrentSelectedNode = null;
            ConnectionStatus = ConnectionStatusEnum.Disconnected;
            if (!isValidSession)
            {
                IsFirstLoad = true;
            }
            // Cleared in place, so no PropertyChanged is raised for ExpandedStates.
            ExpandedStates.Clear();
        }

        public event PropertyChangedEventHandler PropertyChanged;

        private void OnPropertyChanged([CallerMemberName] string? propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Returns true only when the value differed and was stored, using the type's default
        /// equality comparer.
        /// </summary>
        private bool SetField<T>(ref T field, T value, [CallerMemberName] string? propertyName = null)
        {
            if (EqualityComparer<T>.Default.Equals(field, value))
                return false;

            field = value;
            OnPropertyChanged(propertyName);
            return true;
        }
    }
}
