using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace IxreZo.Core.Models.Data;

/// <summary>
/// The signed-in account. Every property raises PropertyChanged, because the desktop observes the
/// VIP flags and expiry times.
/// </summary>
public class User : INotifyPropertyChanged
{
    private string _email;
    private string _externalId;
    private string _externalToken;
    private bool _isEmailVerified;
    private bool _isVIP;
    private bool _isSVIP;
    private bool _isNew;
    private long _expireTime;
    private long _vipExpireTime;

    public event PropertyChangedEventHandler PropertyChanged;

    public string Email { get => _email; set => SetField(ref _email, value); }

    /// <summary>
    /// The user id.
    /// </summary>
    public string ExternalId { get => _externalId; set => SetField(ref _externalId, value); }

    /// <summary>
    /// The 32-hex session token; it also stands in for the VLESS UUID.
    /// </summary>
    public string ExternalToken { get => _externalToken; set => SetField(ref _externalToken, value); }

    public bool IsEmailVerified { get => _isEmailVerified; set => SetField(ref _isEmailVerified, value); }

    public bool IsVIP { get => _isVIP; set => SetField(ref _isVIP, value); }

    public bool IsSVIP { get => _isSVIP; set => SetField(ref _isSVIP, value); }

    public bool IsNew { get => _isNew; set => SetField(ref _isNew, value); }

    /// <summary>
    /// VIP expiry in Unix seconds.
    /// </summary>
    public long ExpireTime { get => _expireTime; set => SetField(ref _expireTime, value); }

    /// <summary>
    /// SVIP expiry in Unix seconds.
    /// </summary>
    public long VIPExpireTime { get => _vipExpireTime; set => SetField(ref _vipExpireTime, value); }

    private void SetField<T>(ref T field, T value, [CallerMemberName] string propertyName = null)
    {
        if (EqualityComparer<T>.Default.Equals(field, value))
        {
            return;
        }

        field = value;
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    }
}
