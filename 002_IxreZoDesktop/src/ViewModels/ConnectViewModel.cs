using System;
using System.Reactive;
using System.Threading.Tasks;
using ReactiveUI;
using IxreZo.Desktop.Enums;
using IxreZo.Desktop.States;

namespace IxreZo.Desktop.ViewModels;

/// <summary>
/// The home content under the routed pages, shared by the main window, the VIP duration and the
/// voucher page. So far only what those callers use; the connect button, status, banner and
/// alerts come with the connection screens.
/// </summary>
public class ConnectViewModel : ViewModelBase
{
    private readonly IWindowState _windowState;

    public ConnectViewModel(IWindowState windowState)
    {
        _windowState = windowState ?? throw new ArgumentNullException(nameof(windowState));
        UpdateUnclaimedVoucherCountCommand = ReactiveCommand.CreateFromTask(UpdateUnclaimedVoucherCountAsync);
    }

    /// <summary>
    /// Run after a voucher is claimed so the home page's count of unclaimed vouchers follows.
    /// </summary>
    public ReactiveCommand<Unit, Unit> UpdateUnclaimedVoucherCountCommand { get; }

    public void GoToPurchase() => _windowState.SetCurrentPage(PageName.Purchase);

    // The count and its display come with the connection screens' home page.
    private Task UpdateUnclaimedVoucherCountAsync() => Task.CompletedTask;
}
