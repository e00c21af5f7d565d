/*
 * View model for the application shell and its tray menu. It opens, minimizes and exits the window
 * through the shared window state. Smart connect re-selects the smart-connect node in server
 * state. The menu titles change with the operating system.
 */
using System;
using Avalonia.Controls.ApplicationLifetimes;
using Avalonia.Data;
using Microsoft.Extensions.Options;
using ReactiveUI;
using IxreZo.Core.Constants;
using IxreZo.Core.Models.Data;
using IxreZo.Core.Managers;
using IxreZo.Desktop.Localizations;
using IxreZo.Desktop.States;
using IxreZo.Desktop.Enums;
using IxreZo.Desktop.Options;
using IxreZo.Desktop.Services;
using IxreZo.Desktop.Views.Dialogs;
using IxreZo.Desktop.Views;
using System.Windows;
using System.Reactive.Linq;
using Avalonia;

namespace IxreZo.Desktop.ViewModels
{
    public class AppViewModel : ViewModelBase
    {
        private readonly IWindowState _windowState;
        private readonly AppSettings _appSettings;
        private readonly IDialogService _dialogService;
        public IStateManager StateManager { get; }

        public AppViewModel(
            IWindowState windowState, 
            IStateManager stateManager,
            IOptions<AppSettings> appSettingsOptions,
            IDialogService dialogService
            )
        {
            _windowState = windowState ?? throw new ArgumentNullException(nameof(windowState));
            StateManager = stateManager ?? throw new ArgumentNullException(nameof(stateManager));
            _appSettings = appSettingsOptions.Value;
            _dialogService = dialogService ?? throw new ArgumentNullException(nameof(dialogService));
        }
        public string AppId
        {
            get {return _appSettings.AppId;}
        }

        public string OpenMenuHeader
        {
            // Windows gets the "EvlaLor" title; every other operating system gets the "VPN Lite"
            // title.
            get => !OperatingSystem.IsWindows() ? "Open VPN Lite" : "Open EvlaLor Lite";
        }

        public string MinimizeMenuHeader
        {
            get => !OperatingSystem.IsWindows() ? "Minimize VPN Lite" : "Minimize EvlaLor Lite";
        }

        public void OnTrayIconClick()
        {
            OnTrayMaximizeClientClick();
        }

        public void OnTrayMinimizeClientClick()
        {
            _windowState.IsMinimizedToTray = true;
        }

        public void OnTrayMaximizeClientClick()
        {
            // Setting true first means the final assignment always changes the value from true to
            // false, even when the window was already shown.
            _windowState.IsMinimizedToTray = true;
            _windowState.IsMinimizedToTray = false;
        }
        public void OnSmartConnectClick()
        {
            if (_windowState.IsMinimizedToTray)
                _windowState.IsMinimizedToTray = false;
            // Clearing the selected node first means the next assignment is always a change, even
            // when the smart-connect node was already selected.
            StateManager.ServerState.IsRetriggerConnect = true;
            StateManager.ServerState.CurrentSelectedNode = null;
            StateManager.ServerState.CurrentSelectedNode = StateManager.ServerState.SmartConnectNode;

        }

        public void OnTrayExitClick()
        {
            // Brings the window back first, so the exit dialog appears over a visible window.
            OnTrayMaximizeClientClick();
            _dialogService.Close("Window");
            // Not awaited; the tray handler returns while the dialog is still open.
            _dialogService.ShowDialogAsync(new ExitDialogView(_windowState));
        }

        
    }
}
