/*
 * Declares one asynchronous call that fetches the subscribed servers and wraps the response in a
 * BaseResult.
 */
using System.Threading.Tasks;
using IxreZo.Core.Models.Response;
using IxreZo.Core.Models.Results.Base;

namespace IxreZo.Core.Services;

public interface IServerService
{
    /// <summary>
    /// Callers may omit fromIpUrl and isTimerTrigger, which then default to false.
    /// </summary>
    Task<BaseResult<SubscribedServersResponse>> GetSubscribedServersAsync(string subscriptionUrl, string token, string region, int timeoutSeconds, bool fromIpUrl = false, bool isTimerTrigger = false);
}
