namespace IxreZo.Core.Models.Data;

/// <summary>
/// 节点 (an entry of Root "nodes").
/// </summary>
public class Nodes
{
}
