/*
 * Handles sign-in, registration, email verification, session checks and sign-out against the
 * remote auth service, and keeps the signed-in user both in the shared state manager and in the
 * operating system's credential store. Each remote call first maps the language setting to a
 * culture string and passes a fixed timeout. Successful login and registration build a User from
 * the reply and pass it to UpdateUser, which sets it on UserState and then writes or deletes the
 * stored id and token for the appId's brand. InitUser reads those values back through GetUser, so
 * the store holds whatever the last UpdateUser call left there.
 */
using IxreZo.Core.Constants;
using IxreZo.Core.Enums;
using IxreZo.Core.Helpers;
using IxreZo.Core.Models.Data;
using IxreZo.Core.Models.Results;
using IxreZo.Core.Models.Results.Base;
using IxreZo.Core.Services;

namespace IxreZo.Core.Managers;

/// <summary>
/// 认证管理器实现
/// </summary>
public sealed class AuthManager : IAuthManager
{
    /// <summary>
    /// Shared state, read for the language, app version, device id and current user, and written
    /// with the signed-in user and the server time.
    /// </summary>
    private readonly IStateManager _stateManager;
    private readonly IAuthService _authService;
    private readonly IServerManager _serverManager;
    private readonly IUserManager _userManager;

    /// <summary>
    /// All four dependencies are required, and a null argument throws ArgumentNullException.
    /// </summary>
    public AuthManager(IStateManager stateManager,  IAuthService authService,IServerManager serverManager,IUserManager userManager)
    {
        _stateManager = stateManager ?? throw new ArgumentNullException(nameof(stateManager));
        _authService = authService ?? throw new ArgumentNullException(nameof(authService));
        _serverManager = serverManager ?? throw new ArgumentNullException(nameof(serverManager));
        _userManager = userManager ?? throw new ArgumentNullException(nameof(userManager));

    }

    public async Task<BaseResult<bool>> LoginAsync(string email, string password, string appId, string sourceId)
    {
        // Only two languages are mapped, and any other LanguageEnum value falls back to zh-CN. The
        // other remote calls below repeat the same mapping.
        var language = _stateManager.SettingState.Language switch
        {
            LanguageEnum.zh_Hans => "zh-CN",
            LanguageEnum.en_US => "en-US",
            _ => "zh-CN"
        };
        var timeoutSeconds = 10;

        var result = await _authService.LoginAsync(
            username: email,
            password: password,
            appVersion: _stateManager.AppState.Version,
            appId: appId,
            deviceId: _stateManager.AppState.DeviceId,
            sourceId: sourceId,
            language: language,
            timeoutSeconds: timeoutSeconds
        );
            
        // On failure or empty data, the service's own message is passed through so the caller sees
        // the server's text.
        if (!result.Success || result.Data == null)
        {
            return BaseResult<bool>.CreateFailureResult(result.Message);
        }

        // Without both a user id and a token there is nothing to store as a credential, so the
        // reply is reported under the generic error key.
        if (string.IsNullOrEmpty(result.Data.User.UserId) ||
            string.IsNullOrEmpty(result.Data.Token))
        {
            return BaseResult<bool>.CreateFailureResult("MessageGenericError_Text");
        }

        // Flags come from the expiry values. For example, ExpireTime 0 gives IsVIP false and IsNew
        // true, while ExpireTime 500 gives IsVIP true and IsNew false. IsSVIP needs user type
        // "SVIP" and a positive VipExpireTime.
        var user = new User
        {
            Email = result.Data.User.Email,
            ExternalId = result.Data.User.UserId,
            ExternalToken = result.Data.Token,
            IsEmailVerified = result.Data.User.Emailverified,
            IsVIP = result.Data.User.ExpireTime > 0,
            IsSVIP = result.Data.User.UserType == "SVIP" && result.Data.User.VipExpireTime > 0,
            IsNew = result.Data.User.ExpireTime == 0,
            ExpireTime = result.Data.User.ExpireTime,
            VIPExpireTime = result.Data.User.VipExpireTime
        };
            
        // Sets the user on UserState and persists the id and token under the appId's brand before
        // the server time is recorded.
        UpdateUser(user, appId);
        // Records the current UTC time in Unix seconds. RegisterAsync does not do this.
        _stateManager.ServerState.ActualSystemTime = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
        return BaseResult<bool>.CreateSuccessResult(true, result.Message);
    }

    public async Task<BaseResult<bool>> LogoutAsync(string appId, bool forceLogout = false)
    {
        // A user who is not authenticated gets a failure and no remote call is made, even when
        // forceLogout is true.
        if (!_stateManager.UserState.IsAuthenticated)
        {
            return BaseResult<bool>.CreateFailureResult("MessageUserIsNotAuthenticated_Text");
        }
            
        // Stays null on a forced logout, so the return line substitutes a built success result.
        BaseResult<bool>? result = null;

        if (!forceLogout)
        {
            var language = _stateManager.SettingState.Language switch
            {
                LanguageEnum.zh_Hans => "zh-CN",
                LanguageEnum.en_US => "en-US",
                _ => "zh-CN"
            };
            var timeoutSeconds = 10;
                
            result = await _authService.LogoutAsync(
                externalToken: _stateManager.UserState.User?.ExternalToken,
                appId: appId,
                language: language,
                timeoutSeconds: timeoutSeconds
            );
                
            // When the service reports Data false, the local user and stored credential are kept
            // and the service's result is returned unchanged.
            if (!result.Data)
            {
                return result;
            }
        }
        
        if (forceLogout)
        {
            LogHelper.Information($"Force logout successful for user {_stateManager.UserState?.User?.ExternalId}. Device id: {_stateManager.AppState.DeviceId}", nameof(LogoutAsync));
        }
        else
        {
            LogHelper.Information($"Manual logout successful for user {_stateManager.UserState?.User?.ExternalId}. Device id: {_stateManager.AppState.DeviceId}", nameof(LogoutAsync));
        }
        
        // Passing null clears UserState and removes the stored credential for appId, and then the
        // state manager is reset.
        UpdateUser(null,appId);
        _stateManager.Reset();
        // A normal logout returns the service's own result, while a forced one returns the
        // logged-out success message.
        return result ?? BaseResult<bool>.CreateSuccessResult(true, "MessageUserIsLoggedOutSuccess_Text");
    }

    /// <summary>
    /// Result Data tells whether the session is still valid, and the cached user's email and
    /// membership fields are refreshed from the reply. Failure is returned only when no user is
    /// authenticated locally.
    /// </summary>
    public async Task<BaseResult<bool>> CheckSessionAsync(string appId)
    {
        if (!_stateManager.UserState.IsAuthenticated)
        {
            return BaseResult<bool>.CreateFailureResult("MessageUserIsNotAuthenticated_Text");
        }
        var language =  _stateManager.SettingState.Language switch
        {
            LanguageEnum.zh_Hans => "zh-CN",
            LanguageEnum.en_US => "en-US",
            _ => "zh-CN"
        };
        // The timeout here is 30 seconds, longer than the 10 used by the other calls.
        var timeoutSeconds = 30;

        var result = await _authService.CheckSessionAsync(
            externalToken: _stateManager.UserState.User?.ExternalToken,
            appId: appId,
            language: language,
            timeoutSeconds: timeoutSeconds
        );

        // A missing reply counts as an invalid session, not as a failure.
        if (result == null)
        {
            return BaseResult<bool>.CreateSuccessResult(false);
        }
            
        // A reply without Data counts as a valid session only when the reply succeeded, and the
        // cached user is left as it is.
        if (result.Data == null)
        {
            return BaseResult<bool>.CreateSuccessResult(result.Success);
        }

        // A reply without a user or user id also means an invalid session, and the cached user is
        // left unchanged.
        if (result.Data.User == null || string.IsNullOrEmpty(result.Data.User.UserId))
        {
            return BaseResult<bool>.CreateSuccessResult(false);
        }

        // The cached User is changed in place. Its id and token stay as they were stored.
        _stateManager.UserState.User!.IsEmailVerified = result.Data.User.Emailverified;
        _stateManager.UserState.User.Email = result.Data.User.Email;

        _stateManager.UserState.User.IsVIP = result.Data.User.ExpireTime > 0;
        // Here IsSVIP depends only on VipExpireTime being positive, without the "SVIP" user type
        // check that login and registration apply.
        _stateManager.UserState.User.IsSVIP = result.Data.User.VipExpireTime > 0;
        _stateManager.UserState.User.IsNew = result.Data.User.ExpireTime == 0;
        _stateManager.UserState.User.ExpireTime = result.Data.User.ExpireTime;
        _stateManager.UserState.User.VIPExpireTime = result.Data.User.VipExpireTime;

        // The same, now-changed User object is passed back through SetUser.
        _stateManager.UserState.SetUser(_stateManager.UserState.User);
        _stateManager.ServerState.ActualSystemTime = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
        return BaseResult<bool>.CreateSuccessResult(true);
    }

    /// <summary>
    /// Follows the same flow as LoginAsync, but sends no email, and it does not record the server
    /// time.
    /// </summary>
    public async Task<BaseResult<bool>> RegisterAsync(string password, string refercode, string appId)
    {
        var language = _stateManager.SettingState.Language switch
        {
            LanguageEnum.zh_Hans => "zh-CN",
            LanguageEnum.en_US => "en-US",
            _ => "zh-CN"
        };
        var timeoutSeconds = 10;

        var result = await _authService.RegisterAsync(
            password: password,
            refercode: refercode,
            appId: appId,
            deviceId: _stateManager.AppState.DeviceId,
            language: language,
            timeoutSeconds: timeoutSeconds
        );

        if (!result.Success ||  result.Data == null)
        {
            return BaseResult<bool>.CreateFailureResult(result.Message);
        }
          
        // Same id and token requirement as in LoginAsync, since both values are persisted as the
        // credential.
        if (string.IsNullOrEmpty(result.Data.User.UserId) ||
            string.IsNullOrEmpty(result.Data.Token))
        {
            return BaseResult<bool>.CreateFailureResult("MessageGenericError_Text");
        }

        var user = new User
        {
            Email = result.Data.User.Email,
            ExternalId = result.Data.User.UserId,
            ExternalToken = result.Data.Token,
            IsEmailVerified = result.Data.User.Emailverified,
            IsVIP = result.Data.User.ExpireTime > 0,
            IsSVIP = result.Data.User.UserType == "SVIP" && result.Data.User.VipExpireTime > 0,
            IsNew = result.Data.User.ExpireTime == 0,
            ExpireTime = result.Data.User.ExpireTime,
            VIPExpireTime = result.Data.User.VipExpireTime
        };

        // Persisting the new user leaves the registered account signed in.
        UpdateUser(user, appId);
        return BaseResult<bool>.CreateSuccessResult(true, result.Message);
    }

    public async Task<BaseResult<bool>> VerifyEmailAsync(string email, string appId)
    {
        var language = _stateManager.SettingState.Language switch
        {
            LanguageEnum.zh_Hans => "zh-CN",
            LanguageEnum.en_US => "en-US",
            _ => "zh-CN"
        };
        var timeoutSeconds = 10;

        // Authenticates with the cached token, which may be null if no user is set.
        var result = await _authService.VerifyEmailAsync(
            externalToken: _stateManager.UserState.User?.ExternalToken,
            email: email,
            appId: appId,
            language: language,
            timeoutSeconds: timeoutSeconds
        );
        
        // Any value in Data counts, including false. Only a failed reply or an empty Data returns
        // failure.
        if (!result.Success || !result.Data.HasValue)
        {
            return BaseResult<bool>.CreateFailureResult(result.Message);
        }
          
        return BaseResult<bool>.CreateSuccessResult(true, result.Message);
    }

    /// <summary>
    /// Loads stored credentials into UserState at startup. When none are found, it logs a message
    /// on Windows or macOS and leaves the state untouched.
    /// </summary>
    public void InitUser(string appId)
    {
        var user = GetUser(appId);
        if (user == null)
        {
            if (OperatingSystem.IsWindows())
            {
                LogHelper.Information("No user information found in Windows Credential. Redirecting to the login page.", nameof(InitUser));
                return;
            }
            if (OperatingSystem.IsMacOS())
            {
                LogHelper.Information("No user information found in macOS Keychain Access. Redirecting to the login page.", nameof(InitUser));
            }
            return;
        }
        
        _stateManager.UserState.SetUser(user);
    }
    
    /// <summary>
    /// The returned User carries only ExternalId and ExternalToken, and its other fields keep their
    /// defaults. Platforms other than Windows and macOS always get null.
    /// </summary>
    public User? GetUser(string appId)
    {
        if (OperatingSystem.IsWindows() && OperatingSystem.IsWindowsVersionAtLeast(5, 1, 2600))
        {
            // The credential name is built from the brand mapped to appId. Its user name holds the
            // external id and its password holds the token.
            var result = Meziantou.Framework.Win32.CredentialManager.ReadCredential(CoreConstants.Credentials.Windows.ExternalToken(CoreConstants.Brand.BrandMap[appId]));
            if (result == null)
            {
                return null;
            }

            var user = new User
            {
                ExternalId = result.UserName,
                ExternalToken = result.Password   
            };

            return user;
        }
        
        if (OperatingSystem.IsMacOS())
        {
            var keychainAccess = new KeychainAccess();
            var unifiedData = keychainAccess.GetUnifiedData();
            var serviceName = CoreConstants.Brand.BrandMap[appId];

            // The brand entry must exist and both values must be non-empty. Otherwise the method
            // falls through to null.
            if (unifiedData.Brands.TryGetValue(serviceName, out var userTokens) &&
                !string.IsNullOrEmpty(userTokens.ExternalToken) &&
                !string.IsNullOrEmpty(userTokens.ExternalId))
            {
                return new User
                {
                    ExternalId = userTokens.ExternalId,
                    ExternalToken = userTokens.ExternalToken
                };
            }
        }

        return null;
    }
    
    public void UpdateUser(User? user,string appId)
    {
        // UserState is updated first, and its resulting IsAuthenticated flag then decides whether
        // to write or delete the stored credential.
        _stateManager.UserState.SetUser(user);
        
        if (OperatingSystem.IsWindows() && OperatingSystem.IsWindowsVersionAtLeast(5, 1, 2600))
        {
            if (_stateManager.UserState.IsAuthenticated)
            {
                // Stored with LocalMachine persistence under the brand-specific name, with the
                // user id as the user name and the token as the secret.
                Meziantou.Framework.Win32.CredentialManager.WriteCredential(
                    applicationName: CoreConstants.Credentials.Windows.ExternalToken(CoreConstants.Brand.BrandMap[appId]),
                    userName: user!.ExternalId,
                    secret: user.ExternalToken!,
                    comment: "External Token",
                    persistence: Meziantou.Framework.Win32.CredentialPersistence.LocalMachine
                );
            }
            else
            {
                Meziantou.Framework.Win32.CredentialManager.DeleteCredential(CoreConstants.Credentials.Windows.ExternalToken(CoreConstants.Brand.BrandMap[appId]));
            }

            return;
        }
        
        if (OperatingSystem.IsMacOS())
        {
            // The whole keychain record is loaded and only this brand's entry is changed before it
            // is saved, so entries for other brands are kept.
            var keychainAccess = new KeychainAccess();
            var unifiedData = keychainAccess.GetUnifiedData();
            var serviceName = CoreConstants.Brand.BrandMap[appId];

            if (_stateManager.UserState.IsAuthenticated && user != null)
            {
                unifiedData.Brands[serviceName] = new UserTokens
                {
                    ExternalToken = user.ExternalToken,
                    ExternalId = user.ExternalId
                };
                keychainAccess.SaveUnifiedData(unifiedData);
                return;
            }
            
            // When nothing is stored for this brand, the keychain is not written at all.
            if (unifiedData.Brands.ContainsKey(serviceName))
            {
                unifiedData.Brands.Remove(serviceName);
                keychainAccess.SaveUnifiedData(unifiedData);
            }
        }
    }
}
