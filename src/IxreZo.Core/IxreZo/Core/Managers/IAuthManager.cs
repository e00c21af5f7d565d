/*
 * Account flow per app id. Login, registration, email check, logout and session check each return
 * BaseResult<bool>, while InitUser, GetUser and UpdateUser handle the stored User.
 */
using System.Threading.Tasks;
using IxreZo.Core.Models.Data;
using IxreZo.Core.Models.Results.Base;

namespace IxreZo.Core.Managers
{
    public interface IAuthManager
    {
        Task<BaseResult<bool>> LoginAsync(string email, string password, string appId, string sourceId);
        /// <summary>
        /// Registration takes no email, unlike LoginAsync.
        /// </summary>
        Task<BaseResult<bool>> RegisterAsync(string password, string refercode, string appId);
        Task<BaseResult<bool>> VerifyEmailAsync(string email, string appId);
        /// <summary>
        /// forceLogout defaults to false.
        /// </summary>
        Task<BaseResult<bool>> LogoutAsync(string appId, bool forceLogout = false);
        Task<BaseResult<bool>> CheckSessionAsync(string appId);
        void InitUser(string appId);
        User GetUser(string appId);
        void UpdateUser(User user, string appId);
    }
}
