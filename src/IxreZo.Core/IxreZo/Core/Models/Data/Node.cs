using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace IxreZo.Core.Models.Data;

/// <summary>
/// One row of the node list: a country or tag group holding its servers, the Smart Connect group,
/// or (IsServer) a single server row of an expanded group. Members the list updates in place raise
/// PropertyChanged.
/// </summary>
public class Node : INotifyPropertyChanged
{
    private List<Server> _servers = new();
    private string _tags;
    private bool _showSVIP;
    private string _expandIconKind = "ChevronRight";

    public event PropertyChangedEventHandler PropertyChanged;

    public string Identifier { get; set; }

    public string Name { get; set; }

    /// <summary>
    /// Country code, e.g. "cn"; the Smart Connect group uses "Smart Connect".
    /// </summary>
    public string Country { get; set; }

    public string DisplayNameEn { get; set; }

    public string DisplayNameCn { get; set; }

    public bool IsServer { get; set; }

    public bool IsTag { get; set; }

    public bool IsVip { get; set; }

    public bool IsSmartConnect { get; set; }

    /// <summary>
    /// Setting it (again) also raises Delay, so the row shows a newly measured latency.
    /// </summary>
    public List<Server> Servers
    {
        get => _servers;
        set
        {
            SetField(ref _servers, value);
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Delay)));
        }
    }

    /// <summary>
    /// The first server's measured latency in ms, 0 until measured.
    /// </summary>
    public long Delay => Servers?.FirstOrDefault()?.ServerLatency?.Latency ?? 0;

    public string Tags { get => _tags; set => SetField(ref _tags, value); }

    public bool ShowSVIP { get => _showSVIP; set => SetField(ref _showSVIP, value); }

    public List<Node> Subnodes { get; set; } = new();

    public List<Server> SubServers { get; set; } = new();

    /// <summary>
    /// Icon name of the expand button, "ChevronRight" or "ChevronDown".
    /// </summary>
    public string ExpandIconKind { get => _expandIconKind; set => SetField(ref _expandIconKind, value); }

    private void SetField<T>(ref T field, T value, [CallerMemberName] string propertyName = null)
    {
        field = value;
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    }
}
