/*
 * Pairs a node-list response with a VIP-zone response so both gRPC results travel together as one
 * object.
 */
namespace IxreZo.Core.Models.Response;

public class SubscribedServersResponse
{
    public Evlalor.Services.Nodes.V2.GetNodes.Types.Response NodesResponse { get; set; }
    public Evlalor.Services.Nodes.V2.GetVipZones.Types.Response ZonesResponse { get; set; }
}
