namespace IxreZo.Core.Proxies
{
    /// <summary>
    /// System proxy on Windows (Internet Settings in the registry).
    /// </summary>
    public interface IWindowProxySetting : IProxySetting
    {
    }
}
