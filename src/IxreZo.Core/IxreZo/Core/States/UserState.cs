/*
 * Holds the signed-in user, whether they count as authenticated, their remaining VIP duration and
 * subscription info, and raises PropertyChanged for the first three. User has a private setter, so
 * SetUser is the only way to change it, and each call recomputes IsAuthenticated. Reset clears the
 * user and VIP duration but leaves SubscriptionInfo as it is.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using IxreZo.Core.Managers;
using IxreZo.Core.Models.Data;
using IxreZo.Core.Models.Response;

namespace IxreZo.Core.States
{
    public sealed class UserState : IUserState, INotifyPropertyChanged
    {
        private User? _user;
        private bool _isAuthenticated;
        private UserManager.VipDurationInfo? _remainingVipDuration;
        /// <summary>
        /// Plain auto-property that raises no change event.
        /// </summary>
        public SubscriptionInfo? SubscriptionInfo { get; set; }

        public void SetUser(User? user)
        {
            // Null is replaced by an empty User, so after SetUser the User property is never null.
            User = user ?? new User();
            // Authenticated only when both ExternalId and ExternalToken are non-empty, so an empty
            // User from Reset is unauthenticated.
            IsAuthenticated = User != null && !string.IsNullOrEmpty(User.ExternalId) && !string.IsNullOrEmpty(User.ExternalToken);
        }

        public User? User
        {
            get => _user;
            private set
            {
                _user = value;
                OnPropertyChanged(nameof(User));
            }
        }
              

        public bool IsAuthenticated
        {
            get => _isAuthenticated;
            // Settable directly, so it can diverge from User until the next SetUser call.
            set
            {
                _isAuthenticated = value;
                OnPropertyChanged(nameof(IsAuthenticated));
            }
        }

        public UserManager.VipDurationInfo? RemainingVipDuration
        {
            get => _remainingVipDuration;
            set
            {
                _remainingVipDuration = value;
                OnPropertyChanged(nameof(RemainingVipDuration));
            }
        }

        public void Reset()
        {
            SetUser(null);
            RemainingVipDuration = null;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        private void OnPropertyChanged([CallerMemberName] string? propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Returns true only when the value changed, and raises the event only then.
        /// </summary>
        private bool SetField<T>(ref T field, T value, [CallerMemberName] string? propertyName = null)
        {
            if (EqualityComparer<T>.Default.Equals(field, value))
                return false;

            field = value;
            OnPropertyChanged(propertyName);
            return true;
        }
    }
}
