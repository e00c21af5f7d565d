using System.Diagnostics;
using System.Text.Json;

namespace IxreZo.Core.Helpers;

/// <summary>
/// The one macOS keychain record ("unified data") shared by every brand: the stored device GUID and
/// each brand's session tokens, kept as JSON in a generic password through the security tool.
/// </summary>
public class KeychainAccess
{
    private const string ServiceName = "IxreZo";
    private const string AccountName = "UnifiedData";

    /// <summary>
    /// A missing or unreadable record gives an empty UnifiedData, never null.
    /// </summary>
    public UnifiedData GetUnifiedData()
    {
        try
        {
            var json = RunSecurity("find-generic-password", "-s", ServiceName, "-a", AccountName, "-w");
            if (!string.IsNullOrWhiteSpace(json))
            {
                var data = JsonSerializer.Deserialize<UnifiedData>(json.Trim());
                if (data != null)
                {
                    data.Brands ??= new Dictionary<string, UserTokens>();
                    return data;
                }
            }
        }
        catch (Exception ex)
        {
            LogHelper.Error($"Failed to read unified data from keychain: {ex.Message}", nameof(GetUnifiedData));
        }

        return new UnifiedData();
    }

    /// <summary>
    /// Replaces the whole record (-U updates an existing item).
    /// </summary>
    public void SaveUnifiedData(UnifiedData data)
    {
        try
        {
            RunSecurity("add-generic-password", "-U", "-s", ServiceName, "-a", AccountName, "-w", JsonSerializer.Serialize(data));
        }
        catch (Exception ex)
        {
            LogHelper.Error($"Failed to save unified data to keychain: {ex.Message}", nameof(SaveUnifiedData));
        }
    }

    private static string RunSecurity(params string[] args)
    {
        var startInfo = new ProcessStartInfo("security")
        {
            UseShellExecute = false,
            RedirectStandardOutput = true,
            RedirectStandardError = true,
            CreateNoWindow = true
        };
        foreach (var arg in args)
        {
            startInfo.ArgumentList.Add(arg);
        }

        using var process = Process.Start(startInfo)!;
        var output = process.StandardOutput.ReadToEnd();
        process.WaitForExit();
        // A missing item exits non-zero; that reads as no data.
        return process.ExitCode == 0 ? output : string.Empty;
    }
}

public class UnifiedData
{
    public string DeviceId { get; set; }

    /// <summary>
    /// Keyed by brand name (CoreConstants.Brand.BrandMap).
    /// </summary>
    public Dictionary<string, UserTokens> Brands { get; set; } = new();
}

public class UserTokens
{
    public string ExternalToken { get; set; }
    public string ExternalId { get; set; }
}
