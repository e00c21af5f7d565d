namespace IxreZo.Core.Services.RemoteConfig;

/// <summary>
/// Process-wide copy of the backend's remote app config (Assets.GetConfigs), whose singbox_* values
/// are the defaults of the advanced sing-box settings. Null until the first successful fetch.
/// </summary>
public static class SingBoxRemoteConfigStore
{
    public static Evlalor.Services.Assets.GetConfigs.Types.Response? Latest { get; set; }
}
