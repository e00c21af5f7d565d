namespace IxreZo.Core.Models.Enums;

/// <summary>
/// Stream transport, written lower-cased.
/// </summary>
public enum TransportProtocolEnum
{
    WS
}
