using IxreZo.Core.Helpers;
using IxreZo.Core.Models.Response;
using IxreZo.Core.Services;

namespace IxreZo.Core.Managers;

/// <summary>
/// Subscription profile of the signed-in user and the VIP time left on it.
/// </summary>
public sealed class UserManager : IUserManager
{
    private readonly IStateManager _stateManager;
    private readonly IUserService _userService;

    public UserManager(IStateManager stateManager, IUserService userService)
    {
        _stateManager = stateManager ?? throw new ArgumentNullException(nameof(stateManager));
        _userService = userService ?? throw new ArgumentNullException(nameof(userService));
    }

    /// <summary>
    /// Uses the subscription already fetched when there is one, otherwise fetches it.
    /// </summary>
    public async Task<VipDurationInfo> GetRemainingVipDurationAsync()
    {
        var subscription = _stateManager.UserState.SubscriptionInfo;
        if (subscription == null)
        {
            return await UpdateSubscriptionAsync();
        }

        var duration = ProcessSubscriptionData(subscription);
        _stateManager.UserState.RemainingVipDuration = duration;
        return duration;
    }

    /// <summary>
    /// Fetches the subscription profile and stores it with the time left in UserState. Null when
    /// the fetch fails; the stored values are then left as they were.
    /// </summary>
    public async Task<VipDurationInfo> UpdateSubscriptionAsync()
    {
        var token = _stateManager.UserState.User?.ExternalToken;
        var result = await _userService.GetSubscriptionInfo(token, _stateManager.AppState.Version, 10);
        if (!result.Success || result.Data == null)
        {
            LogHelper.Error($"Failed to update subscription: {result.Message}", nameof(UpdateSubscriptionAsync));
            return null;
        }

        _stateManager.UserState.SubscriptionInfo = result.Data;
        var duration = ProcessSubscriptionData(result.Data);
        _stateManager.UserState.RemainingVipDuration = duration;
        return duration;
    }

    /// <summary>
    /// Expiry times are Unix seconds; time already past counts as zero left.
    /// </summary>
    public VipDurationInfo ProcessSubscriptionData(SubscriptionInfo data)
    {
        var now = DateTimeOffset.UtcNow;
        DateTimeOffset? expiredAt = data.ExpiredAt is > 0 ? DateTimeOffset.FromUnixTimeSeconds(data.ExpiredAt.Value) : null;
        DateTimeOffset? svipExpiredAt = data.SVIP_ExpiredAt is > 0 ? DateTimeOffset.FromUnixTimeSeconds(data.SVIP_ExpiredAt.Value) : null;

        return new VipDurationInfo
        {
            ExpiredAt = expiredAt,
            SvipExpiredAt = svipExpiredAt,
            Remaining = expiredAt > now ? expiredAt.Value - now : TimeSpan.Zero,
            SvipRemaining = svipExpiredAt > now ? svipExpiredAt.Value - now : TimeSpan.Zero,
            HasActivePackage = data.HasActivePackage
        };
    }

    public class VipDurationInfo
    {
        public DateTimeOffset? ExpiredAt { get; init; }
        public DateTimeOffset? SvipExpiredAt { get; init; }
        public TimeSpan Remaining { get; init; }
        public TimeSpan SvipRemaining { get; init; }
        public bool HasActivePackage { get; init; }
        public bool IsExpired => Remaining <= TimeSpan.Zero;
    }
}
