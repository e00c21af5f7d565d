/*
 * Tests whether the tunnel connects, with a ten-second default timeout.
 */
using System.Threading.Tasks;

namespace IxreZo.Core.Toolbox.Connection
{
    public interface IConnectivityChecker
    {
        Task<bool> CheckTunnelConnectivityAsync(int timeoutSeconds = 10);
    }
}
