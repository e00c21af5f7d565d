/*
 * User calls by access token: a bool user-info check and subscription info, with a timeout in
 * seconds on each call.
 */
using Evlalor.Types;
using System.Threading.Tasks;
using IxreZo.Core.Models.Response;
using IxreZo.Core.Models.Results.Base;

namespace IxreZo.Core.Services;

public interface IUserService
{
    Task<BaseResult<bool>> GetUserInfo(string accessToken, int timeoutSeconds);
    Task<BaseResult<SubscriptionInfo>> GetSubscriptionInfo(string accessToken, string appVersion, int timeoutSeconds);
    /// <summary>
    /// The sharing URL is fetched by app name and takes no token.
    /// </summary>
    Task<BaseResult<string>> GetSharingUrlAsync(string appName, int timeoutSeconds);
}
