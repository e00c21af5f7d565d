using Avalonia.Controls;
using Avalonia.Headless.XUnit;
using Avalonia.VisualTree;
using IxreZo.Core.Managers;
using IxreZo.Desktop.Enums;
using IxreZo.Desktop.States;
using IxreZo.Desktop.ViewModels;
using IxreZo.Desktop.Views;
using static IxreZo.Desktop.Tests.TestApp;

namespace IxreZo.Desktop.Tests;

public class AccountScreensTests
{
    [AvaloniaFact]
    public async Task Profile_ShowsVersion_CopiesUserId_SignsOutToLogin()
    {
        var userId = await SignUpAsync();
        var token = Get<IStateManager>().UserState.User.ExternalToken;
        var view = await ShowPage<ProfileView>(PageName.Profile);
        var vm = (ProfileViewModel)view.DataContext;

        var texts = view.GetVisualDescendants().OfType<TextBlock>().Select(t => t.Text).ToList();
        Assert.Contains(userId, texts);
        Assert.Contains(vm.LiteText, texts);
        Assert.Contains(Get<IStateManager>().AppState.Version, vm.LiteText);

        await vm.OnCopyClicked(TopLevel.GetTopLevel(view) as Window);
        Assert.Equal(userId, await TopLevel.GetTopLevel(view).Clipboard.GetTextAsync());

        await vm.OnSignOutClicked();
        Assert.Equal(PageName.Login, Get<IWindowState>().CurrentPage);
        Assert.False(Store.Sessions.ContainsKey(token));
    }
}
