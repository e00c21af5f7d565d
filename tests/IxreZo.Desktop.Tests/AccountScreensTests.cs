/*
 * Headless UI tests of the signed-in account screens, run against the backend's Store. They cover
 * Profile with copy and sign-out, the VIP badges along a sign-out path, the session check, tray
 * exit, and the Account, Devices, Refer friends and VIP duration pages. Each test signs up a new
 * user with SignUpAsync and opens a page with ShowPage. Because pages load asynchronously, each
 * test then waits with WaitUntil or WaitFor for the view model or the visual tree to settle.
 * Changes written straight into Store accounts are followed by CheckSessionAsync so that the app
 * reads them again.
 */
using Avalonia.Controls;
using Xunit;
using Avalonia.Headless;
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
        // SignUpAsync returns the new user's id, which Profile shows and copies.
        var userId = await SignUpAsync();
        // The session token is read now because it is needed after sign-out, to check that the
        // backend ended the session.
        var token = Get<IStateManager>().UserState.User.ExternalToken;
        var view = await ShowPage<ProfileView>(PageName.Profile);
        var vm = (ProfileViewModel)view.DataContext;
        // The window's account button leads a signed-in user to this page.
        Get<IWindowState>().SetCurrentPage(PageName.Server);
        Get<MainWindowViewModel>().GoToLogin();
        Assert.Equal(PageName.Profile, Get<IWindowState>().CurrentPage);

        // The texts are read from the rendered tree, so this waits until binding has placed both
        // the user id and the version text on screen.
        await WaitUntil(() => view.GetVisualDescendants().OfType<TextBlock>().Select(t => t.Text).ToList() is var texts
            && texts.Contains(userId) && texts.Contains(vm.LiteText));
        Assert.Contains(Get<IStateManager>().AppState.Version, vm.LiteText);

        // The copy handler is given the page's window, and that window's clipboard is then read
        // back.
        await vm.OnCopyClicked(TopLevel.GetTopLevel(view) as Window);
        Assert.Equal(userId, await TopLevel.GetTopLevel(view).Clipboard.GetTextAsync());

        await vm.OnSignOutClicked();
        Assert.Equal(PageName.Login, Get<IWindowState>().CurrentPage);
        // Sign-out must also end the session on the backend, so the token is gone from
        // Store.Sessions.
        Assert.False(Store.Sessions.ContainsKey(token));
    }
}

public class VipBadgeTests
{
    /// <summary>
    /// Returns the visible SVG icons whose path contains the given fragment. "lightning-" matches
    /// every latency mark, while a full file name matches one variant only.
    /// </summary>
    private static IEnumerable<Avalonia.Svg.Skia.Svg> Icons(TopLevel window, string file) => window.GetVisualDescendants()
        .OfType<Avalonia.Svg.Skia.Svg>().Where(s => s.Path?.Contains(file) == true && s.IsEffectivelyVisible);

    /// <summary>
    /// A VIP user's way to signing out with frames rendered at each step: the server list (its
    /// latency marks swap once measured), Profile (the title bar's and the page's VIP badges), then
    /// Sign out (the badges hide, Login shows). The app keeps drawing.
    /// </summary>
    [AvaloniaFact]
    public async Task SignOutAsVip_FromTheServerListThroughProfile_WithFramesRendered()
    {
        var userId = await SignUpAsync();
        // The account is made VIP for one day directly in Store, under the lock on Store;
        // CheckSessionAsync then pulls the new user type into the app.
        lock (Store) { Store.Accounts[userId].UserType = "VIP"; Store.Accounts[userId].ExpireTime = Backend.Store.Now() + 86400; }
        await Get<IAuthManager>().CheckSessionAsync("0");
        try
        {
            var window = TopLevel.GetTopLevel(await ShowPage<ServerView>(PageName.Server));
            // First waits for any latency mark, then for every bad mark to be replaced by a good
            // one once latency is measured; a render tick is forced after each step so a frame is
            // drawn with the new state.
            await WaitUntil(() => Icons(window, "lightning-").Any());
            AvaloniaHeadlessPlatform.ForceRenderTimerTick();
            await WaitUntil(() => !Icons(window, "lightning-bad.svg").Any() && Icons(window, "lightning-good.svg").Any());
            AvaloniaHeadlessPlatform.ForceRenderTimerTick();

            var profile = await ShowPage<ProfileView>(PageName.Profile);
            await WaitUntil(() => Icons(window, "VPN-vip.svg").Count() == 2);
            AvaloniaHeadlessPlatform.ForceRenderTimerTick();

            await ((ProfileViewModel)profile.DataContext).OnSignOutClicked();
            // Sign-out is complete when a LoginView is in the tree and the main window's icon is
            // hidden.
            await WaitUntil(() => window.GetVisualDescendants().OfType<LoginView>().Any() && !Get<MainWindowViewModel>().IsIconVisible);
            AvaloniaHeadlessPlatform.ForceRenderTimerTick();
            Assert.Empty(Icons(window, "VPN-vip.svg"));
        }
        finally
        {
            // Showing the server page starts a connection, so the engine is stopped even when an
            // assertion fails.
            await StopEngineAsync();
        }
    }
}

public class SessionCheckTests
{
    [AvaloniaFact]
    public async Task SessionEndedOnTheBackend_IsSignedOutToLogin_WithinTheCheckInterval()
    {
        await SignUpAsync();
        var token = Get<IStateManager>().UserState.User.ExternalToken;
        await ShowPage<ProfileView>(PageName.Profile);

        // Removing the token on the backend ends the session without telling the app, which must
        // find this out on its own.
        lock (Store) Store.Sessions.Remove(token);

        // Waits up to 70 seconds, long enough for the app's periodic session check to run and sign
        // the user out.
        Assert.True(await WaitFor(() => Get<IWindowState>().CurrentPage == PageName.Login, 70000));
        Assert.False(Get<IStateManager>().UserState.IsAuthenticated);
    }
}

public class TrayTests
{
    [AvaloniaFact]
    public async Task TrayExit_RestoresTheWindow_AndAsksBeforeExiting()
    {
        var view = await ShowPage<LoginView>(PageName.Login);
        Get<IWindowState>().IsMinimizedToTray = true;

        // Exit from the tray must first bring the window back out of the tray, then show the exit
        // confirmation dialog instead of quitting.
        Get<AppViewModel>().OnTrayExitClick();

        Assert.False(Get<IWindowState>().IsMinimizedToTray);
        await WaitUntil(() => TopLevel.GetTopLevel(view).GetVisualDescendants().OfType<Views.Dialogs.ExitDialogView>().Any());
    }
}

public class AccountPagesTests
{
    [AvaloniaFact]
    public async Task Account_EmailStateAndDeviceCount_VerifyEmailRequestsLinkAndShowsVerified()
    {
        var userId = await SignUpAsync();
        var account = (AccountViewModel)(await ShowPage<AccountView>(PageName.Account)).DataContext;
        // A fresh account has one device, this one, and an unverified email, so IsEnabledVerify
        // starts false.
        await WaitUntil(() => account.CountOfDevice == 1);
        Assert.False(account.IsEnabledVerify);

        var verify = (ViewModels.Pages.Account.VerifyEmailViewModel)(await ShowPage<Views.Pages.Account.VerifyEmailView>(PageName.Email)).DataContext;
        // An invalid address must not create a verify link. A valid one creates exactly one link
        // for this user, and its key is the code.
        verify.Email = "not-an-address";
        await verify.OnSendClicked();
        Assert.DoesNotContain(Store.VerifyLinks.Values, v => v.UserId == userId);
        verify.Email = "me@example.test";
        await verify.OnSendClicked();
        var code = Store.VerifyLinks.Single(v => v.Value.UserId == userId).Key;

        // Verifying the code on the backend and checking the session again lets a reopened Account
        // page show the address as verified.
        Assert.True(Store.VerifyEmail(code));
        await Get<IAuthManager>().CheckSessionAsync("0");
        account = (AccountViewModel)(await ShowPage<AccountView>(PageName.Account)).DataContext;
        await WaitUntil(() => account.IsEnabledVerify);
        Assert.Contains("me@example.test", account.EmailView);
    }

    [AvaloniaFact]
    public async Task Devices_ListMarksCurrent_UnbindAnotherThroughDialog()
    {
        var userId = await SignUpAsync();
        // A second device is added straight into the account, so the list has one current device
        // and one other.
        Store.Accounts[userId].Devices["other-device"] = new Backend.DeviceRecord { Id = "other-device", Name = "Phone", Os = "Android" };
        var view = await ShowPage<Views.Pages.Account.DeviceView>(PageName.Device);
        var vm = (ViewModels.Pages.Account.DeviceViewModel)view.DataContext;
        await WaitUntil(() => vm.Devices.Count == 2);
        Assert.Single(vm.Devices, d => d.IsCurrentDevice);
        Assert.Contains("3", vm.DeviceSupportLimitText);

        var other = vm.Devices.Single(d => !d.IsCurrentDevice);
        // The unbind call is started without awaiting, because it waits on its dialog. The dialog
        // is found in the window and confirmed, and only then does the call complete.
        var closed = vm.OpenUnBindDialogAsync(other);
        Views.Dialogs.UnBindDeviceDialogView dialog = null;
        await WaitUntil(() => (dialog = TopLevel.GetTopLevel(view).GetVisualDescendants().OfType<Views.Dialogs.UnBindDeviceDialogView>().FirstOrDefault()) != null);
        dialog.OnConfirmClick(null, null);
        await closed;

        // After confirming, the list reloads with a single device and the backend no longer holds
        // the other one.
        await WaitUntil(() => vm.Devices.Count == 1);
        Assert.False(Store.Accounts[userId].Devices.ContainsKey("other-device"));
    }

    [AvaloniaFact]
    public async Task ReferFriends_CodeQrCountsAndCopies()
    {
        var userId = await SignUpAsync();
        // Two referrals are set in Store; the page must show that count once its QR code is ready.
        Store.Accounts[userId].ReferralCount = 2;
        var view = await ShowPage<Views.Pages.Account.ReferFriendsView>(PageName.ReferFriends);
        var vm = (ViewModels.Pages.Account.ReferFriendsViewModel)view.DataContext;
        await WaitUntil(() => vm.QrCodeBitmap != null && vm.FriendsRegistered == 2);
        Assert.Equal(userId, vm.ReferralCode);
        Assert.Contains($"{Store.PublicUrl}/share/", vm.GetShareMessage());
        Assert.Contains("?id=" + userId, vm.GetShareMessage());
        // The shown QR image, read back as pixels, decodes to the sharing URL the backend served.
        var png = new MemoryStream();
        vm.QrCodeBitmap.Save(png);
        // The saved PNG is decoded and converted to BGRA so that ZXing's luminance source can read
        // its bytes in that layout.
        var pixels = SkiaSharp.SKBitmap.Decode(png.ToArray()).Copy(SkiaSharp.SKColorType.Bgra8888);
        var qr = new ZXing.QrCode.QRCodeReader().decode(new ZXing.BinaryBitmap(new ZXing.Common.HybridBinarizer(
            new ZXing.RGBLuminanceSource(pixels.Bytes, pixels.Width, pixels.Height, ZXing.RGBLuminanceSource.BitmapFormat.BGRA32))));
        Assert.Equal($"{Store.PublicUrl}/share/EvlaLor?id={userId}", qr.Text);

        var window = (Window)TopLevel.GetTopLevel(view);
        await vm.CopyReferralCodeAsync(window);
        // Both copy actions write to the window's clipboard, which is read back after each one.
        Assert.Equal(userId, await window.Clipboard.GetTextAsync());
        await vm.CopyShareMessageAsync(window);
        Assert.Equal(vm.GetShareMessage(), await window.Clipboard.GetTextAsync());
    }

    [AvaloniaFact]
    public async Task VipDuration_TimeLeft_Expired_ExtendOpensPurchase()
    {
        var userId = await SignUpAsync();
        var vm = Get<ViewModels.Common.VipDuration.VipDurationViewModel>();
        var control = new Views.Common.VipDuration.VipDuration { DataContext = vm };
        // VipDuration is a control, not a page, so it is hosted in its own shown window to be laid
        // out and rendered.
        new Window { Content = control }.Show();

        // Expiry is set to 2 days, 3 hours and 10 minutes from now, so after the session check the
        // first counter reads 02 and the second reads 03.
        Store.Accounts[userId].ExpireTime = Backend.Store.Now() + 2 * 86400 + 3 * 3600 + 600;
        await Get<IAuthManager>().CheckSessionAsync("0");
        await WaitUntil(() => vm.FirstVipDurationCounter.DisplayValue == "02" && vm.SecondVipDurationCounter.DisplayValue == "03");
        Assert.False(vm.ShowExpiredView);
        await WaitUntil(() => control.GetVisualDescendants().OfType<TextBlock>().Any(t => t.Text == "02"));

        // An expiry one minute in the past switches the control to its expired view, whose action
        // opens the Purchase page.
        Store.Accounts[userId].ExpireTime = Backend.Store.Now() - 60;
        await Get<IAuthManager>().CheckSessionAsync("0");
        await WaitUntil(() => vm.ShowExpiredView);
        vm.OnOpenPurchasePage();
        Assert.Equal(PageName.Purchase, Get<IWindowState>().CurrentPage);
    }
}
