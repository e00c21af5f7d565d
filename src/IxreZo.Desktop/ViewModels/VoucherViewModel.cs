/*
 * Voucher picker page used by the purchase flow. On construction it copies the purchase view
 * model's selected voucher and starts, without awaiting, a load of the user's own and the public
 * vouchers. The loaded vouchers are sorted into three lists: to use, to claim and invalid.
 * Selecting or using an applicable voucher sets SelectedVoucher, whose setter pushes selection
 * notifications to every item. Confirming hands the choice back to the purchase view model and
 * leaves the page, while claiming a public voucher calls the promotion service, reloads, and
 * refreshes the connect view model's unclaimed count.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reactive;
using System.Reactive.Linq;
using System.Threading.Tasks;
using Avalonia.Controls.Notifications;
using Avalonia.Threading;
using ReactiveUI;
using Evlalor.Types;
using IxreZo.Core.Enums;
using IxreZo.Core.Helpers;
using IxreZo.Core.Managers;
using IxreZo.Core.Models.Data;
using IxreZo.Core.Services;
using IxreZo.Desktop.Enums;
using IxreZo.Desktop.Localizations;
using IxreZo.Desktop.Services;
using IxreZo.Desktop.States;
using System.Windows.Input;
using IxreZo.Desktop.ViewModels;

namespace IxreZo.Desktop.ViewModels
{
    public class VoucherViewModel : AuthenticatedPageViewModel
    {
        #region 属性和字段

        public PurchaseViewModel PurchaseViewModel { get; }

        public ObservableCollection<VoucherItemViewModel> VouchersToClaim { get; } = new();
        public ObservableCollection<VoucherItemViewModel> VouchersToUse { get; } = new();
        public ObservableCollection<VoucherItemViewModel> VouchersInvalid { get; } = new();

        /// <summary>
        /// Set for the whole of a load. A load started while this is true returns at once.
        /// </summary>
        private bool _isLoading;

        public bool IsLoading
        {
            get => _isLoading;
            set => this.RaiseAndSetIfChanged(ref _isLoading, value);
        }

        // 用于其他功能的命令
        public ICommand ClaimVoucherCommand { get; }
        public ICommand UseVoucherCommand { get; }
        public ICommand SelectVoucherCommand { get; }
        public ICommand GoBackCommand { get; }
        public ICommand ConfirmCommand { get; }

        // --- 选择逻辑 ---
        private Voucher? _selectedVoucher;

        public Voucher? SelectedVoucher
        {
            get => _selectedVoucher;
            set
            {
                // The setter refreshes every item's selection flags even when the value is
                // unchanged, because items compute IsSelected from this property and cannot
                // observe it themselves.
                this.RaiseAndSetIfChanged(ref _selectedVoucher, value);
                UpdateSelectionStates();
            }
        }

        #endregion 属性和字段

        #region 构造函数

        private readonly IPromotionService _promotionService;
        private readonly INotificationService _notificationService;
        private readonly PurchaseViewModel _purchaseViewModel;
        private readonly ConnectViewModel _connectViewModel;

        public VoucherViewModel(
            IStateManager stateManager,
            IWindowState windowState,
            IPromotionService promotionService,
            INotificationService notificationService,
            PurchaseViewModel purchaseViewModel,
            ConnectViewModel connectViewModel
        )
            : base(PageName.Voucher, stateManager, windowState)
        {
            _promotionService = promotionService;
            _notificationService = notificationService;
            _purchaseViewModel = purchaseViewModel;
            _connectViewModel = connectViewModel;
            PurchaseViewModel = purchaseViewModel;

            // 初始化所有命令
            ClaimVoucherCommand = ReactiveCommand.CreateFromTask<Voucher>(ClaimVoucherAsync);
            // The claim command takes the voucher model. The use and select commands take the item
            // view model and check its Applicable flag.
            UseVoucherCommand = ReactiveCommand.Create<VoucherItemViewModel>(UseVoucher);
            SelectVoucherCommand = ReactiveCommand.Create<VoucherItemViewModel>(SelectVoucher);
            GoBackCommand = ReactiveCommand.Create(GoBack);
            ConfirmCommand = ReactiveCommand.Create(ConfirmSelection);

            // 从父级 ViewModel 同步当前选中状态
            SelectedVoucher = _purchaseViewModel.SelectedVoucher;

            // 加载真实优惠券
            _ = LoadVouchersAsync();
        }

        /// <summary>
        /// A null selection passes the check and is handed to the purchase view model as null. A
        /// selected voucher marked not applicable keeps the user on this page with a warning.
        /// Applicable here is the flag that the item view model wrote onto the voucher.
        /// </summary>
        private void ConfirmSelection()
        {
            if (SelectedVoucher != null && !SelectedVoucher.Applicable)
            {
                _notificationService.Notify(
                    "VoucherNotApplicable_Text",
                    NotificationType.Warning
                );
                return;
            }

            _purchaseViewModel.SelectVoucher(SelectedVoucher);
            GoBack();
        }

        /// <summary>
        /// Pops twice: the first pop is taken to be this page's own entry and the second the page
        /// to return to. With fewer than two entries it falls back to the server page.
        /// </summary>
        private void GoBack()
        {
            if (WindowState.PageHistory.Count > 1)
            {
                WindowState.PageHistory.Pop();
                var previousPage = WindowState.PageHistory.Pop();
                WindowState.SetCurrentPage(previousPage);
            }
            else
            {
                WindowState.SetCurrentPage(PageName.Server);
            }
        }


        /// <summary>
        /// Rebuilds all three lists from two promotion requests made one after the other, each with
        /// a 10-second timeout. Any exception is logged and not rethrown, and IsLoading is cleared
        /// in finally so later loads can run.
        /// </summary>
        private async Task LoadVouchersAsync()
        {
            if (IsLoading)
                return;
            IsLoading = true;
            try
            {
                // Only en_US maps to "en"; every other language requests "zhs".
                var language = StateManager.SettingState.Language switch
                {
                    LanguageEnum.zh_Hans => "zhs",
                    LanguageEnum.en_US => "en",
                    _ => "zhs",
                };
                // With no signed-in user, both requests are sent with an empty token.
                var token = StateManager.UserState.User?.ExternalToken ?? string.Empty;

                // 1. 获取专属优惠券
                var userPromotionsResult = await _promotionService.GetUserPromotionsAsync(
                    token,
                    promoteType: 0,
                    timeoutSeconds: 10
                );

                // 2. 获取公共优惠券
                var commonPromotionsResult = await _promotionService.GetPromotionsAsync(
                    token,
                    language,
                    promoteType: 0,
                    timeoutSeconds: 10
                );

                // 3. 合并数据
                await Dispatcher.UIThread.InvokeAsync(() =>
                {
                    // The lists are cleared and refilled on the UI thread because they are
                    // observable collections. The new items are first built in local lists and
                    // added at the end.
                    VouchersToClaim.Clear();
                    VouchersToUse.Clear();
                    VouchersInvalid.Clear();

                    var allVouchersModel = new List<Voucher>();
                    var heldPromoIds = new HashSet<int>();

                    // 处理专属优惠券
                    if (userPromotionsResult.Success && userPromotionsResult.Data != null)
                    {
                        // A failed or empty result adds nothing, so one request can fail while the
                        // other still fills the lists.
                        var userVouchers = userPromotionsResult
                            .Data.Select(p => new Voucher(p, language))
                            .ToList();
                        allVouchersModel.AddRange(userVouchers);

                        foreach (var v in userVouchers)
                        {
                            // Collects the ids of promotions the user already holds. An Available
                            // user voucher with code "P42" records 42, while a code that is "P"
                            // alone, has a non-numeric rest, or does not start with "P" records
                            // nothing.
                            if (
                                v.Status == InternalVoucherStatus.Available
                                && !string.IsNullOrEmpty(v.PromoCode)
                                && v.PromoCode.StartsWith("P")
                                && int.TryParse(v.PromoCode.Substring(1), out int promoId)
                            )
                            {
                                heldPromoIds.Add(promoId);
                            }
                        }
                    }

                    // 处理公共优惠券
                    if (commonPromotionsResult.Success && commonPromotionsResult.Data != null)
                    {
                        foreach (var p in commonPromotionsResult.Data)
                        {
                            var v = new Voucher(p, language);
                            // A public promotion whose id was recorded above, such as 42, becomes
                            // Claimed. Public promotions with a null id are kept unchanged.
                            if (v.Id != null && heldPromoIds.Contains(v.Id.Value))
                            {
                                v.Status = InternalVoucherStatus.Claimed;
                            }
                            allVouchersModel.Add(v);
                        }
                    }

                    var toUse = new List<VoucherItemViewModel>();
                    var toClaim = new List<VoucherItemViewModel>();
                    var invalid = new List<VoucherItemViewModel>();

                    foreach (var voucherModel in allVouchersModel)
                    {
                        var itemVM = new VoucherItemViewModel(
                            voucherModel,
                            this,
                            _purchaseViewModel.SelectedProduct?.Product
                        );

                        // Sorting depends on status alone. Available goes to use, CommonAvailable
                        // to claim, and Used or Expired to invalid; any other status, including
                        // Claimed, is left out of every list.
                        if (voucherModel.Status == InternalVoucherStatus.Available)
                        {
                            toUse.Add(itemVM);
                        }
                        else if (voucherModel.Status == InternalVoucherStatus.CommonAvailable)
                        {
                            toClaim.Add(itemVM);
                        }
                        else if (
                            voucherModel.Status is InternalVoucherStatus.Used or InternalVoucherStatus.Expired
                        )
                        {
                            invalid.Add(itemVM);
                        }
                    }

                    foreach (var vm in toUse)
                        VouchersToUse.Add(vm);
                    // Only the claim list is reordered, with the largest voucher amount first. The
                    // other two keep the order in which vouchers were gathered, user vouchers
                    // before public ones.
                    foreach (var vm in toClaim.OrderByDescending(x => x.Voucher.VoucherAmount))
                        VouchersToClaim.Add(vm);
                    foreach (var vm in invalid)
                        VouchersInvalid.Add(vm);

                    // Raises the selection flags on the new items so the view reflects the current
                    // SelectedVoucher.
                    UpdateSelectionStates();
                });
            }
            catch (Exception ex)
            {
                LogHelper.Error($"Failed to load vouchers: {ex}", nameof(LoadVouchersAsync));
            }
            finally
            {
                IsLoading = false;
            }
        }

        private async Task ClaimVoucherAsync(Voucher voucher)
        {
            // Only CommonAvailable vouchers are claimed; null or any other status returns without
            // a request. A voucher with no id is sent as id 0.
            if (voucher == null || voucher.Status != InternalVoucherStatus.CommonAvailable)
                return;
            try
            {
                var deviceId = StateManager.AppState.DeviceId ?? string.Empty;
                var token = StateManager.UserState.User?.ExternalToken ?? string.Empty;
                var result = await _promotionService.ClaimPromotionAsync(
                    deviceId,
                    token,
                    voucher.Id.GetValueOrDefault(),
                    10
                );
                if (result.Success)
                {
                    _notificationService.Notify(
                        IxreZo.Desktop.Assets.Localizations.Resources.VoucherClaimSuccess_Text,
                        NotificationType.Success
                    );
                    // Reloads so the claimed voucher moves to its new list. If a load is already
                    // running, this call returns at once and the lists keep that load's result.
                    await LoadVouchersAsync();
                    // The unclaimed count refresh starts on the thread pool and is not awaited, so
                    // its completion and errors are not observed here.
                    _ = Task.Run(() => _connectViewModel.UpdateUnclaimedVoucherCountCommand.Execute().Subscribe());
                }
                else
                {
                    _notificationService.Notify(
                        IxreZo.Desktop.Assets.Localizations.Resources.VoucherClaimFailedRetry_Text,
                        NotificationType.Error
                    );
                }
            }
            catch (Exception ex)
            {
                // Errors from the claim request are logged only; the user gets no notification on
                // this path.
                LogHelper.Error($"Failed to claim voucher: {ex}", nameof(ClaimVoucherAsync));
            }
        }

        /// <summary>
        /// Selects and confirms in one step. Null or not-applicable items are ignored here, so the
        /// warning in ConfirmSelection is not reached from this path.
        /// </summary>
        private void UseVoucher(VoucherItemViewModel? vm)
        {
            if (vm == null || !vm.Applicable)
                return;
            SelectedVoucher = vm.Voucher;
            ConfirmSelection();
        }

        /// <summary>
        /// Works as a toggle: choosing the voucher that is already selected, matched by id, clears
        /// the selection, and any other applicable voucher replaces it.
        /// </summary>
        private void SelectVoucher(VoucherItemViewModel? vm)
        {
            if (vm == null || !vm.Applicable)
                return;
            if (SelectedVoucher?.Id == vm.Voucher.Id)
            {
                SelectedVoucher = null;
            }
            else
            {
                SelectedVoucher = vm.Voucher;
            }
        }

        /// <summary>
        /// Raises IsSelected and IsUnselected on every item in all three lists. Each item
        /// recomputes the values itself from SelectedVoucher.
        /// </summary>
        private void UpdateSelectionStates()
        {
            foreach (var vm in VouchersToUse)
            {
                vm.RaisePropertyChanged(nameof(VoucherItemViewModel.IsSelected));
                vm.RaisePropertyChanged(nameof(VoucherItemViewModel.IsUnselected));
            }
            foreach (var vm in VouchersToClaim)
            {
                vm.RaisePropertyChanged(nameof(VoucherItemViewModel.IsSelected));
                vm.RaisePropertyChanged(nameof(VoucherItemViewModel.IsUnselected));
            }
            foreach (var vm in VouchersInvalid)
            {
                vm.RaisePropertyChanged(nameof(VoucherItemViewModel.IsSelected));
                vm.RaisePropertyChanged(nameof(VoucherItemViewModel.IsUnselected));
            }
        }

        #endregion 构造函数
    }
}
