/*
 * Wraps one PayGather for display in a purchase list, deriving a localized title and an Avalonia
 * asset path from the first PayMethod it holds. The title is computed in the constructor and again
 * only when RefreshTitle is called, so the owner has to call RefreshTitle after a language change.
 * The icon path is fixed at construction.
 */
using System;
using System.Linq;
using System.Reactive.Disposables;
using Evlalor.Types;
using Microsoft.Extensions.DependencyInjection;
using ReactiveUI;
using IxreZo.Core.Models.Entities;
using IxreZo.Desktop.Localizations;

namespace IxreZo.Desktop.ViewModels;

/// <summary>
/// 支付方式
/// </summary>
public class PaymentMethodViewModel : ReactiveObject
{
    /// <summary>
    /// 原始数据
    /// </summary>
    public PayGather PayGather { get; }

    /// <summary>
    /// Only the first entry of PayMethods decides the title and the icon; any further entries are
    /// ignored here.
    /// </summary>
    public PayMethod Method => PayGather.PayMethods.FirstOrDefault();

    private readonly PurchaseViewModel _parent;

    private string _title;
    public string Title
    {
        get => _title;
        private set => this.RaiseAndSetIfChanged(ref _title, value);
    }

    public string IconPath { get; }

    /// <summary>
    /// The extension check ignores case and gives false for a null path. Every path GetIcon returns
    /// ends in .webp, so this is false for every instance built here.
    /// </summary>
    public bool IsSvg => IconPath?.EndsWith(".svg", StringComparison.OrdinalIgnoreCase) ?? false;

    public PaymentMethodViewModel(PayGather payGather, PurchaseViewModel parent)
    {
        PayGather = payGather;
        _parent = parent;

        // Writes the backing field directly, so construction raises no change notification.
        _title = GetTitle(Method);
        IconPath = GetIcon(Method);
    }

    public void RefreshTitle()
    {
        Title = GetTitle(Method);
    }

    /// <summary>
    /// The PayPal title is a literal and does not change with the language. A method with no arm
    /// shows its ToString name.
    /// </summary>
    private string GetTitle(PayMethod method) => method switch
    {
        PayMethod.Google => LocalizationManager.GetLocalizedString("PayMethodGoogle_Text"),
        PayMethod.Apple => LocalizationManager.GetLocalizedString("PayMethodApple_Text"),
        PayMethod.Ali => LocalizationManager.GetLocalizedString("PayMethodAlipay_Text"),
        PayMethod.Wechat => LocalizationManager.GetLocalizedString("PayMethodWechat_Text"),
        PayMethod.Card => LocalizationManager.GetLocalizedString("PayMethodCard_Text"),
        PayMethod.Crypto => LocalizationManager.GetLocalizedString("PayMethodCrypto_Text"), 
        PayMethod.Paypal =>"PayPal" ,
        _ => method.ToString()
    };


    /// <summary>
    /// Paypal and any method without its own arm reuse the card icon.
    /// </summary>
    private string GetIcon(PayMethod method) => method switch
    {
        PayMethod.Google => "avares://IxreZo.Desktop/Assets/Images/pay_google_icon.webp",
        PayMethod.Apple => "avares://IxreZo.Desktop/Assets/Images/pay_applestore_icon.webp",
        PayMethod.Ali => "avares://IxreZo.Desktop/Assets/Images/pay_alipay_icon.webp",
        PayMethod.Wechat => "avares://IxreZo.Desktop/Assets/Images/pay_wechatpay_icon.webp",
        PayMethod.Card => "avares://IxreZo.Desktop/Assets/Images/pay_card_icon.webp",
        PayMethod.Crypto => "avares://IxreZo.Desktop/Assets/Images/pay_crypto_icon.webp",
        PayMethod.Paypal => "avares://IxreZo.Desktop/Assets/Images/pay_card_icon.webp",
        _ => "avares://IxreZo.Desktop/Assets/Images/pay_card_icon.webp" // 默认图标
    };
}
