using IxreZo.Core.Options;

namespace IxreZo.Desktop.Options;

/// <summary>
/// Settings bound at startup; the first three values must be set.
/// </summary>
public class AppSettings : IAppSettings
{
    public required string AppId { get; set; }

    public required string SourceId { get; set; }

    public required string RsaPublicKey { get; set; }

    /// <summary>
    /// Optional backend URLs that take the place of the built-in production and staging lists.
    /// </summary>
    public List<string>? BackendUrls { get; set; }
}
