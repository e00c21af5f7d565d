namespace IxreZo.Core.Models.Data;

/// <summary>
/// 服务器配置 (an entry of Root "servers").
/// </summary>
public class Servers
{
}
