/*
 * Lists the three states of one node's connectivity check.
 */
namespace IxreZo.Core.Services.DeveloperMode;

/// <summary>单节点连通性。<see cref="Pending"/> = 探测中。</summary>
public enum ConnectionReachability
{
    /// <summary>
    /// Value zero, so an unassigned field defaults to Pending.
    /// </summary>
    Pending,

    Reachable,
    NoResponse,
}
