/*
 * Connection state: the node list, selected and connected server, selected and smart-connect
 * nodes, status flags, system time and per-key expanded flags. Reset takes an optional session
 * flag.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using IxreZo.Core.Enums;
using IxreZo.Core.Models.Data;

namespace IxreZo.Core.States
{
    public interface IServerState
    {
        ObservableCollection<Node> Nodes {get;set;}
        /// <summary>
        /// CurrentSelectedServer is read-only here, while ServerConnected can be set.
        /// </summary>
        Server CurrentSelectedServer { get; }
        Server ServerConnected { get;set; }
        Node CurrentSelectedNode { get;set; }
        /// <summary>
        /// SmartConnectNode is read-only, unlike CurrentSelectedNode above it.
        /// </summary>
        Node SmartConnectNode { get; }
        /// <summary>
        /// IsConnected, IsConnecting and IsLoaded are get-only; the flags below them are settable.
        /// </summary>
        bool IsConnected { get; }
        bool IsConnecting { get; }
        bool IsLoaded { get; }
        bool IsFirstLoad { get; set; }
        bool IsRefreshing { get; set; }

        bool IsRetriggerConnect { get; set; }
        NodeType? PreviousNodeType { get; set; }
        bool IsTunDetectedError { get; set; }
        bool IsTunCancelNeeded { get; set; }
        bool IsConnectionUnstable { get; set; }
        bool SuppressAutoLoadOnce { get; set; }


        /// <summary>
        /// Nullable, so the time can be left unset.
        /// </summary>
        long? ActualSystemTime { get; set; }

        ConnectionStatusEnum ConnectionStatus { get; set; }

        /// <summary>
        /// One bool per string key; the whole dictionary can be replaced through the setter.
        /// </summary>
        Dictionary<string, bool> ExpandedStates { get; set; }

        /// <summary>
        /// isValidSession defaults to false.
        /// </summary>
        void Reset(bool isValidSession = false);
    }
}
