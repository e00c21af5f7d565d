/*
 * Backs the account page that lists the devices bound to the account. The constructor starts
 * loading without awaiting it: LoadAsync first asks the app manager for the maximum number of
 * online devices and fills DeviceSupportLimitText, then calls GetDeviceListAsync.
 * GetDeviceListAsync fetches the list for the configured AppId and rebuilds Devices from it. Each
 * entry gets a numbered label, a platform icon path, and a flag marking the device whose id
 * matches the state manager's DeviceId. OpenUnBindDialogAsync waits for the UnBindDeviceDialogView
 * dialog to close and then reloads the list, so Devices reflects any change made in the dialog.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Serilog;
using System.Threading.Tasks;
using IxreZo.Core.Managers;
using IxreZo.Core.Models.Data;
using IxreZo.Desktop.Enums;
using IxreZo.Desktop.Localizations;
using IxreZo.Desktop.Models;
using IxreZo.Desktop.Services;
using IxreZo.Desktop.States;
using IxreZo.Desktop.Views.Dialogs;
using Grpc.Core;
using ReactiveUI;
using IxreZo.Desktop.Options;
using Microsoft.Extensions.Options;

using IxreZo.Core.States;

namespace IxreZo.Desktop.ViewModels.Pages.Account
{
    public class DeviceViewModel : AccountViewModel
    {
        private readonly IStateManager _stateManager;
        private readonly IAppManager _appManager;
        private readonly INotificationService _notificationService;

        private readonly AppSettings _appSettings;
        private readonly IDialogService _dialogService;

        /// <summary>
        /// Starts empty, so a bound view shows no limit text until LoadAsync has formatted it.
        /// </summary>
        private string _deviceSupportLimitText = string.Empty;

        public DeviceViewModel(IStateManager stateManager, IWindowState windowState, IProductManager productManager, INotificationService notificationService, IAppManager appManager, IOptions<AppSettings> appSettingsOptions, IDialogService dialogService)
            : base(stateManager, appManager, windowState, appSettingsOptions, PageName.Device)
        {
            _stateManager = stateManager ?? throw new ArgumentNullException(nameof(stateManager));
            _appManager = appManager ?? throw new ArgumentNullException(nameof(appManager));
            // Read once here; its AppId is passed on every device list fetch.
            _appSettings = appSettingsOptions.Value;
            _notificationService = notificationService ?? throw new ArgumentNullException(nameof(notificationService));
            _dialogService = dialogService ?? throw new ArgumentNullException(nameof(dialogService));

            // Created once and only cleared and refilled afterwards, so views bound to this
            // instance see every rebuild; the property has no setter.
            Devices = new ObservableCollection<DeviceItem>();
            // Loading is not awaited; the limit text and device list appear when the calls finish,
            // and errors are logged.
            _ = LoadAsync().ContinueWith(t => Log.Error(t.Exception, "Failed to load device information"), TaskContinuationOptions.OnlyOnFaulted);
        }

        public ObservableCollection<DeviceItem> Devices { get; }

        public string DeviceSupportLimitText
        {
            get => _deviceSupportLimitText;
            // The setter is private and raises change notification, so only this class updates the
            // text and the view follows.
            private set => this.RaiseAndSetIfChanged(ref _deviceSupportLimitText, value);
        }

        /// <summary>
        /// The order matters: if the limit call throws, the list is never fetched and the fault
        /// reaches the constructor's continuation.
        /// </summary>
        private async Task LoadAsync()
        {
            int maxOnlineDevices = await _appManager.GetMaxOnlineDevicesAsync();
            // The localized text is used as a format string with a {0} placeholder, e.g. a limit
            // of 3 fills {0} with "3".
            DeviceSupportLimitText = string.Format(LocalizationManager.GetLocalizedString("DeviceSupportLimit_Text"), maxOnlineDevices);
            await GetDeviceListAsync();
        }

        /// <summary>
        /// The list is refreshed after every close of the dialog, whatever was done in it.
        /// </summary>
        public async Task OpenUnBindDialogAsync(DeviceItem device)
        {
            await _dialogService.ShowDialogAsync(new UnBindDeviceDialogView(WindowState, device), null, false);
            await GetDeviceListAsync();
        }


        /// <summary>
        /// Fetches first and clears afterwards, so the old entries stay visible during the await,
        /// and if the fetch throws, Devices is left unchanged.
        /// </summary>
        public async Task GetDeviceListAsync()
        {
            List<DeviceItem> devices = await _appManager.RetrieveDeviceList(_appSettings.AppId);

            Devices.Clear();
            for (int i = 0; i < devices.Count; i++)
            {
                DeviceItem device = devices[i];
                string imageName = string.Empty;
                // Lower-casing makes the match case-insensitive, so "Windows" and "WINDOWS" both
                // map to the windows icon; a null Platform throws a NullReferenceException here.
                switch (device.Platform.ToLower())
                {
                    case "windows":
                        imageName = "windows"; break;
                    case "android":
                        imageName = "android"; break;
                    case "macos":
                        // The image name here differs in case from the platform key, and it must
                        // match the asset file name.
                        imageName = "macOs"; break;
                    case "ios":
                        imageName = "ios"; break;
                    default:
                        // An unknown platform gives an empty name, so the path becomes
                        // "/Assets/Images/.png".
                        imageName = ""; break;
                }
                // Builds a new item instead of reusing the fetched one: Name is numbered by
                // position (the third device gets the label plus " 3"), Description keeps the
                // platform text in its original case, and IsCurrentDevice uses exact string
                // equality with the stored DeviceId.
                Devices.Add(new DeviceItem()
                {
                    Name = LocalizationManager.GetLocalizedString("LabelDevice_text") + " " + (i + 1).ToString(),
                    Description = device.Platform,
                    DeviceID = device.DeviceID,
                    ImagePath = "/Assets/Images/" + imageName + ".png",
                    IsCurrentDevice = device.DeviceID == _stateManager.AppState.DeviceId
                });
            }
        }

        /// <summary>
        /// Returns the text after the first dash, e.g. "ab-cd-ef" gives "cd-ef"; text without a
        /// dash, null, empty or whitespace is returned unchanged.
        /// </summary>
        private string RemovePrefix(string value)
        {
            if (string.IsNullOrWhiteSpace(value))
            {
                return value;
            }

            int dashIndex = value.IndexOf('-');
            // A dash at the end gives an empty string, because the range starts just past the last
            // character.
            return dashIndex < 0 ? value : value[(dashIndex + 1)..];
        }
    }
}
