/*
 * Builds a Voucher from a promotion and checks that its status and promo code come from the
 * promotion, that its amount and currency depend on the language passed in, and how VerifyProduct
 * treats products priced in two currencies.
 */
using Evlalor.Types;
using IxreZo.Core.Models.Data;
using Xunit;

namespace IxreZo.Core.Tests;

public class VoucherTests
{
    [Fact]
    public void UserVoucher_TakesStatusCurrencyAndProductRule()
    {
        var promotion = new UserPromotion { Id = 7, Status = VoucherStatus.Available, EndTime = DateTimeOffset.UtcNow.ToUnixTimeSeconds() + 3600 };
        promotion.Voucher.Add(new[] { new Price { Amount = 2, Currency = "USD" }, new Price { Amount = 15, Currency = "RMB" } });
        promotion.Extends["promo_code"] = "P3";
        var product = new Product();
        product.Price.Add(new Price { Amount = 10, Currency = "RMB" });

        var voucher = new Voucher(promotion, "zhs");

        Assert.Equal(InternalVoucherStatus.Available, voucher.Status);
        Assert.Equal("P3", voucher.PromoCode);
        Assert.Equal(15, voucher.VoucherAmount);
        Assert.Equal("RMB", voucher.VoucherCurrency);
        // A 15 RMB voucher on a 10 RMB product is rejected, while the en voucher accepts a 5 USD
        // product, so the check depends on more than the currency.
        Assert.False(voucher.VerifyProduct(product));
        Assert.True(new Voucher(promotion, "en").VerifyProduct(new Product { Price = { new Price { Amount = 5, Currency = "USD" } } }));

        promotion.Status = VoucherStatus.Used;
        Assert.Equal(InternalVoucherStatus.Used, new Voucher(promotion, "en").Status);
    }
}
