/*
 * Runs the main desktop window. It registers itself with the notification service, and once a
 * MainWindowViewModel becomes the DataContext it reflects the view model's tray-minimize flag in
 * the window's visibility, keeps the navigation button highlight in step with the current page,
 * and locks the modal dialog when the view model raises its prevent-close event. Every close
 * request is cancelled and passed to the view model. On first opening, a version check runs at
 * once and then every hour. On macOS, the Dock icon is shown or hidden by calling the Objective-C
 * runtime to switch the NSApplication activation policy.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Interactivity;
using Avalonia.Input;
using Avalonia.Platform;
using Avalonia.Threading;
using System;
using System.Runtime.InteropServices;
using System.Collections.Generic;
using ReactiveUI;
using IxreZo.Desktop.ViewModels;
using IxreZo.Desktop.Services;
using IxreZo.Desktop.Events;
using IxreZo.Desktop.Enums;
using Avalonia.Controls.ApplicationLifetimes;
using System.ComponentModel;
using System.Net.Http;

namespace IxreZo.Desktop.Views;

public partial class MainWindow : Window
{
    /// <summary>
    /// Created once in OnWindowOpened; a non-null value means the hourly version check is already
    /// scheduled.
    /// </summary>
    private DispatcherTimer? _timer;

    /// <summary>
    /// The macOS Objective-C runtime library behind the P/Invoke declarations below, which are only
    /// called inside macOS branches.
    /// </summary>
    private const string objcLib = "/usr/lib/libobjc.A.dylib";

    public MainWindow(INotificationService notificationService)
    {
        // Runs before InitializeComponent and hands this window to the service as the host for
        // notifications.
        notificationService.SetNotificationManager(this);

        InitializeComponent();
 
        if(OperatingSystem.IsMacOS())
        {
            // On macOS, full system decorations are kept, and OnInitialized also prefers the
            // system chrome there.
            SystemDecorations = SystemDecorations.Full;
        }

        // 监听 ViewModel 变化
        this
            .WhenAnyValue(window => window.DataContext)
            .Subscribe(context => {
                // Subscriptions attach only when the DataContext is a MainWindowViewModel, and
                // each such assignment adds a fresh set.
                if (context is MainWindowViewModel vm)
                {
                    // 处理窗口状态变化
                    vm
                        .WhenAnyValue(x => x.WindowState.IsMinimizedToTray)
                        .Subscribe(minimize =>
                        {
                            // Posting makes the window changes run on the UI thread, whichever
                            // thread raised the property change.
                            Dispatcher.UIThread.Post(() =>
                            {
                                WindowState = minimize ? WindowState.Minimized : WindowState.Normal;
                                // A true flag leaves the window minimized and hidden; a false flag
                                // restores it, shows it and brings it to the front.
                                if (WindowState != WindowState.Minimized)
                                {
                                    Show();
                                    Activate();

                                    if (OperatingSystem.IsMacOS())
                                    {
                                        ShowDockIcon();
                                    }
                                }
                                else
                                {
                                    // Hide removes the window from view entirely, and on macOS the
                                    // Dock icon also goes away through the Accessory policy.
                                    Hide();

                                    if (OperatingSystem.IsMacOS())
                                    {
                                        HideDockIcon();
                                    }
                                }
                            });
                        });

                    // 处理窗口激活
                    if(OperatingSystem.IsMacOS())
                    {
                        this.WhenAnyValue(x => x.WindowState)
                        .Subscribe(state =>
                        {
                            // If the window leaves the minimized state while the flag still says
                            // tray, it is shown again and the flag is cleared.
                            if (state != WindowState.Minimized && vm.WindowState.IsMinimizedToTray)
                            {
                                Dispatcher.UIThread.Post(() =>
                                {
                                    Show();
                                    Activate();
                                    ShowDockIcon();

                                    // Clearing the flag also fires the subscription above, which
                                    // sets Normal and shows the window again, so the view model
                                    // and the window stay in agreement.
                                    vm.WindowState.IsMinimizedToTray = false;
                                });

                            }
                        });
                    }


                    // 监听导航变化，更新按钮高亮
                    _ = vm
                        .WhenAnyValue(x => x.WindowState.CurrentPage)
                        .Subscribe(page => HandleNavigationHighlight(page));

                    // 弹窗相关
                    vm.WindowState.PreventCloseDialog += OnPreventCloseDialog;
                }
            });

        // Window Closing Event
        Closing += OnClosing;
        // Opened 事件：窗口打开后触发
        Opened += OnWindowOpened;
    }


    public void OnCopyUserIdentifierClicked(object sender, RoutedEventArgs e)
    {
        if(DataContext is MainWindowViewModel vm)
        {
            // The async copy is queued on the UI thread and receives this window.
            Dispatcher.UIThread.Post(async () => 
            {
                await vm.OnCopyAsync(this);
            });
        }
        
    }

    /// <summary>
    /// Close raises Closing, and OnClosing cancels it, so this button leaves the outcome to the
    /// view model.
    /// </summary>
    public void OnClose(object sender, RoutedEventArgs e) => Close();

    public void OnMinimize(object sender, RoutedEventArgs e)
    {
        WindowState = WindowState.Minimized;
    }

    /// <summary>
    /// Lets the custom title bar area drag the window.
    /// </summary>
    public void OnTitleBarPressed(object? sender, PointerPressedEventArgs e) => BeginMoveDrag(e);

    protected override void OnInitialized()
    {
        base.OnInitialized();
        // The client area extends under the title bar. Off macOS, no chrome is drawn, so the
        // window's own buttons (OnClose, OnMinimize) take over.
        ExtendClientAreaToDecorationsHint = true;
        if (OperatingSystem.IsMacOS())
        {
            ExtendClientAreaChromeHints = ExtendClientAreaChromeHints.PreferSystemChrome;
        }
        else
        {
            ExtendClientAreaChromeHints = ExtendClientAreaChromeHints.NoChrome;
        }
    }

    private void OnWindowOpened(object? sender, EventArgs e)
    {
        // Without the view model no timer starts, and a later Opened event can still start it.
        if (DataContext is not MainWindowViewModel viewModel)
            return;

        // 确保执行一次（防止多次打开窗口重复触发）
        if (_timer != null)
            return;

        // 启动时先执行一次版本检查
        viewModel.CheckForVersionUpdateAsync();

        // The timer is enabled on creation, so ticks follow the immediate check at 60, 120, …
        // minutes. The checks are not awaited, so opening the window does not wait for them.
        _timer = new DispatcherTimer
        {
            Interval = TimeSpan.FromMinutes(60), // 每小时执行一次
            IsEnabled = true
        };

        _timer.Tick += (_, _) =>
        {
            viewModel.CheckForVersionUpdateAsync();
        };
    }

    private void OnClosing(object? sender, CancelEventArgs e)
    {
        // Every close attempt is cancelled here, and the view model's OnWindowClosing decides what
        // follows.
        e.Cancel = true;
        if(DataContext is MainWindowViewModel vm)
        {
            vm.OnWindowClosing();
        }
    }

    private void OnPreventCloseDialog(object? sender, UpdateVersionEventArgs e)
    {
        // From now on, clicks outside the modal dialog no longer dismiss it.
        ModalDialog.CloseOnClickAway = false;

    }

    private void HandleNavigationHighlight(PageName? page)
    {
        // 清除所有按钮的高亮样式
        NavBtnHome.Classes.Remove("btn-active");
        // All four buttons are cleared first, so at most one button is highlighted after each page
        // change.
        NavBtnLogin.Classes.Remove("btn-active");
        NavBtnServer.Classes.Remove("btn-active");
        NavBtnVip.Classes.Remove("btn-active");

        // Pages that highlight the login/account button.
        List<PageName> accountPages = [
            PageName.Register,
            PageName.Login,
            PageName.Profile,
            PageName.Settings,
            PageName.Routing,
            PageName.Language,
            PageName.Region,
            PageName.Email,
            PageName.Account,
            PageName.Device,
            PageName.ConnectionMode,
            PageName.ConnectivityCheck
        ];


        // 根据当前页面设置高亮
        switch (page)
        {
            // No current page counts as home.
            case null:
                NavBtnHome.Classes.Add("btn-active");
                break;
            case PageName.Server:
                NavBtnServer.Classes.Add("btn-active");
                break;
            case PageName.Purchase:
            case PageName.Voucher:
                NavBtnVip.Classes.Add("btn-active");
                break;
            default:
                // The page is non-null here because null is handled above. A page in none of the
                // groups leaves every button unhighlighted.
                if(accountPages.Contains(page.Value))
                {
                    NavBtnLogin.Classes.Add("btn-active");
                }
                break;
        }
    }

    // Objective-C Runtime Interop
    [DllImport(objcLib, EntryPoint = "objc_getClass")]
    private static extern nint objc_getClass(string className);

    [DllImport(objcLib, EntryPoint = "sel_registerName")]
    private static extern nint sel_registerName(string selectorName);

    /// <summary>
    /// Two overloads bind the same objc_msgSend entry: one returns a pointer with no argument, and
    /// one passes a single int.
    /// </summary>
    [DllImport(objcLib, EntryPoint = "objc_msgSend")]
    private static extern nint objc_msgSend(nint receiver, nint selector);

    [DllImport(objcLib, EntryPoint = "objc_msgSend")]
    private static extern void objc_msgSend(nint receiver, nint selector, int arg);

    // NSApplicationActivationPolicy 枚举
    private enum NSApplicationActivationPolicy : int
    {
        /// <summary>
        /// The values match AppKit's NSApplicationActivationPolicy.
        /// </summary>
        Regular = 0,    // 普通应用（显示 Dock 图标）
        Accessory = 1, // 辅助应用（不显示 Dock 图标）
        Prohibited = 2 // 禁止活动（几乎不会用到）
    }

    // 隐藏 Dock 图标
    public static void HideDockIcon()
    {
        // 获取 NSApplication 类
        var nsAppClass = objc_getClass("NSApplication");
        // Resolves the selector and sends it to the class to get the shared application instance.
        var sharedAppSelector = sel_registerName("sharedApplication");
        var sharedAppInstance = objc_msgSend(nsAppClass, sharedAppSelector); // [NSApplication sharedApplication]

        // 调用 [NSApp setActivationPolicy:NSApplicationActivationPolicyAccessory]
        var setActivationPolicySelector = sel_registerName("setActivationPolicy:");
        // The Accessory policy removes the Dock icon while the application keeps running.
        objc_msgSend(sharedAppInstance, setActivationPolicySelector, (int)NSApplicationActivationPolicy.Accessory);
    }

    /// <summary>
    /// Mirrors HideDockIcon, using the Regular policy so the Dock icon reappears.
    /// </summary>
    public static void ShowDockIcon()
    {
        // 获取 NSApplication 类
        var nsAppClass = objc_getClass("NSApplication");
        var sharedAppSelector = sel_registerName("sharedApplication");
        var sharedAppInstance = objc_msgSend(nsAppClass, sharedAppSelector); // [NSApplication sharedApplication]

        // 调用 [NSApp setActivationPolicy:NSApplicationActivationPolicyRegular]
        var setActivationPolicySelector = sel_registerName("setActivationPolicy:");
        objc_msgSend(sharedAppInstance, setActivationPolicySelector, (int)NSApplicationActivationPolicy.Regular);
    }
}
