/*
 * Gets, refreshes, or computes from given SubscriptionInfo the remaining VIP time as
 * UserManager.VipDurationInfo.
 */
using System.Threading.Tasks;
using IxreZo.Core.Models.Response;

namespace IxreZo.Core.Managers;

public interface IUserManager
{
    Task<UserManager.VipDurationInfo> GetRemainingVipDurationAsync();

    Task<UserManager.VipDurationInfo> UpdateSubscriptionAsync();
    UserManager.VipDurationInfo ProcessSubscriptionData(SubscriptionInfo data);
}
