using Avalonia.Controls;
using Xunit;
using Avalonia.Headless.XUnit;
using Avalonia.VisualTree;
using IxreZo.Core.Services.DeveloperMode;
using IxreZo.Desktop.Enums;
using IxreZo.Desktop.ViewModels;
using IxreZo.Desktop.Views;
using static IxreZo.Desktop.Tests.TestApp;

namespace IxreZo.Desktop.Tests;

public class DeveloperModeWindowTests
{
    private static async Task<(DeveloperModeWindow, DeveloperModeViewModel)> OpenAsync()
    {
        var owner = (Window)TopLevel.GetTopLevel(await ShowPage<AccountView>(PageName.Account));
        DeveloperModeWindow.Open(owner);
        DeveloperModeWindow window = null;
        await WaitUntil(() => (window = owner.OwnedWindows.OfType<DeveloperModeWindow>().FirstOrDefault()) != null);
        return (window, (DeveloperModeViewModel)window.DataContext);
    }

    [AvaloniaFact]
    public async Task GrpcAndAppLogs_FillAndCopyOut()
    {
        await SignUpAsync();
        var (window, vm) = await OpenAsync();
        try
        {
            Assert.NotEmpty(vm.GrpcEntries);
            Assert.NotEmpty(vm.AppLogs);
            await WaitUntil(() => window.GetVisualDescendants().OfType<TextBlock>().Any(t => t.Text == vm.FilteredGrpcEntries[0].Method));

            await vm.CopyAppLogAsync(window);
            Assert.Contains(vm.AppLogs[0].Message, await window.Clipboard.GetTextAsync());
        }
        finally
        {
            window.Close();
        }
    }

    [AvaloniaFact]
    public async Task ApiUrls_ActiveMarked_PinAndHealthCheck()
    {
        await SignUpAsync();
        var (window, vm) = await OpenAsync();
        try
        {
            var active = Assert.Single(vm.ApiUrls, u => u.IsActive);
            Assert.Equal(Store.PublicUrl, active.Url);

            vm.SelectedApiUrl = active;
            Assert.Equal(Store.PublicUrl, DeveloperModeStore.GrpcUrlOverride);
            vm.TestApiCall.Execute().Subscribe();
            await WaitUntil(() => vm.ApiUrlStatusText.StartsWith("OK"));
        }
        finally
        {
            vm.SelectedApiUrl = vm.ApiUrls.First(u => u.Url == null);
            window.Close();
        }
    }

    [AvaloniaFact]
    public async Task DeviceInfoAndRuleSets_Listed()
    {
        await SignUpAsync();
        var (window, vm) = await OpenAsync();
        try
        {
            await WaitUntil(() => vm.FilteredDeviceInfoItems.Any(i => !i.IsSection) && vm.RuleSetStatusText != "Scanning...");
            Assert.Contains(vm.FilteredDeviceInfoItems, i => i.IsSection);
        }
        finally
        {
            window.Close();
        }
    }
}
