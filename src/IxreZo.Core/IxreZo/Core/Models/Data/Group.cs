namespace IxreZo.Core.Models.Data;

/// <summary>
/// 节点分组 (an entry of Root "groups").
/// </summary>
public class Group
{
}
