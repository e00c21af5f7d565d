/*
 * Turns a system proxy on or off; every call returns a bool.
 */
using System;

namespace IxreZo.Core.Proxies
{
    public interface IProxySetting
    {
        bool EnableProxy(string host, int port);
        bool EnableProxy(Uri uri);
        bool DisableProxy();
        bool SetProxy(string host, int port);
        bool ResetProxy();
    }
}
