/*
 * Starts the desktop app after making sure only one copy runs and, on Windows, that it runs
 * elevated. On macOS, Main first exits when the app is launched from a mounted volume or a
 * temporary folder outside Applications. It then looks for another process with the same name. On
 * Windows, a named wait handle keyed by the MD5 of the executable path detects an earlier copy,
 * which is signalled to bring its window forward. On every platform, a named pipe message is sent
 * to a running copy. A background listener waits on the shared handle and restores the main window
 * on the UI thread.
 */
using System.Diagnostics;
using System.IO.Pipes;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.ApplicationLifetimes;
using Avalonia.ReactiveUI;
using IxreZo.Core.States;

namespace IxreZo.Desktop;

internal class Program
{
    /// <summary>
    /// Win32 imports that restore and focus a window by its native handle, whether it belongs to
    /// another process or to this one.
    /// </summary>
    [DllImport("user32.dll", EntryPoint = "ShowWindow")]
  private static extern bool ShowWindow(IntPtr hWnd, int cmdShow);

   [DllImport("user32.dll")]
  private static extern bool SetForegroundWindow(IntPtr hWnd);

     /// <summary>
     /// Named event shared by every copy started from the same executable path: a later copy sets
     /// it and ListenForSignals waits on it. It is assigned only on Windows.
     /// </summary>
     public static EventWaitHandle ProgramStarted;

    [STAThread]
    public static void Main(string[] args)
    {
        // A path under /Volumes/ or /private/var/folders/ that does not contain /Applications
        // exits silently with code 0 before anything else runs.
        if (OperatingSystem.IsMacOS())
        {
            var path = Process.GetCurrentProcess().MainModule?.FileName;
            if (path != null)
            {
                if (path.StartsWith("/Volumes/") || path.StartsWith("/private/var/folders/"))
                {
                    if (!path.Contains("/Applications"))
                    {
                        Environment.Exit(0);
                    }
                }
            }
        }

        var currentProcess = Process.GetCurrentProcess();
        // Found before the platform branch and reused by both the Windows and non-Windows paths.
        var anotherInstance =
            Process.GetProcesses().FirstOrDefault(p => p.ProcessName == currentProcess.ProcessName && p.Id != currentProcess.Id);


        if (OperatingSystem.IsWindows())
        {
            // The event name is the lowercase hex MD5 of the executable path, so copies from
            // different install folders get different events.
            var md5 = GetMd5(Environment.ProcessPath??Process.GetCurrentProcess().MainModule?.FileName ?? string.Empty);
            // createdNew is false when another process already created an event with this name,
            // which is how a running copy is detected here.
            ProgramStarted = new EventWaitHandle(false, EventResetMode.AutoReset, md5, out var createdNew);

              // The elevated copy launched by RestartAsAdmin passes this flag, so it skips the
              // duplicate checks (its parent may still hold the event) and does not try to restart
              // again.
              var isAdminRestart=args.Contains("--adminrestart");


            if (!isAdminRestart)
            {
                // Avoid duplicated running
                if (!createdNew)
                {
                    // Wakes the running copy's ListenForSignals loop; an AutoReset event releases
                    // one waiter and then resets.
                    ProgramStarted.Set();
                    Environment.Exit(0);
                    return;
                }

                if (anotherInstance != null)
                {
                    // The pipe name is the entry assembly name plus "Pipe", and Connect succeeds
                    // only if the running copy listens under that same name.
                    var pipeName = (Assembly.GetEntryAssembly()?.GetName().Name ?? string.Empty) + "Pipe";
                    using var client = new NamedPipeClientStream(".", pipeName, PipeDirection.Out);
                    try
                    {
                        // A process of the same name that doesn't answer on the pipe within a few
                        // seconds is not a running copy, so this copy starts.
                        client.Connect(3000);
                        var buffer = Encoding.UTF8.GetBytes("SHOW_WINDOW");
                        client.Write(buffer, 0, buffer.Length);
                        client.Close();

                        // Both ShowWindow calls act on the other process's main window handle
                        // directly, in addition to the pipe message.
                        ShowWindow(anotherInstance.MainWindowHandle, 6);
                        ShowWindow(anotherInstance.MainWindowHandle, 1);
                
                        return;
                    }
                    catch (TimeoutException)
                    {
                    }
                }
            }

            // An unelevated first copy relaunches itself elevated and returns either way; if the
            // relaunch fails, the error is only written to the console.
            if (!isAdminRestart && !IsRunningAsAdministrator())
            {
                try
                {
                    RestartAsAdmin();
                }
                catch (Exception ex)
                {
                    Console.WriteLine("Failed to restart as admin: " + ex.Message);
                }

                return;
            }
            else
            {
                // Reached by an elevated first start or by the --adminrestart copy, and TUN is
                // turned on only when the process really is elevated.
                if (IsRunningAsAdministrator())
                {
                    AppState.IsTunEnabled = true;
                }
                // Marked as a background thread so the endless wait loop does not keep the process
                // alive after the UI exits.
                var thread = new Thread(ListenForSignals)
                {
                    IsBackground = true
                };
                thread.Start();
            }
        }
        else
        {
            // Avoid duplicated running
            if (anotherInstance != null)
            {
                var pipeName = (Assembly.GetEntryAssembly()?.GetName().Name ?? string.Empty) + "Pipe";
                using var client = new NamedPipeClientStream(".", pipeName, PipeDirection.Out);
                try
                {
                    // A process of the same name that doesn't answer on the pipe within a few
                    // seconds is not a running copy (for example another "dotnet" host), so this
                    // copy starts.
                    client.Connect(3000);
                    var buffer = Encoding.UTF8.GetBytes("SHOW_WINDOW");
                    client.Write(buffer, 0, buffer.Length);
                    client.Close();

                    return;
                }
                catch (TimeoutException)
                {
                }
            }

            // Outside Windows no elevation check is made, and TUN is always enabled.
            AppState.IsTunEnabled = true;
        }

        BuildAvaloniaApp().StartWithClassicDesktopLifetime(args);
    }

    /// <summary>
    /// Checks the current Windows identity for the built-in Administrators role; on any other OS
    /// the result is false.
    /// </summary>
    private static bool IsRunningAsAdministrator()
    {
        if (OperatingSystem.IsWindows())
        {
            using var identity = System.Security.Principal.WindowsIdentity.GetCurrent();
            var principal = new System.Security.Principal.WindowsPrincipal(identity);
            return principal.IsInRole(System.Security.Principal.WindowsBuiltInRole.Administrator);
        }

        return false;
    }

    private static void RestartAsAdmin()
    {
        try
        {
            // Falls back to the main module path, then to an empty string, when the process path
            // is unavailable.
            string exePath = (Environment.ProcessPath?? Process.GetCurrentProcess().MainModule?.FileName) ?? "";
            // With UseShellExecute, the runas verb asks Windows for elevation through a UAC
            // prompt, and declining that prompt makes Process.Start throw.
            var startInfo = new ProcessStartInfo
            {
                FileName = exePath,
                UseShellExecute = true,
                Verb = "runas", // Yêu cầu quyền Admin
                Arguments = "--adminrestart",
                WorkingDirectory=Directory.GetCurrentDirectory()
            };

            Process.Start(startInfo);
            // The unelevated copy exits right after launching the elevated one, so only the
            // elevated copy builds the UI.
            Environment.Exit(0);
        }
        catch (Exception)
        {
            // Any failure, including a declined prompt, reaches Main as a bare Exception, and that
            // is the message Main prints.
            throw new Exception();
        }
    }

    private static void ListenForSignals()
    {
        while (true)
        {
            // Each Set from a later launch releases this wait exactly once.
            ProgramStarted.WaitOne(); // Block cho đến khi nhận tín hiệu
            // If the classic desktop lifetime does not exist yet, the signal is consumed and
            // nothing is shown.
            if (Avalonia.Application.Current?.ApplicationLifetime is IClassicDesktopStyleApplicationLifetime lifetime)
            {
                var mainWindow = lifetime.MainWindow;

                // Window members must be used on the UI thread, so all showing and activating is
                // posted to the dispatcher.
                Avalonia.Threading.Dispatcher.UIThread.Post(() =>
                {
                    // A signal that comes before the main window exists has no window to show.
                    if (mainWindow == null) return;

                    // A hidden or minimized window is put back in the taskbar, set to Normal and
                    // shown; a visible, normal window only gets Activate.
                    if (IsAppMinimizedToTray(mainWindow))
                    {
                        mainWindow.ShowInTaskbar = true;
                        mainWindow.WindowState = WindowState.Normal;
                        if (!mainWindow.IsVisible)
                        {
                            mainWindow.Show();
                        }

                        if (OperatingSystem.IsWindows())
                        {
                            var handle = mainWindow.TryGetPlatformHandle()?.Handle;

                            if (handle.HasValue && handle.Value != IntPtr.Zero)
                            {
                                ShowWindow(handle.Value, 9); // SW_RESTORE
                                SetForegroundWindow(handle.Value);
                            }
                        }
                    }

                    mainWindow.Activate();
                });
            }
        }
    }

    /// <summary>
    /// Checks the lifetime's current MainWindow rather than the argument: true when it is hidden or
    /// minimized, false when there is no lifetime or no window.
    /// </summary>
    private static bool IsAppMinimizedToTray(Window mainWindow)
    {
        if (Avalonia.Application.Current?.ApplicationLifetime is IClassicDesktopStyleApplicationLifetime lifetime)
        {
            mainWindow = lifetime.MainWindow;

            if (mainWindow == null)
            {
                return false;
            }

            if (!mainWindow.IsVisible)
            {
                // Cửa sổ đã bị ẩn khỏi taskbar
                return true;
            }

            if (mainWindow.WindowState == WindowState.Minimized)
            {
                // Cửa sổ chỉ bị thu nhỏ
                return true;
            }
        }


        return false;
    }

    /// <summary>
    /// Returns the 32-character lowercase hex MD5 of the UTF-8 bytes of str, or an empty string for
    /// null or empty input or any hashing error; each of the 16 hash bytes becomes two digits, so a
    /// byte 0x0A gives "0a".
    /// </summary>
    public static string GetMd5(string str)
    {
        if (string.IsNullOrEmpty(str))
        {
            return string.Empty;
        }

        try
        {
            // MD5.HashData trả về một MỘT MẢNG BYTE (byte[])
            var hashBytes = MD5.HashData(Encoding.UTF8.GetBytes(str));

            var hashString = new StringBuilder(32); // Bắt đầu với kích thước chính xác
                                                    // Lặp qua từng byte
            foreach (var b in hashBytes)
            {
                // "x2" là định dạng "hexadecimal" viết THƯỜNG
                hashString.Append(b.ToString("x2"));
            }

            return hashString.ToString();
        }
        catch (Exception)
        {
            return string.Empty;
        }
    }

    // Avalonia configuration, don't remove; also used by visual designer.
    public static AppBuilder BuildAvaloniaApp()
    {
        var builder = AppBuilder.Configure<App>()
            .UsePlatformDetect()
            .WithInterFont()
            .LogToTrace()
            .UseReactiveUI();


        // On macOS the app appears in the Dock and keeps native menus.
        if (OperatingSystem.IsMacOS())
        {
            builder = builder.With(new MacOSPlatformOptions { ShowInDock = true, DisableNativeMenus = false });
        }

        return builder;
    }
}
