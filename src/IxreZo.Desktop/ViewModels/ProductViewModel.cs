/*
 * Wraps one product for the purchase screen and turns its price list, time periods and extension
 * entries into display text, badges and prices. There are two price paths. The plain path
 * (OriginalAmount, DiscountedAmount, PricePerDay) picks a price by language and applies only the
 * promotion percentage. The checkout path also honours the crypto toggle and subtracts a voucher.
 * Computed properties cache nothing, so the setters for crypto and voucher state raise change
 * notifications for the computed properties that depend on them. The language and the promotion
 * flag are fixed at construction.
 */
using System;
using System.Linq;
using ReactiveUI;
using IxreZo.Core.Managers;
using Evlalor.Types;
using IxreZo.Desktop.Localizations;

namespace IxreZo.Desktop.ViewModels
{
    public class ProductViewModel : ViewModelBase
    {
        private readonly Product _product;
        private readonly bool _isPromotionActive;
        private readonly string _language;
        /// <summary>
        /// Switches the checkout path to the USD price when one exists and makes the checkout
        /// currency read as USDT.
        /// </summary>
        private bool _isCryptoSelected;
        /// <summary>
        /// Stored voucher amount; the getter can hide it as 0 for a signed-out user without
        /// clearing this field.
        /// </summary>
        private double _appliedVoucherAmount;
        private bool _hasVoucherSelected;
        private bool _hasNoApplicableVouchers;
        /// <summary>
        /// Optional; when null, the voucher amount is never masked by authentication state.
        /// </summary>
        private readonly IStateManager? _stateManager;

        public bool IsCryptoSelected
        {
            get => _isCryptoSelected;
            set
            {
                // Guarding on a real change avoids a burst of ten notifications when the view
                // writes back the same value.
                if (_isCryptoSelected != value)
                {
                    _isCryptoSelected = value;
                    this.RaisePropertyChanged(nameof(CheckoutOriginalAmount));
                    this.RaisePropertyChanged(nameof(CheckoutDiscountedAmount));
                    this.RaisePropertyChanged(nameof(CheckoutDiscountValue));
                    this.RaisePropertyChanged(nameof(CheckoutFormattedDiscountValue));
                    this.RaisePropertyChanged(nameof(CheckoutFormattedOriginalPrice));
                    this.RaisePropertyChanged(nameof(CheckoutFormattedDiscountedPrice));
                    this.RaisePropertyChanged(nameof(CheckoutRawCurrency));
                    this.RaisePropertyChanged(nameof(CheckoutCurrency));
                    this.RaisePropertyChanged(nameof(FormattedAppliedVoucherAmount));
                    this.RaisePropertyChanged(nameof(FormattedCheckoutPromotionDiscountAmount));
                }
            }
        }

        public Product Product => _product;

        public string Name => _product.Name;

        public string DisplayName
        {
            get
            {
                // Swaps the English or Chinese unit in the product name for localized text, so "3
                // Months" becomes "3 " plus the localized months word.
                var name = Name;
                var monthsText = LocalizationManager.GetLocalizedString("PurchaseMonths_Text");
                var weekText = LocalizationManager.GetLocalizedString("PurchaseWeek_Text") ?? "Week";
                var weeksText = LocalizationManager.GetLocalizedString("PurchaseWeeks_Text") ?? "Weeks";

                // Handle Months
                if (name.Contains("Months"))
                    name = name.Replace("Months", monthsText);
                else if (name.Contains("Month"))
                    name = name.Replace("Month", monthsText);
                else if (name.Contains("个月"))
                {
                     // The Chinese unit follows the number with no space, so a space is inserted
                     // before the localized word; any padding left at either end is removed by the
                     // final Trim.
                     name = name.Replace("个月", " " + monthsText);
                }

                // Handle Weeks
                if (name.Contains("Weeks"))
                    name = name.Replace("Weeks", weeksText);
                else if (name.Contains("Week"))
                    name = name.Replace("Week", weekText);
                else if (name.Contains("周"))
                {
                     name = name.Replace("周", " " + weekText);
                }

                return name.Trim();
            }
        }
        
        /// <summary>
        /// Re-raises only the properties whose text comes from LocalizationManager; the price
        /// chosen by GetTargetPrice still depends on the language passed to the constructor and
        /// does not change here.
        /// </summary>
        public void RefreshLocalization()
        {
            this.RaisePropertyChanged(nameof(DisplayName));
            this.RaisePropertyChanged(nameof(BadgeText));
            this.RaisePropertyChanged(nameof(Currency));
            this.RaisePropertyChanged(nameof(CheckoutCurrency));
            this.RaisePropertyChanged(nameof(FormattedDiscountValue));
            this.RaisePropertyChanged(nameof(CheckoutFormattedDiscountValue));
            this.RaisePropertyChanged(nameof(FormattedPricePerDay));
        }

        public string Desc => _product.Desc;

        public bool IsBestDeal { get; set; }

        public bool IsDefault
        {
            get
            {
                // The product is the default only when its extension map has a "default" entry
                // exactly equal to "1"; a missing map, a missing key or any other value gives
                // false.
                return _product.Extends != null && 
                       _product.Extends.TryGetValue("default", out var val) && 
                       val == "1";
            }
        }

        public bool HasBadge => IsBestDeal || IsDefault;

        public string BadgeImagePath
        {
            get
            {
                // Default wins over best deal when both apply; when neither applies the best-deal
                // path is still returned, so HasBadge is what tells whether a badge exists.
                if (IsDefault) return "avares://IxreZo.Desktop/Assets/Images/popular.webp";
                return "avares://IxreZo.Desktop/Assets/Images/bestdeal.webp";
            }
        }

        public string BadgeText
        {
            get
            {
                if (IsDefault) return LocalizationManager.GetLocalizedString("PurchasePopular_Text");
                return LocalizationManager.GetLocalizedString("PurchaseBestDeal_Text");
            }
        }

        public string RawCurrency
        {
            get
            {
                // Upper-cased code of the language-preferred price, or "USD" when there is no
                // price or its currency is empty.
                var price = GetTargetPrice();
                var currency = price?.Currency;
                if (!string.IsNullOrEmpty(currency))
                {
                    return currency.ToUpper();
                }
                return "USD";
            }
        }

        public string Currency
        {
            get
            {
                var raw = RawCurrency;
                // Only USD gets a localized label; any other code, such as RMB, is shown as is.
                if (raw == "USD") return LocalizationManager.GetLocalizedString("CurrencyUSD_Text");
                return raw;
            }
        }

        public double SaveValue
        {
            get
            {
                // Reads the "save" extension as a number; a missing map, a missing key or text
                // that fails to parse in the current culture all give 0.
                if (_product.Extends != null && _product.Extends.TryGetValue("save", out var val))
                {
                    if (double.TryParse(val, out double result))
                    {
                        return result;
                    }
                }
                return 0;
            }
        }

        public int TotalDays
        {
            get
            {
                // Months count as 30 days and years as 365. Hours and minutes add 0, so a
                // product with only those periods has 0 total days.
                int GetDays(TimePeriod? tp)
                {
                    if (tp == null) return 0;
                    return tp.Period switch
                    {
                        Evlalor.Types.Period.Day => tp.Num,
                        Evlalor.Types.Period.Week => tp.Num * 7,
                        Evlalor.Types.Period.Month => tp.Num * 30,
                        Evlalor.Types.Period.Year => tp.Num * 365,
                        _ => 0
                    };
                }

                // Normal and bonus periods are summed, for example 3 months plus a 1-week bonus
                // gives 90 + 7 = 97 days.
                return GetDays(_product.NormalTimePeriod) + GetDays(_product.PresenterTimePeriod);
            }
        }

        private Price? GetTargetPrice()
        {
            // Returns null only when the product has no prices, which makes every amount fall back
            // to 0 and every currency to "USD".
            if (_product.Price == null || _product.Price.Count == 0) return null;

            // Simplified Chinese prefers an RMB price and every other language prefers USD; if the
            // preferred currency is absent, the first listed price is used.
            if (_language == "zh_Hans")
            {
                var rmb = _product.Price.FirstOrDefault(p => p.Currency?.ToUpper() == "RMB");
                if (rmb != null) return rmb;
            }
            else
            {
                var usd = _product.Price.FirstOrDefault(p => p.Currency?.ToUpper() == "USD");
                if (usd != null) return usd;
            }

            return _product.Price.FirstOrDefault();
        }

        private Price? GetCheckoutPrice()
        {
            if (_product.Price == null || _product.Price.Count == 0) return null;
            
            // With crypto selected, USD is forced whenever present, even for zh_Hans; otherwise
            // the choice is the same as GetTargetPrice.
            if (_isCryptoSelected)
            {
                var usd = _product.Price.FirstOrDefault(p => p.Currency?.ToUpper() == "USD");
                if (usd != null) return usd;
            }

            return GetTargetPrice();
        }

        public double CheckoutOriginalAmount
        {
            get
            {
                var price = GetCheckoutPrice();
                return price?.Amount ?? 0;
            }
        }

        public double AppliedVoucherAmount
        {
            get
            {
                // A known but signed-out user gets no voucher credit, so a voucher left over from
                // a previous session cannot lower the checkout total.
                if (_stateManager != null && !_stateManager.UserState.IsAuthenticated)
                {
                    return 0;
                }
                return _appliedVoucherAmount;
            }
            set
            {
                // Compares against the stored field with a 0.001 tolerance, so smaller changes
                // neither update the value nor notify.
                if (Math.Abs(_appliedVoucherAmount - value) > 0.001)
                {
                    _appliedVoucherAmount = value;
                    this.RaisePropertyChanged(nameof(CheckoutDiscountedAmount));
                    this.RaisePropertyChanged(nameof(CheckoutDiscountValue));
                    this.RaisePropertyChanged(nameof(CheckoutFormattedDiscountValue));
                    this.RaisePropertyChanged(nameof(CheckoutFormattedDiscountedPrice));
                    this.RaisePropertyChanged(nameof(HasVoucherApplied));
                    this.RaisePropertyChanged(nameof(FormattedAppliedVoucherAmount));
                }
            }
        }

        /// <summary>
        /// Starts true so a freshly selected voucher counts as applicable until told otherwise.
        /// </summary>
        private bool _isVoucherApplicable = true;
        public bool IsVoucherApplicable
        {
            get => _isVoucherApplicable;
            set
            {
                if (_isVoucherApplicable != value)
                {
                    _isVoucherApplicable = value;
                    this.RaisePropertyChanged(nameof(IsVoucherApplicable));
                    this.RaisePropertyChanged(nameof(CheckoutDiscountedAmount));
                    this.RaisePropertyChanged(nameof(CheckoutDiscountValue));
                    this.RaisePropertyChanged(nameof(CheckoutFormattedDiscountValue));
                    this.RaisePropertyChanged(nameof(CheckoutFormattedDiscountedPrice));
                    this.RaisePropertyChanged(nameof(HasVoucherApplied));
                    this.RaisePropertyChanged(nameof(HasInvalidVoucherSelected));
                    this.RaisePropertyChanged(nameof(ShowVoucherWarning));
                    this.RaisePropertyChanged(nameof(PurchaseSelectVoucher));
                }
            }
        }

        public bool HasVoucherSelected
        {
            get => _hasVoucherSelected;
            set
            {
                if (_hasVoucherSelected != value)
                {
                    _hasVoucherSelected = value;
                    this.RaisePropertyChanged(nameof(HasVoucherSelected));
                    this.RaisePropertyChanged(nameof(CheckoutDiscountedAmount));
                    this.RaisePropertyChanged(nameof(CheckoutDiscountValue));
                    this.RaisePropertyChanged(nameof(CheckoutFormattedDiscountValue));
                    this.RaisePropertyChanged(nameof(CheckoutFormattedDiscountedPrice));
                    this.RaisePropertyChanged(nameof(HasVoucherApplied));
                    this.RaisePropertyChanged(nameof(HasInvalidVoucherSelected));
                    this.RaisePropertyChanged(nameof(ShowVoucherWarning));
                    this.RaisePropertyChanged(nameof(PurchaseSelectVoucher));
                }
            }
        }

        public bool HasNoApplicableVouchers
        {
            get => _hasNoApplicableVouchers;
            set
            {
                if (_hasNoApplicableVouchers != value)
                {
                    _hasNoApplicableVouchers = value;
                    this.RaisePropertyChanged(nameof(HasNoApplicableVouchers));
                    this.RaisePropertyChanged(nameof(ShowVoucherWarning));
                    this.RaisePropertyChanged(nameof(PurchaseSelectVoucher));
                }
            }
        }

        /// <summary>
        /// A voucher reduces the checkout price only when it is selected, marked applicable and
        /// worth more than 0 after the sign-in check.
        /// </summary>
        public bool HasVoucherApplied => HasVoucherSelected && IsVoucherApplicable && AppliedVoucherAmount > 0;

        public bool HasInvalidVoucherSelected => HasVoucherSelected && !IsVoucherApplicable;

        public bool ShowVoucherWarning => HasInvalidVoucherSelected || HasNoApplicableVouchers;

        /// <summary>
        /// The "select a voucher" prompt shows only while nothing is selected and no warning is
        /// displayed, so the prompt and the warning never appear together.
        /// </summary>
        public bool PurchaseSelectVoucher => !HasVoucherSelected && !ShowVoucherWarning;

        public string FormattedAppliedVoucherAmount
        {
            get
            {
                return $"{AppliedVoucherAmount:F1} {CheckoutCurrency} {LocalizationManager.GetLocalizedString("VoucherOff_Text") ?? "OFF"}";
            }
        }
        
        public double CheckoutPromotionDiscountAmount
        {
            get
            {
                // Promotion amount is a percentage of the checkout original, for example 20.00
                // with a "discount" of "15" gives 3.00; an inactive promotion or an unparsable or
                // non-positive value gives 0.
                if (_isPromotionActive && _product.Extends.TryGetValue("discount", out var discountVal) && 
                    double.TryParse(discountVal, out var discount) && discount > 0)
                {
                    return CheckoutOriginalAmount * (discount / 100.0);
                }
                return 0.0;
            }
        }

        public string FormattedCheckoutPromotionDiscountAmount
        {
            get
            {
                // Any currency other than RMB gets "$", including USDT when crypto is selected.
                string symbol = CheckoutRawCurrency == "RMB" ? "¥" : "$";
                return $"- {symbol}{CheckoutPromotionDiscountAmount:F2}";
            }
        }

        public string PromotionDiscountPercentageText
        {
            get
            {
                if (_isPromotionActive && _product.Extends.TryGetValue("discount", out var discountVal) && 
                    double.TryParse(discountVal, out var discount) && discount > 0)
                {
                    return $"{LocalizationManager.GetLocalizedString("PurchaseDiscount_Text") ?? "discount"} {discount}%";
                }
                return string.Empty;
            }
        }

        public double CheckoutDiscountedAmount
        {
            get
            {
                // The promotion percentage is applied first and the voucher is subtracted
                // afterwards: 20.00 at 15% gives 17.00, and a 5.00 voucher then gives 12.00.
                double amount = CheckoutOriginalAmount;
                
                if (_isPromotionActive && _product.Extends.TryGetValue("discount", out var discountVal) && 
                    double.TryParse(discountVal, out var discount) && discount > 0)
                {
                    amount = CheckoutOriginalAmount * ((100 - discount) / 100.0);
                }

                if (HasVoucherApplied)
                {
                    amount -= AppliedVoucherAmount;
                }

                // Clamping stops a voucher larger than the remaining amount from producing a
                // negative total; a 25.00 voucher on 17.00 gives 0.
                return Math.Max(0, amount);
            }
        }

        /// <summary>
        /// Total checkout saving, covering both the promotion and the voucher; the clamp above
        /// keeps it no larger than the original amount.
        /// </summary>
        public double CheckoutDiscountValue => CheckoutOriginalAmount - CheckoutDiscountedAmount;

        public string CheckoutRawCurrency
        {
            get
            {
                var price = GetCheckoutPrice();
                var currency = price?.Currency;
                if (!string.IsNullOrEmpty(currency))
                {
                    return currency.ToUpper();
                }
                return "USD";
            }
        }

        public string CheckoutCurrency
        {
            get
            {
                // Crypto is labelled USDT even though the amount and CheckoutRawCurrency come from
                // the USD price.
                if (_isCryptoSelected) return "USDT";

                var raw = CheckoutRawCurrency;
                if (raw == "USD") return LocalizationManager.GetLocalizedString("CurrencyUSD_Text") ?? "USD";
                return raw;
            }
        }

        public string CheckoutFormattedDiscountValue => $"{CheckoutDiscountValue:F1} {CheckoutCurrency} {(LocalizationManager.GetLocalizedString("VoucherOff_Text") ?? "OFF")}";

        public string CheckoutFormattedOriginalPrice
        {
            get
            {
                string symbol = CheckoutRawCurrency == "RMB" ? "¥" : "$";
                return $"{symbol}{CheckoutOriginalAmount:F2}";
            }
        }

        public string CheckoutFormattedDiscountedPrice
        {
            get
            {
                string symbol = CheckoutRawCurrency == "RMB" ? "¥" : "$";
                return $"{symbol}{CheckoutDiscountedAmount:F2}";
            }
        }

        /// <summary>
        /// Plain-path amounts ignore the crypto toggle and the voucher; they use only the
        /// language-preferred price and the promotion.
        /// </summary>
        public double OriginalAmount
        {
            get
            {
                var price = GetTargetPrice();
                return price?.Amount ?? 0;
            }
        }

        public double DiscountedAmount
        {
            get
            {
                if (_isPromotionActive && _product.Extends.TryGetValue("discount", out var discountVal) && 
                    double.TryParse(discountVal, out var discount) && discount > 0)
                {
                    return OriginalAmount * ((100 - discount) / 100.0);
                }
                return OriginalAmount;
            }
        }

        public double DiscountValue => OriginalAmount - DiscountedAmount;

        public string FormattedDiscountValue => $"{DiscountValue:F1} {Currency} {(LocalizationManager.GetLocalizedString("VoucherOff_Text") ?? "OFF")}";

        public string FormattedOriginalPrice
        {
            get
            {
                // Shows the currency label before the number rather than a symbol, unlike the
                // discounted and checkout prices.
                return $"{Currency} {OriginalAmount:F2}";
            }
        }

        public string FormattedDiscountedPrice
        {
            get
            {
                string symbol = RawCurrency == "RMB" ? "¥" : "$";
                return $"{symbol}{DiscountedAmount:F2}";
            }
        }

        /// <summary>
        /// Requires an actual reduction, so a zero original amount or a missing discount entry
        /// keeps the promotion styling off even while the promotion is active.
        /// </summary>
        public bool IsPromotion => _isPromotionActive && DiscountedAmount < OriginalAmount;

        public string DiscountBadgeText
        {
            get
            {
                if (IsPromotion && _product.Extends.TryGetValue("discount", out var discountVal) && 
                    double.TryParse(discountVal, out var discount) && discount > 0)
                {
                    // The percentage uses the default number formatting, so "15" shows as "15%
                    // OFF" with the English fallback word.
                    return $"{discount}% {(LocalizationManager.GetLocalizedString("PromotionOff_Text") ?? "OFF")}";
                }
                return string.Empty;
            }
        }

        public double PricePerDay
        {
            get
            {
                var normalTimePeriod = _product.NormalTimePeriod;
                var presenterTimePeriod = _product.PresenterTimePeriod;
                
                // Fallback when no time period is set
                if (normalTimePeriod == null) return DiscountedAmount;

                // Normal and bonus units are added as if they shared one unit, and only the normal
                // period picks the day divisor: a day counts as 1, a week as 7, a year as 365 and
                // everything else as 30. For example, 3 months plus 1 bonus month at 12.00 gives
                // 12.00 / 4 / 30 = 0.10.
                double totalUnits = normalTimePeriod.Num + (presenterTimePeriod?.Num ?? 0);
                // A zero unit count is treated as 1 to avoid dividing by zero, so a 0-unit product
                // spreads its price over a single unit.
                if (totalUnits == 0) totalUnits = 1;

                double amountPerUnit = DiscountedAmount / totalUnits;
                
                double finalPrice;
                if (normalTimePeriod.Period == Evlalor.Types.Period.Day)
                {
                    finalPrice = amountPerUnit;
                }
                else if (normalTimePeriod.Period == Evlalor.Types.Period.Week)
                {
                    finalPrice = amountPerUnit / 7.0;
                }
                else if (normalTimePeriod.Period == Evlalor.Types.Period.Year)
                {
                    finalPrice = amountPerUnit / 365.0;
                }
                else 
                {
                    finalPrice = amountPerUnit / 30.0;
                }

                // Truncate to 2 decimal places without rounding up
                return Math.Truncate(finalPrice * 100) / 100;
            }
        }

        public string FormattedPricePerDay
        {
            get
            {
                // Uses the same currency label as FormattedOriginalPrice, so this text changes
                // with RefreshLocalization.
                return $"{Currency} {PricePerDay:F2}/{LocalizationManager.GetLocalizedString("PurchaseDay_Text")}";
            }
        }

        public string Language => _language;

        /// <summary>
        /// The promotion flag and language are stored once and never change; voucher and crypto
        /// state start cleared and are set later through their properties.
        /// </summary>
        public ProductViewModel(Product product, bool isPromotionActive, string language, IStateManager? stateManager)
        {
            _product = product;
            _isPromotionActive = isPromotionActive;
            _language = language;
            _stateManager = stateManager;
        }
    }
}
