namespace IxreZo.Core.Proxies
{
    /// <summary>
    /// System proxy on macOS (networksetup).
    /// </summary>
    public interface IMacProxySetting : IProxySetting
    {
    }
}
