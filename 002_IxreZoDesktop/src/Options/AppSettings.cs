using IxreZo.Core.Options;

namespace IxreZo.Desktop.Options;

/// <summary>
/// Settings bound at startup; all three values must be set.
/// </summary>
public class AppSettings : IAppSettings
{
    public required string AppId { get; set; }

    public required string SourceId { get; set; }

    public required string RsaPublicKey { get; set; }
}
