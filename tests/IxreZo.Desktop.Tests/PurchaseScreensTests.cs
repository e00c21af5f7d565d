using Avalonia.Controls;
using Xunit;
using Avalonia.Headless.XUnit;
using Avalonia.VisualTree;
using IxreZo.Core.Managers;
using IxreZo.Desktop.Enums;
using IxreZo.Desktop.ViewModels;
using IxreZo.Desktop.Views;
using static IxreZo.Desktop.Tests.TestApp;

namespace IxreZo.Desktop.Tests;

public class PurchaseScreensTests
{
    private static async Task<(PurchaseView, PurchaseViewModel)> ShowPlansAsync()
    {
        var view = await ShowPage<PurchaseView>(PageName.Purchase);
        var vm = (PurchaseViewModel)view.DataContext;
        await WaitUntil(() => vm.Products.Count == Store.Products.Count && vm.PaymentMethods.Count > 0 && vm.SelectedProduct != null);
        return (view, vm);
    }

    [AvaloniaFact]
    public async Task Plans_PricesDiscountCountdownAndPaymentMethods()
    {
        await SignUpAsync();
        var (view, vm) = await ShowPlansAsync();

        Assert.True(vm.IsPromotion);
        Assert.InRange(vm.PromotionDays, 6, 7);
        var discounted = Assert.Single(vm.Products, p => p.IsPromotion);
        Assert.True(discounted.DiscountedAmount < discounted.OriginalAmount);
        await WaitUntil(() => view.GetVisualDescendants().OfType<TextBlock>().Select(t => t.Text).ToList() is var texts
            && texts.Contains(discounted.DiscountBadgeText) && vm.Products.All(p => texts.Contains(p.DisplayName)) && texts.Contains(vm.SelectedPaymentMethod.Title));

        // A plan sold in days is priced per day over its own days, not as if each day were a month.
        var thirtyDays = vm.Products.First(p => p.Product.Id == 1).Product.Clone();
        thirtyDays.NormalTimePeriod = new Evlalor.Types.TimePeriod { Num = 30, Period = Evlalor.Types.Period.Day };
        var daysPlan = new ProductViewModel(thirtyDays, false, "en", null);
        Assert.Equal(Math.Truncate(daysPlan.DiscountedAmount / 30 * 100) / 100, daysPlan.PricePerDay);
    }

    [AvaloniaFact]
    public async Task CreateOrder_StaysUnpaid_PaidByTheTestShowsSuccessAndRefreshesVip()
    {
        var userId = await SignUpAsync();
        var (view, vm) = await ShowPlansAsync();
        vm.SelectedProduct = vm.Products.First(p => p.Product.Id == 1);

        vm.CreateOrderCommand.Execute(null);

        await WaitUntil(() => Store.Orders.Values.Any(o => o.UserId == userId));
        var order = Store.Orders.Values.Single(o => o.UserId == userId);
        Assert.Equal(1, order.ProductId);
        // The pay URL goes to the browser (the xdg-open stand-in records it); the order stays unpaid.
        await WaitUntil(() => TestAppBuilder.OpenedUrls.Contains($"{Store.PublicUrl}/pay/{order.Id}"));
        Assert.Equal("Pending", order.State);
        Assert.False(Get<IStateManager>().UserState.User.IsVIP);

        Assert.True(Store.PayOrder(order.Id));
        DialogHostAvalonia.DialogHost host = null;
        await WaitUntil(() => (host = TopLevel.GetTopLevel(view).GetVisualDescendants().OfType<DialogHostAvalonia.DialogHost>()
            .FirstOrDefault(h => h.DialogContent is Views.Dialogs.PaymentSuccessDialogView)) != null);
        ((Views.Dialogs.PaymentSuccessDialogView)host.DialogContent).OnConfirmClick(null, null);
        await WaitUntil(() => Get<IStateManager>().UserState.User.IsVIP);
    }

    [AvaloniaFact]
    public async Task Vouchers_ClaimOnce_PickOne_OrderPriceUsesIt()
    {
        var userId = await SignUpAsync();
        var (_, purchase) = await ShowPlansAsync();
        purchase.SelectedProduct = purchase.Products.First(p => p.Product.Id == 1);
        purchase.GoToVouchersCommand.Execute(null);
        var vm = (VoucherViewModel)(await ShowPage<VoucherView>(PageName.Voucher)).DataContext;
        // The page ignores a reload while its own load runs, so the claim waits until that load is done.
        await WaitUntil(() => vm.VouchersToClaim.Count == Store.Promotions.Count && !vm.IsLoading);

        var claimable = vm.VouchersToClaim.First(v => v.Voucher.Id == 11).Voucher;
        vm.ClaimVoucherCommand.Execute(claimable);
        await WaitUntil(() => vm.VouchersToUse.Count == 1);
        vm.ClaimVoucherCommand.Execute(claimable);
        await Task.Delay(500);
        Assert.Single(Store.UserVouchers(Store.Accounts[userId]));

        var mine = vm.VouchersToUse.Single();
        Assert.True(mine.Applicable);
        vm.SelectVoucherCommand.Execute(mine);
        Assert.True(mine.IsSelected);
        vm.ConfirmCommand.Execute(null);
        await WaitUntil(() => purchase.SelectedVoucher?.Id == mine.Voucher.Id);
        Assert.True(purchase.SelectedProduct.HasVoucherApplied);
        Assert.Equal(purchase.SelectedProduct.CheckoutOriginalAmount - mine.Voucher.VoucherAmount, purchase.SelectedProduct.CheckoutDiscountedAmount, 2);

        // Back on the plans, the page counts the claimed voucher; signed out, it keeps none of the account's.
        await WaitUntil(() => purchase.AvailableVoucherCount == 1);
        await Get<IAuthManager>().LogoutAsync("0");
        await WaitUntil(() => purchase.AvailableVoucherCount == 0 && purchase.SelectedVoucher == null);
    }

    [AvaloniaFact]
    public async Task BuyViaWebPage_ShopUrlFromBackendOpensItsDialog()
    {
        await SignUpAsync();
        var view = await ShowPage<AccountView>(PageName.Account);
        var open = Get<MainWindowViewModel>().OpenPurchasePackageAsync();
        Views.Dialogs.OpenPurchasePageDialogView dialog = null;
        await WaitUntil(() => (dialog = TopLevel.GetTopLevel(view).GetVisualDescendants().OfType<Views.Dialogs.OpenPurchasePageDialogView>().FirstOrDefault()) != null);
        await WaitUntil(() => dialog.GetVisualDescendants().OfType<TextBlock>().Any(t => t.IsEffectivelyVisible && t.Text == Assets.Localizations.Resources.OpenPurchasePageTitle_Text));
        dialog.OnConfirmClick(null, null);
        await WaitUntil(() => TestAppBuilder.OpenedUrls.Any(u => u.StartsWith($"{Store.PublicUrl}/shop?lang=")));
    }
}
