using Evlalor.Types;
using System.Collections.Generic;
using System.Threading.Tasks;
using IxreZo.Core.Models.Results.Base;

namespace IxreZo.Core.Services;

public interface IPromotionService
{
    /// <summary>
    /// promoteType selects which kind of promotion is listed; timeoutSeconds is a timeout in
    /// seconds.
    /// </summary>
    Task<BaseResult<List<Promotion>>> GetPromotionsAsync(string token, string language, int promoteType, int timeoutSeconds);
    Task<BaseResult<List<UserPromotion>>> GetUserPromotionsAsync(string token, int promoteType, int timeoutSeconds);
    /// <summary>
    /// Claiming needs both the device id and the user's token.
    /// </summary>
    Task<BaseResult<bool>> ClaimPromotionAsync(string deviceId, string token, int promoteId, int timeoutSeconds);
    /// <summary>
    /// No token is passed in, unlike GetUserReferralAsync.
    /// </summary>
    Task<BaseResult<Referral>> GetReferralAsync(string language, int timeoutSeconds);
    Task<BaseResult<UserReferral>> GetUserReferralAsync(string token, int timeoutSeconds);
}
