/*
 * Runs startup in two Avalonia phases. Initialize loads settings, may replace the backend URL
 * lists, builds the container, ties the resource culture to the saved language and loads the XAML.
 * OnFrameworkInitializationCompleted then sets the theme, initialises app and user state, and
 * wires the main window and the tray's data context. Services must exist before the second phase,
 * which reads it with the null-forgiving operator. Most registrations are singletons, and most
 * settings and account pages are transients handed out through a PageName-keyed factory delegate.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.ApplicationLifetimes;
using Avalonia.Markup.Xaml;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using IxreZo.Core.Constants;
using IxreZo.Core.Data;
using IxreZo.Core.Enums;
using IxreZo.Core.Helpers;
using IxreZo.Core.Managers;
using IxreZo.Core.Managers.DI;
using IxreZo.Core.Options;
using IxreZo.Core.Proxies;
using IxreZo.Core.Services;
using IxreZo.Core.Services.Grpc;
using IxreZo.Core.States;
using IxreZo.Core.Toolbox.Connection;
using IxreZo.Desktop.Enums;
using IxreZo.Desktop.Factories;
using IxreZo.Desktop.Options;
using IxreZo.Desktop.Services;
using IxreZo.Desktop.States;
using IxreZo.Desktop.Themes;
using IxreZo.Desktop.ViewModels;
using IxreZo.Desktop.ViewModels.Common.VipDuration;
using IxreZo.Desktop.ViewModels.Dialogs;
using IxreZo.Desktop.ViewModels.Pages.Account;
using IxreZo.Desktop.ViewModels.Pages.Settings;
using IxreZo.Desktop.Views;
using WindowState = IxreZo.Desktop.States.WindowState;
using LocalizedStrings = IxreZo.Desktop.Assets.Localizations.Resources;

namespace IxreZo.Desktop;

/// <summary>
/// Reads appsettings.json, builds the service container, applies the saved language and the
/// app's theme, and opens the main window with the tray icon.
/// </summary>
public partial class App : Application
{
    /// <summary>
    /// The container every view and view model is resolved from; set once in Initialize.
    /// </summary>
    public static IServiceProvider? Services { get; private set; }

    /// <summary>
    /// Assigned in Initialize and read again in OnFrameworkInitializationCompleted for the theme
    /// and AppId. null! only covers the time before Initialize runs.
    /// </summary>
    private AppSettings _appSettings = null!;

    public override void Initialize()
    {
        // The core's LogHelper sets up Serilog's shared logger (the app's log folder), which the
        // direct Serilog.Log calls use too.
        LogHelper.Information("Starting", nameof(App));

        // appsettings.json in the app's base directory is required. Environment variables are
        // added after it, so they override any keys it shares with them.
        var configuration = new ConfigurationBuilder()
            .SetBasePath(AppContext.BaseDirectory)
            .AddJsonFile("appsettings.json", optional: false)
            .AddEnvironmentVariables()
            .Build();
        // A missing AppSettings section stops startup here with an InvalidOperationException.
        _appSettings = configuration.GetSection(nameof(AppSettings)).Get<AppSettings>()
                       ?? throw new InvalidOperationException("appsettings.json has no AppSettings section");

        // Backend URLs from the settings take the place of the built-in lists before any service starts.
        if (_appSettings.BackendUrls is { Count: > 0 } backendUrls)
        {
            // Both ProductionUrls and StagingUrl are cleared and refilled in place with the same
            // URLs, so code holding these list objects sees the change. A missing or empty
            // BackendUrls leaves both lists as they were.
            foreach (var urls in new[] { CoreConstants.Urls.ProductionUrls, CoreConstants.Urls.StagingUrl })
            {
                urls.Clear();
                urls.AddRange(backendUrls);
            }
        }

        Services = ConfigureServices(_appSettings);

        // The culture follows the saved language from the start and on every later change, before
        // the view models that listen to the same change read their texts again.
        var settingState = Services.GetRequiredService<IStateManager>().SettingState;
        LocalizedStrings.Culture = GetCulture(settingState.Language);
        // Only a settings state that implements INotifyPropertyChanged gets live culture updates.
        // Otherwise the culture keeps the value it had at start.
        if (settingState is INotifyPropertyChanged notifier)
        {
            // Changes to other properties are ignored. The handler reads the current Language each
            // time it runs.
            notifier.PropertyChanged += (_, e) =>
            {
                if (e.PropertyName == nameof(ISettingState.Language))
                    LocalizedStrings.Culture = GetCulture(settingState.Language);
            };
        }

        // XAML loads only after the culture has been set, so any localized text read during
        // loading uses the saved language.
        AvaloniaXamlLoader.Load(this);
    }

    public override void OnFrameworkInitializationCompleted()
    {
        // The theme is chosen from AppId alone, not from any user setting.
        RequestedThemeVariant = ThemePage.GetTheme(_appSettings.AppId);

        var stateManager = Services!.GetRequiredService<IStateManager>();
        var appManager = Services!.GetRequiredService<IAppManager>();
        // InitApp runs first. CheckAdministratorMode's result is then stored in
        // AppState.IsAdministrator, and InitUser runs after both.
        appManager.InitApp(_appSettings.AppId);
        stateManager.AppState.IsAdministrator = appManager.CheckAdministratorMode();
        Services!.GetRequiredService<IAuthManager>().InitUser(_appSettings.AppId);

        // Without a classic desktop lifetime no main window is created, and only the App's data
        // context is set.
        if (ApplicationLifetime is IClassicDesktopStyleApplicationLifetime desktop)
        {
            // Closing the window only offers to hide it to the tray; the app ends through the
            // tray's exit.
            desktop.ShutdownMode = ShutdownMode.OnExplicitShutdown;
            // MainWindow and MainWindowViewModel are singletons, so these same instances serve the
            // whole run.
            var mainWindow = Services!.GetRequiredService<MainWindow>();
            mainWindow.DataContext = Services!.GetRequiredService<MainWindowViewModel>();
            desktop.MainWindow = mainWindow;
        }

        // The tray icon binds to this.
        DataContext = Services!.GetRequiredService<AppViewModel>();

        base.OnFrameworkInitializationCompleted();
    }

    /// <summary>
    /// Only zh_Hans maps to a Chinese culture. Every other value, including any value added later,
    /// falls back to en-US.
    /// </summary>
    private static CultureInfo GetCulture(LanguageEnum language) => language switch
    {
        LanguageEnum.zh_Hans => new CultureInfo("zh-Hans"),
        _ => new CultureInfo("en-US"),
    };

    private static IServiceProvider ConfigureServices(AppSettings appSettings)
    {
        var services = new ServiceCollection();

        // Settings
        services.AddSingleton(Microsoft.Extensions.Options.Options.Create(appSettings));
        // Together with the IOptions wrapper above, this serves one and the same AppSettings
        // instance under both types.
        services.AddSingleton<IAppSettings>(appSettings);

        // Core: data, states, helpers
        services.AddSingleton<DataContext>();
        services.AddSingleton<IServerState, ServerState>();
        services.AddSingleton<IAppState, AppState>();
        services.AddSingleton<IUserState, UserState>();
        services.AddSingleton<ISettingState, SettingState>();
        services.AddSingleton<IRegistryEditor, RegistryEditor>();
        // Exactly one IProxySetting is registered for each OS. WindowProxySetting's constructor
        // throws outside Windows, so it is only registered when IsWindows is true.
        if (OperatingSystem.IsWindows())
            services.AddSingleton<IProxySetting, WindowProxySetting>();
        else if (OperatingSystem.IsMacOS())
            services.AddSingleton<IProxySetting, MacProxySetting>();
        else
            services.AddSingleton<IProxySetting, NoSystemProxySetting>();
        services.AddConnectionToolbox();

        // Core: backend services
        services.AddSingleton<ClientMetadataInterceptor>();
        services.AddSingleton<IGrpcChannelProvider, GrpcChannelProvider>();
        services.AddSingleton<IAuthService, AuthService>();
        services.AddSingleton<IUserService, UserService>();
        // DeviceService's constructor takes IStateManager, IAppSettings, IGrpcChannelProvider and
        // ClientMetadataInterceptor, all of which are registered in this method as singletons.
        services.AddSingleton<IDeviceService, DeviceService>();
        services.AddSingleton<IServerService, ServerService>();
        services.AddSingleton<IToolService, ToolService>();
        services.AddSingleton<IProductService, ProductService>();
        services.AddSingleton<IOrderService, OrderService>();
        services.AddSingleton<IPromotionService, PromotionService>();

        // Core: managers
        services.AddSingleton<IStateManager, StateManager>();
        services.AddSingleton<IAuthManager, AuthManager>();
        services.AddSingleton<IUserManager, UserManager>();
        services.AddSingleton<IAppManager, AppManager>();
        services.AddSingleton<IServerManager, ServerManager>();
        services.AddSingleton<IProcessManager, ProcessManager>();
        services.AddSingleton<IProductManager, ProductManager>();
        services.AddSingleton<IDeviceManager, DeviceManager>();

        // Desktop: window state and services
        services.AddSingleton<IWindowState, WindowState>();
        services.AddSingleton<INotificationService, NotificationService>();
        services.AddSingleton<IDialogService, DialogService>();
        services.AddSingleton<ICopyService, CopyService>();

        // Desktop: shell
        services.AddSingleton<MainWindow>();
        services.AddSingleton<MainWindowViewModel>();
        services.AddSingleton<AppViewModel>();
        services.AddSingleton<ConnectViewModel>();
        services.AddSingleton<VipDurationViewModel>();

        // Desktop: pages. The server list and the purchase page keep their state across visits
        // (other view models reach them), the rest are made anew on each visit.
        services.AddSingleton<ServerViewModel>();
        // Consumers can take a Lazy<ServerViewModel> and resolve the singleton only on first use
        // of Value. The lambda asks the container then and returns the same instance each time.
        services.AddSingleton(sp => new Lazy<ServerViewModel>(sp.GetRequiredService<ServerViewModel>));
        services.AddSingleton<PurchaseViewModel>();
        services.AddTransient<LoginViewModel>();
        services.AddTransient<RegisterViewModel>();
        services.AddTransient<APIStatusViewModel>();
        services.AddTransient<VoucherViewModel>();
        services.AddTransient<ProfileViewModel>();
        services.AddTransient<SettingsViewModel>();
        services.AddTransient<AccountViewModel>();
        services.AddTransient<VerifyEmailViewModel>();
        services.AddTransient<DeviceViewModel>();
        services.AddTransient<ReferFriendsViewModel>();
        services.AddTransient<RoutingViewModel>();
        services.AddTransient<LanguageViewModel>();
        services.AddTransient<RegionViewModel>();
        services.AddTransient<ConnectivityCheckUrlViewModel>();
        services.AddTransient<ConnectionModeViewModel>();
        services.AddTransient<AdvancedSettingsViewModel>();

        // Desktop: view models resolved by their views
        services.AddTransient<UnBindDeviceDialogViewModel>();
        // Neither of these has a case in the page factory below, so they are only reached by
        // resolving them directly.
        services.AddTransient<DeveloperModeViewModel>();

        // Server and Purchase come back as the same singletons, while every other page is a new
        // transient on each request. A PageName without a case throws ArgumentOutOfRangeException
        // when it is requested, not when the container is built. A new page therefore needs both a
        // registration above and a case here.
        services.AddSingleton<Func<PageName, PageViewModel>>(sp => pageName => pageName switch
        {
            PageName.Login => sp.GetRequiredService<LoginViewModel>(),
            PageName.Register => sp.GetRequiredService<RegisterViewModel>(),
            PageName.APIStatus => sp.GetRequiredService<APIStatusViewModel>(),
            PageName.Server => sp.GetRequiredService<ServerViewModel>(),
            PageName.Purchase => sp.GetRequiredService<PurchaseViewModel>(),
            PageName.Voucher => sp.GetRequiredService<VoucherViewModel>(),
            PageName.Profile => sp.GetRequiredService<ProfileViewModel>(),
            PageName.Settings => sp.GetRequiredService<SettingsViewModel>(),
            PageName.Account => sp.GetRequiredService<AccountViewModel>(),
            PageName.Email => sp.GetRequiredService<VerifyEmailViewModel>(),
            PageName.Device => sp.GetRequiredService<DeviceViewModel>(),
            PageName.ReferFriends => sp.GetRequiredService<ReferFriendsViewModel>(),
            PageName.Routing => sp.GetRequiredService<RoutingViewModel>(),
            PageName.Language => sp.GetRequiredService<LanguageViewModel>(),
            PageName.Region => sp.GetRequiredService<RegionViewModel>(),
            PageName.ConnectivityCheck => sp.GetRequiredService<ConnectivityCheckUrlViewModel>(),
            PageName.ConnectionMode => sp.GetRequiredService<ConnectionModeViewModel>(),
            PageName.AdvancedSettings => sp.GetRequiredService<AdvancedSettingsViewModel>(),
            _ => throw new ArgumentOutOfRangeException(nameof(pageName), pageName, null),
        });
        services.AddSingleton<IPageFactory, PageFactory>();

        // ValidateOnBuild checks, while the container is built, that every registered
        // constructor's dependencies can be resolved, so a missing registration stops startup
        // here. Objects created inside factory lambdas are not checked.
        return services.BuildServiceProvider(new ServiceProviderOptions { ValidateOnBuild = true });
    }
}
