using System.Collections.Generic;
using System.Threading.Tasks;
using System;
using IxreZo.Core.Models.Data;
using IxreZo.Core.Models.Response;
using IxreZo.Core.Enums;
using IxreZo.Core.Proxies;

namespace IxreZo.Core.Managers
{
    public interface IServerManager
    {
        /// <summary>
        /// Get subscribed servers.
        /// </summary>
        /// <returns></returns>
        Task<SubscribedServersResponse> GetSubscribedServersAsync(string url,string token,bool fromIpUrl,string region,bool isTimerTrigger=false);

        /// <summary>
        /// Returns the config as JSON text, while GenerateConfig below has no return value.
        /// </summary>
        string GenerateConfigJson(Uri uri, RoutingEnum routing);
        void GenerateConfig(Uri uri, RoutingEnum routing);

        string GenerateSingBoxConfigJson(Uri uri, RoutingEnum routing);

        /// <summary>
        /// Product speed test config json.
        /// </summary>
        /// <returns></returns>
        string GenerateSpeedTestConfigJson(List<Server> servers);

        /// <summary>
        /// Generate speed test config.
        /// </summary>
        /// <param name="servers"></param>
        void GenerateSpeedTestConfig(List<Server> servers);

        /// <summary>
        /// Two overloads share a name; a call without the flag takes the first, which is the
        /// same as forceConnect false.
        /// </summary>
        Task<Server> ConnectToServer(IProxySetting proxySetting, string appid);

        Task<Server> ConnectToServer(IProxySetting proxySetting, string appid, bool forceConnect = false);
        /// <summary>
        /// isInvalidAccount defaults to false.
        /// </summary>
        Task DisconnectFromServer(IxreZo.Core.Proxies.IProxySetting proxySetting, string appid, bool isInvalidAccount = false);

        /// <summary>
        /// isTimerTrigger tells calls made by a timer apart from those a user triggers.
        /// </summary>
        Task<List<Node>> GetNodesAsync(bool isTimerTrigger=false);

        Task PingNodeAsync(Node node, string appId);

        Task EnableTunMode(string appid);

        /// <summary>
        /// isTag defaults to false.
        /// </summary>
        List<Node> CreateServerNodesForCountry(string country, bool isTag = false);

        List<Node> MapToNodes(Root rootUrls);

        /// <summary>
        /// Raised with a country name.
        /// </summary>
        event Action<string> CountryExpansionRequested;

        /// <summary>
        /// Set by the caller; it may be null until then.
        /// </summary>
        Func<Task> RequestNodeReloadAsync { get; set; }

    }
}
