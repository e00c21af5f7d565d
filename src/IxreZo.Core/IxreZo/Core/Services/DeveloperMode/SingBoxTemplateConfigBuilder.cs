using IxreZo.Core.States;

namespace IxreZo.Core.Services.DeveloperMode;

/// <summary>
/// Values the sing-box configs are built from, for developer-mode tools that must agree with them.
/// </summary>
public static class SingBoxTemplateConfigBuilder
{
    /// <summary>
    /// The urltest probe URL of both sing-box generators: a "cn" node probes a domestic endpoint,
    /// any other the configured connectivity check URL, else gstatic.
    /// </summary>
    public static string ResolvePingUrl(ISettingState settingState, string country)
    {
        return country == "cn"
            ? "https://connectivitycheck.platform.hicloud.com/generate_204"
            : !string.IsNullOrEmpty(settingState?.ConnectivityCheckUrl)
                ? settingState.ConnectivityCheckUrl
                : "https://www.gstatic.com/generate_204";
    }
}
