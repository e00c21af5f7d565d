using Evlalor.Types;

namespace IxreZo.Core.Models.Data;

/// <summary>
/// A voucher as the purchase and voucher pages show it: a public promotion that can be claimed, or
/// one of the user's own. The amount shown is the RMB price for "zhs" and the USD price otherwise,
/// falling back to the first price listed.
/// </summary>
public class Voucher
{
    public Voucher(Promotion promotion, string language)
        : this(promotion.Id, promotion.Voucher, promotion.EndTime, language)
    {
        Status = promotion.EndTime > 0 && promotion.EndTime < DateTimeOffset.UtcNow.ToUnixTimeSeconds()
            ? InternalVoucherStatus.Expired
            : InternalVoucherStatus.CommonAvailable;
    }

    public Voucher(UserPromotion userPromotion, string language)
        : this(userPromotion.Id, userPromotion.Voucher, userPromotion.EndTime, language)
    {
        PromoCode = userPromotion.Extends.TryGetValue("promo_code", out var promoCode) ? promoCode : null;
        Status = userPromotion.Status == VoucherStatus.Used
            ? InternalVoucherStatus.Used
            : userPromotion.EndTime > 0 && userPromotion.EndTime < DateTimeOffset.UtcNow.ToUnixTimeSeconds()
                ? InternalVoucherStatus.Expired
                : InternalVoucherStatus.Available;
    }

    private Voucher(int id, IEnumerable<Price> prices, long endTime, string language)
    {
        Id = id;
        OriginPriceList = prices.ToList();
        // Times from the backend are Unix seconds.
        EndTimeMs = endTime * 1000;
        var price = OriginPriceList.FirstOrDefault(p => string.Equals(p.Currency, language == "zhs" ? "RMB" : "USD", StringComparison.OrdinalIgnoreCase))
                    ?? OriginPriceList.FirstOrDefault();
        VoucherAmount = price?.Amount ?? 0;
        VoucherCurrency = price?.Currency?.ToUpper();
    }

    public int? Id { get; }

    public InternalVoucherStatus Status { get; set; }

    public long EndTimeMs { get; }

    /// <summary>
    /// "P" and the id of the public promotion a user voucher was claimed from.
    /// </summary>
    public string PromoCode { get; }

    /// <summary>
    /// The voucher's value in each currency it is offered in.
    /// </summary>
    public List<Price> OriginPriceList { get; }

    public double VoucherAmount { get; }

    public string VoucherCurrency { get; }

    /// <summary>
    /// Set by the pages after VerifyProduct and their own payment checks.
    /// </summary>
    public bool Applicable { get; set; } = true;

    /// <summary>
    /// True when the product has a price in the voucher's currency that is larger than the voucher.
    /// </summary>
    public bool VerifyProduct(Product product)
    {
        return product != null
               && product.Price.Any(p => string.Equals(p.Currency, VoucherCurrency, StringComparison.OrdinalIgnoreCase) && p.Amount > VoucherAmount);
    }
}
