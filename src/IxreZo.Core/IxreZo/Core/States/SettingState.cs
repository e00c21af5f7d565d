/*
 * Holds the user settings as observable properties so bindings can follow them. Load copies a
 * stored Settings entity in a fixed order, and every assignment ends in OnPropertyChanged.
 * Routing, Language, Region and InitializedLanguage raise PropertyChanged on every set. The
 * remaining properties, SingBox ones included, go through SetField and raise only when the new
 * value differs from the old one. A Load that repeats the stored values therefore still raises
 * events for those four properties but not for the others.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using IxreZo.Core.Enums;

namespace IxreZo.Core.States
{
    /// <summary>
    /// Settings loaded from the stored Settings entity; the URL, reconnect, ID and tun properties
    /// only notify when the value actually changes.
    /// </summary>
    public sealed class SettingState : ISettingState, INotifyPropertyChanged
    {
        /// <summary>
        /// This setter and the next three notify even when the value is unchanged, so a listener
        /// sees an event for them on every Load.
        /// </summary>
        private RoutingEnum _routing;
        public RoutingEnum Routing { get => _routing; set { _routing = value; OnPropertyChanged(nameof(Routing)); } }

        private LanguageEnum _language;
        public LanguageEnum Language { get => _language; set { _language = value; OnPropertyChanged(nameof(Language)); } }

        private RegionEnum _region;
        public RegionEnum Region { get => _region; set { _region = value; OnPropertyChanged(nameof(Region)); } }


        /// <summary>
        /// Kept separate from Language so a pending language choice can be compared against what
        /// was loaded.
        /// </summary>
        private LanguageEnum _initializedLanguage;

        /// <summary>
        /// Initialized value from DB. Only real UI language changes should update this.
        /// </summary>
        public LanguageEnum InitializedLanguage { get => _initializedLanguage; set { _initializedLanguage = value; OnPropertyChanged(nameof(InitializedLanguage)); } }

       

        /// <summary>
        /// default! only silences the nullable warning; the field is still null until Load or a
        /// setter assigns it.
        /// </summary>
        private string _primaryUrl = default!;
        public string primaryUrl { get => _primaryUrl; set => SetField(ref _primaryUrl, value); }

        private string _productionbaseUrls = default!;
        public string ProductionBaseurls { get => _productionbaseUrls; set => SetField(ref _productionbaseUrls, value); }

        private string _stagingbaseUrls = default!;
        public string StagingBaseurls { get => _stagingbaseUrls; set => SetField(ref _stagingbaseUrls, value); }

        private bool? _reconnectSetting;
        public bool? ReconnectSetting { get => _reconnectSetting; set => SetField(ref _reconnectSetting, value); }

        /// <summary>
        /// This field has no initializer, so ExternalID reads null until it is first assigned, as
        /// do the other string settings below it.
        /// </summary>
        private string _externalID;
        public string ExternalID { get => _externalID; set => SetField(ref _externalID, value); }

        private string _connectivityCheckUrl;
        public string ConnectivityCheckUrl { get => _connectivityCheckUrl; set => SetField(ref _connectivityCheckUrl, value); }

        private bool? _isTunEnabled;
        public bool? IsTunEnabled { get => _isTunEnabled; set => SetField(ref _isTunEnabled, value); }

        /// <summary>
        /// This and the following SingBox properties also go through SetField, so they notify only
        /// when the value changes. For nullable values, a change from null to 0 or to false counts
        /// as a change and raises an event.
        /// </summary>
        private int? _singBoxUrlTestIntervalSeconds;
        public int? SingBoxUrlTestIntervalSeconds { get => _singBoxUrlTestIntervalSeconds; set => SetField(ref _singBoxUrlTestIntervalSeconds, value); }

        private int? _singBoxUrlTestToleranceMs;
        public int? SingBoxUrlTestToleranceMs { get => _singBoxUrlTestToleranceMs; set => SetField(ref _singBoxUrlTestToleranceMs, value); }

        private string _singBoxPingUrlOversea;
        public string SingBoxPingUrlOversea { get => _singBoxPingUrlOversea; set => SetField(ref _singBoxPingUrlOversea, value); }

        private string _singBoxPingUrlDomestic;
        public string SingBoxPingUrlDomestic { get => _singBoxPingUrlDomestic; set => SetField(ref _singBoxPingUrlDomestic, value); }

        private int? _singBoxDnsCacheCapacity;
        public int? SingBoxDnsCacheCapacity { get => _singBoxDnsCacheCapacity; set => SetField(ref _singBoxDnsCacheCapacity, value); }

        private int? _singBoxTunMtu;
        public int? SingBoxTunMtu { get => _singBoxTunMtu; set => SetField(ref _singBoxTunMtu, value); }

        private bool? _singBoxSniffOverrideDestination;
        public bool? SingBoxSniffOverrideDestination { get => _singBoxSniffOverrideDestination; set => SetField(ref _singBoxSniffOverrideDestination, value); }

        private bool? _singBoxTunIpv6;
        public bool? SingBoxTunIpv6 { get => _singBoxTunIpv6; set => SetField(ref _singBoxTunIpv6, value); }

        private string _singBoxIpStrategy;
        public string SingBoxIpStrategy { get => _singBoxIpStrategy; set => SetField(ref _singBoxIpStrategy, value); }

        /// <summary>
        /// Every property is overwritten, so null values in the entity replace current ones;
        /// Language and InitializedLanguage both take the stored language.
        /// </summary>
        public void Load(Models.Entities.Settings settings)
        {
            // The first three assignments raise PropertyChanged even if the stored values match
            // the current ones.
            Routing = settings.Routing;
            Language = settings.Language;
            Region = settings.Region;
            // This is set after Language, so handlers that run during the Language notification
            // still see the previous InitializedLanguage.
            InitializedLanguage = settings.Language;
            // From here on every setter uses SetField. For example, if primaryUrl already holds
            // the same string, no event is raised for it, and strings are compared by value, not
            // by reference.
            primaryUrl = settings.primaryUrl;
            ProductionBaseurls = settings.productionbaseurls;
            StagingBaseurls = settings.stagingbaseurls;
            ExternalID = settings.ExternalID;
            ReconnectSetting = settings.ReconnectSetting;
            ConnectivityCheckUrl = settings.ConnectivityCheckUrl;
            IsTunEnabled = settings.IsTunEnabled;
            SingBoxUrlTestIntervalSeconds = settings.SingBoxUrlTestIntervalSeconds;
            SingBoxUrlTestToleranceMs = settings.SingBoxUrlTestToleranceMs;
            SingBoxPingUrlOversea = settings.SingBoxPingUrlOversea;
            SingBoxPingUrlDomestic = settings.SingBoxPingUrlDomestic;
            SingBoxDnsCacheCapacity = settings.SingBoxDnsCacheCapacity;
            SingBoxTunMtu = settings.SingBoxTunMtu;
            SingBoxSniffOverrideDestination = settings.SingBoxSniffOverrideDestination;
            SingBoxTunIpv6 = settings.SingBoxTunIpv6;
            SingBoxIpStrategy = settings.SingBoxIpStrategy;
        }

        /// <summary>
        /// The event field is null while nothing is subscribed, and the null-conditional invoke
        /// below covers that case.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        private void OnPropertyChanged([CallerMemberName] string? propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Uses the default equality comparer, so strings compare by value and nullable bools treat
        /// null as distinct from false.
        /// </summary>
        private bool SetField<T>(ref T field, T value, [CallerMemberName] string? propertyName = null)
        {
            // Example: with the field at "a" and the value "a", the method returns false and
            // nothing is raised. With the field at null and the value false, it stores false,
            // raises the event, and returns true.
            if (EqualityComparer<T>.Default.Equals(field, value))
                return false;

            field = value;
            // The field is stored before the notification, so handlers that read the property get
            // the new value.
            OnPropertyChanged(propertyName);
            return true;
        }
    }
}
