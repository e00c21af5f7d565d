/*
 * User session state: the signed-in User, subscription info, an auth flag and the remaining VIP
 * time, with change notification through INotifyPropertyChanged.
 */
using System.ComponentModel;
using IxreZo.Core.Managers;
using IxreZo.Core.Models.Data;
using IxreZo.Core.Models.Response;

namespace IxreZo.Core.States
{
    public interface IUserState : INotifyPropertyChanged
    {
        /// <summary>
        /// The authenticated user.
        /// </summary>
        User User { get; }


        /// <summary>
        /// The user's current subscription informations.
        /// </summary>
        SubscriptionInfo SubscriptionInfo { get; set; }

        /// <summary>
        /// User has no setter here, so SetUser is the way to change it.
        /// </summary>
        void SetUser(User user);
        bool IsAuthenticated { get; set; }

        UserManager.VipDurationInfo RemainingVipDuration {  get; set; } 

        void Reset();
    }
}
