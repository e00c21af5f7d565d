/*
 * Remote account calls. Each takes a language and a timeout in seconds and wraps its reply in
 * BaseResult. Login, register and check-session return generated gRPC response types, while logout
 * gives a bool and the email check a nullable bool.
 */
using System.Threading.Tasks;
using IxreZo.Core.Models.Results.Base;

namespace IxreZo.Core.Services;

public interface IAuthService
{
    /// <summary>
    /// The Response comes from the generated gRPC types.
    /// </summary>
    Task<BaseResult<Evlalor.Services.Auth.Login.Types.Response>> LoginAsync(string username, string password, string appVersion, string appId, string deviceId, string sourceId, string language,int timeoutSeconds);
    /// <summary>
    /// Registration sends a device id and no email.
    /// </summary>
    Task<BaseResult<Evlalor.Services.User.Create.Types.Response>> RegisterAsync(string password, string refercode, string appId, string deviceId, string language, int timeoutSeconds);
    Task<BaseResult<bool?>> VerifyEmailAsync(string externalToken, string email, string appId, string language, int timeoutSeconds);
    Task<BaseResult<bool>> LogoutAsync(string externalToken, string appId, string language, int timeoutSeconds);
    Task<BaseResult<Evlalor.Services.User.Get.Types.Response>> CheckSessionAsync(string externalToken, string appId, string language, int timeoutSeconds);
}
