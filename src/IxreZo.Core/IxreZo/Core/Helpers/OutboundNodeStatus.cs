/*
 * Holds one outbound node's tag, type, measured delay and selection flag for display.
 */
namespace IxreZo.Core.Helpers;

public class OutboundNodeStatus
{
    public string Tag { get; init; } = string.Empty;
    public string Type { get; set; } = string.Empty;
    public int DelayMs { get; set; }
    public bool IsSelected { get; set; }

    /// <summary>
    /// Zero or negative delay shows as "-"; a delay of 120 gives "120 ms".
    /// </summary>
    public string DelayText => DelayMs > 0 ? $"{DelayMs} ms" : "-";
}
