/*
 * Wraps one voucher for display in the voucher list. When built, it decides once whether the
 * voucher can be applied to the product chosen in the purchase view model. That decision is
 * written to this item and also back onto the voucher itself, which the parent reads when a
 * selection is confirmed. Selection is not stored here: IsSelected compares this voucher's id with
 * the parent's selected voucher, and the parent raises the change notifications. The other
 * properties turn the voucher's end time, status, amount and currency into a header colour and
 * texts.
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
using IxreZo.Core.Managers;
using IxreZo.Core.Models.Data;
using IxreZo.Core.Services;
using IxreZo.Desktop.Enums;
using IxreZo.Desktop.Localizations;
using IxreZo.Desktop.Services;
using IxreZo.Desktop.States;
namespace IxreZo.Desktop.ViewModels
{
    /// <summary>
    /// Represents the display state for a single voucher item in the voucher list.
    /// </summary>
    public class VoucherItemViewModel : ReactiveObject
    {
        public Voucher Voucher { get; }
        public VoucherViewModel Parent { get; }

        public bool Applicable { get; }

        /// <summary>
        /// Computed on every read, so the view sees a change only when the parent raises it. A
        /// voucher that is not applicable is neither selected nor unselected.
        /// </summary>
        public bool IsSelected => Applicable && (Parent.SelectedVoucher?.Id == Voucher.Id);
        public bool IsUnselected => Applicable && !IsSelected;

        /// <summary>
        /// The expiry check runs first, so a voucher ending within the next 24 hours gets the red
        /// header even when it is not applicable. An already expired voucher, with zero or negative
        /// time left, falls through to the applicability check. For example, 5 hours left gives
        /// #CE152A, while 30 hours left on an applicable voucher gives #262261.
        /// </summary>
        public string HeaderBackground
        {
            get
            {
                // 检查距离过期的时间
                var timeRemaining = TimeSpan.FromMilliseconds(Voucher.EndTimeMs - DateTimeOffset.UtcNow.ToUnixTimeMilliseconds());

                // 如果小于24小时，直接显示红色（CE152A）
                if (timeRemaining.TotalHours <= 24 && timeRemaining.TotalHours > 0)
                {
                    return "#CE152A";
                }

                // 不满足时间条件再检查Applicable
                if (!Applicable)
                    return "#888888"; // Gray for non-applicable
                return "#262261";
            }
        }

        public VoucherItemViewModel(Voucher voucher, VoucherViewModel parent, Product currentProduct)
        {
            Voucher = voucher;
            Parent = parent;

            // Determine if it's applicable
            if (voucher.Status != InternalVoucherStatus.Available)
            {
                // Only Available vouchers can pass, so CommonAvailable, Claimed, Used and Expired
                // vouchers are never applicable. A null product also rules out every voucher.
                Applicable = Voucher.Applicable = false;
            }
            else if (currentProduct == null)
            {
                Applicable = Voucher.Applicable = false;
            }
            else
            {
                Applicable = Voucher.Applicable = voucher.VerifyProduct(currentProduct);
            }

            // BTCPAY 特殊限制：必须是 USD 才能使用折扣
            if (
                Applicable
                && parent.PurchaseViewModel?.SelectedPaymentMethod?.Method == PayMethod.Crypto
                && !voucher.OriginPriceList.Any(p =>
                    p.Currency.Equals("USD", StringComparison.OrdinalIgnoreCase)
                )
            )
            {
                // This check runs after the product check, so it can only turn an applicable
                // voucher off. When crypto is the selected payment method, a voucher with no USD
                // entry in its original price list is rejected, such as one priced only in RMB.
                Applicable = Voucher.Applicable = false;
            }
        }

        public string FormattedDiscount
        {
            get
            {
                // Any currency other than "RMB" gets a dollar sign, and the amount shows one
                // decimal. For example, 5 RMB gives "¥5.0" followed by the localized off text.
                var symbol = Voucher.VoucherCurrency == "RMB" ? "¥" : "$";
                return $"{symbol}{Voucher.VoucherAmount:F1} {IxreZo.Desktop.Assets.Localizations.Resources.VoucherOff_Text}";
            }
        }

        public string TimeRemainingText
        {
            get
            {
                // Claimed and CommonAvailable vouchers with an end time show their local end date.
                // Other vouchers, or those two without an end time, show the whole hours left when
                // fewer than 24 remain (23.9 hours shows 23). Otherwise the text is empty, which
                // also makes IsTimeRemainingVisible false.
                if (
                    Voucher.Status == InternalVoucherStatus.CommonAvailable
                    || Voucher.Status == InternalVoucherStatus.Claimed
                )
                {
                    if (Voucher.EndTimeMs > 0)
                    {
                        var endDate = DateTimeOffset.FromUnixTimeMilliseconds(Voucher.EndTimeMs).ToLocalTime();
                        return string.Format(IxreZo.Desktop.Assets.Localizations.Resources.VoucherValidTill_Text, endDate.ToString("yyyy-MM-dd"));
                    }
                }

                var timeRemaining = TimeSpan.FromMilliseconds(Voucher.EndTimeMs - DateTimeOffset.UtcNow.ToUnixTimeMilliseconds());
                if (timeRemaining.TotalHours < 24 && timeRemaining.TotalHours > 0)
                {
                    return string.Format(IxreZo.Desktop.Assets.Localizations.Resources.VoucherUseInHours_Text, (int)timeRemaining.TotalHours);
                }

                return string.Empty;
            }
        }

        public bool IsTimeRemainingVisible => !string.IsNullOrEmpty(TimeRemainingText);

        public string InvalidStatusText
        {
            get
            {
                if (Voucher.Status == InternalVoucherStatus.Used)
                {
                    return IxreZo.Desktop.Assets.Localizations.Resources.VoucherUsedButton_Text;
                }
                if (Voucher.Status == InternalVoucherStatus.Expired)
                {
                    return IxreZo.Desktop.Assets.Localizations.Resources.VoucherExpiredButton_Text;
                }
                return string.Empty;
            }
        }
    }
}
