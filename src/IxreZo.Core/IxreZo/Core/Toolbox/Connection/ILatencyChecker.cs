/*
 * Measures latency between servers: for one pair, or from many source servers to one target.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using IxreZo.Core.Models.Data;
using IxreZo.Core.Models.Toolbox.Latency;

namespace IxreZo.Core.Toolbox.Connection;

public interface ILatencyChecker
{
    Task<ServerLatency> CheckLatencyAsync(Server fromServer, Server toServer);
    /// <summary>
    /// Takes the CancellationTokenSource itself rather than a token.
    /// </summary>
    Task<ServerLatency> CheckRealDelayAsync(Server fromServer, Server toServer, CancellationTokenSource cancellationTokenSource);
    Task<List<ServerLatency>> CheckLatenciesAsync(IEnumerable<Server> fromServers, Server toServer);
}
