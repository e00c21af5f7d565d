/*
 * Defines the enumerations shared by the Evlalor types: devices and locales, payment methods and
 * vendors, orders and products, VIP tiers, app channels and flavors, ads, lucky draws and
 * vouchers. Each member's OriginalName attribute from Google.Protobuf.Reflection is the name that
 * protobuf reflection and JSON formatting use in place of the C# identifier. Renaming a member
 * therefore changes no output, but editing an OriginalName string or a number does. A member
 * without an explicit value takes the previous value plus one, so inserting one renumbers all that
 * follow. In proto3 an unset enum field reads as zero.
 */
using Google.Protobuf.Reflection;

namespace Evlalor.Types;

/* 鼠标移动对象模式 */
public enum Mode
{
    [OriginalName("FOREGROUND")] Foreground = 0,
    [OriginalName("BACKGROUND")] Background = 1,
}

/* 流量单位 */
public enum FlowUnit
{
    /// <summary>
    /// Only the unit is recorded here; nothing in this type converts an amount between Byte, Mbyte
    /// and Gbyte.
    /// </summary>
    [OriginalName("BYTE")] Byte = 0,
    [OriginalName("MBYTE")] Mbyte = 1,
    [OriginalName("GBYTE")] Gbyte = 2,
}

/* 支付方式 */
public enum PayMethod
{
    /* 支付宝 */
    [OriginalName("ALI")] Ali = 0,

    /* 微信 */
    [OriginalName("WECHAT")] Wechat = 1,

    /* 银行卡 */
    [OriginalName("CARD")] Card = 2,

    /* AppleStore */
    [OriginalName("APPLE")] Apple = 3,

    /* GooglePay */
    [OriginalName("GOOGLE")] Google = 4,

    /* Paypal */
    [OriginalName("PAYPAL")] Paypal = 5,

    /* IapApple */
    [OriginalName("IAPAPPLE")] Iapapple = 6,

    /* IapGoogle */
    [OriginalName("IAPGOOGLE")] Iapgoogle = 7,

    /* CRYPTO */
    [OriginalName("CRYPTO")] Crypto = 8,
}

/* 支付商家类型 */
public enum OrderVendor
{
    /// <summary>
    /// Vendor numbers run without gaps from 0 to 15, and Other at zero is what an order with no
    /// vendor set decodes as.
    /// </summary>
    [OriginalName("OTHER")] Other = 0,
    [OriginalName("STRIPE")] Stripe = 1,
    [OriginalName("V_PAYPAL")] VPaypal = 2,
    [OriginalName("PAYSSION")] Payssion = 3,
    [OriginalName("GOODLUCKY")] Goodlucky = 4, // 谷麓支付
    [OriginalName("DALIZF")] Dalizf = 5, // 大力支付
    [OriginalName("BJZF")] Bjzf = 6, // 蜜蜂支付
    [OriginalName("XGZF")] Xgzf = 7, // 小鸽支付
    [OriginalName("CYBERZF")] Cyberzf = 8, // 赛博支付
    [OriginalName("CRYPTOMUS")] Cryptomus = 9, // 加密货币支付
    [OriginalName("TTPAY")] Ttpay = 10, // TT支付
    [OriginalName("DTZF")] Dtzf = 11,  // 搭桌支付
    [OriginalName("XSZF")] Xszf = 12,  // 星沙支付
    [OriginalName("MAYIZF")] Mayizf = 13, // 麻蚁支付
    [OriginalName("XWZF")] Xwzf = 14, // 星旺支付
    [OriginalName("YAZF")] Yazf = 15,  // 烟袋支付
}

/* VIP类型 */
public enum VipType
{
    /// <summary>
    /// Levels rise with the number: Default 0 has no VIP rights, while Vip 1 and Svip 2 do, so a
    /// test such as value &gt;= Vip holds for both paid levels.
    /// </summary>
    [OriginalName("DEFAULT")] Default = 0, /* 暂无VIP权限 */
    [OriginalName("VIP")] Vip = 1, /* VIP权限 */
    [OriginalName("SVIP")] Svip = 2, /* Svip权限 */
}


/* 支持的操作系统类型 */
public enum OsType
{
    /// <summary>
    /// Windows is zero and there is no unspecified member, so a message that omits the OS reads as
    /// Windows.
    /// </summary>
    [OriginalName("Windows")] Windows = 0,
    [OriginalName("Macos")] Macos = 1,
    [OriginalName("Ios")] Ios = 2,
    [OriginalName("Android")] Android = 3,
}

/* 操作系统架构 */
public enum Architecture
{
    /// <summary>
    /// Unlike OsType, this enum reserves zero for Unspecified, so an omitted architecture is told
    /// apart from either real one.
    /// </summary>
    [OriginalName("ARCHITECTURE_UNSPECIFIED")] Unspecified = 0,
    [OriginalName("ARCHITECTURE_X86_64")] Intel64 = 1,
    [OriginalName("ARCHITECTURE_ARM64")] AppleSilicon = 2,
}

/* 应用语言 */
public enum Locale
{
    /// <summary>
    /// Locale gives ZhHans 1 and ZhHant 2, while LanguageEnum puts zh_Hans at 0 and en_US at 1, so
    /// casting between them is wrong: (LanguageEnum)Locale.ZhHans gives en_US.
    /// </summary>
    [OriginalName("en")] En = 0,
    [OriginalName("zh_Hans")] ZhHans = 1,
    [OriginalName("zh_Hant")] ZhHant = 2,
}

/* 应用频道 */
public enum Channel
{
    /// <summary>
    /// Home at zero is what an unset channel decodes to.
    /// </summary>
    [OriginalName("HOME")] Home = 0,
    [OriginalName("GOOLEPLAY_STORE")] GooleplayStore = 1,

    /// <summary>
    /// Wolf, Wine and Kyle are 2, 3 and 4 here but 3, 4 and 5 in Flavor, so a cast shifts them by
    /// one: (Flavor)Channel.Wolf is Flavor.Wine.
    /// </summary>
    [OriginalName("WOLF")] Wolf = 2, // 小狼
    [OriginalName("WINE")] Wine = 3,
    [OriginalName("KYLE")] Kyle = 4,
    [OriginalName("GIN")] Gin = 5,
    [OriginalName("BEER")] Beer = 6,
    [OriginalName("WHISKEY")] Whiskey = 7,
    [OriginalName("RUM")] Rum = 8,
    [OriginalName("BRANDY")] Brandy = 9,
    [OriginalName("SAKE")] Sake = 10,
    [OriginalName("VODKA")] Vodka = 11,
    [OriginalName("BULL")] Bull = 12,
    [OriginalName("COW")] Cow = 13,
    [OriginalName("COCKTAIL")] Cocktail = 14,
    [OriginalName("MOJITO")] Mojito = 15,
    [OriginalName("SOJU")] Soju = 16,
    [OriginalName("SPIRITS")] Spirits = 17,
    [OriginalName("MARTINI")] Martini = 18,
    [OriginalName("XO")] Xo = 19,
    [OriginalName("VSOP")] Vsop = 20,
    [OriginalName("MOUTAI")] Moutai = 21,
    [OriginalName("TEQUILA")] Tequila = 22,
    [OriginalName("COFFEE")] Coffee = 23,
    [OriginalName("LATTE")] Latte = 24,
    [OriginalName("CAPPU")] Cappu = 25,
    [OriginalName("MOCHA")] Mocha = 26,
    [OriginalName("EXPRESSO")] Expresso = 27,
    [OriginalName("MACCHIATO")] Macchiato = 28,
    [OriginalName("BREVE")] Breve = 29,
    [OriginalName("MILK")] Milk = 30,
    [OriginalName("UC")] Uc = 31,
    [OriginalName("QIHU")] Qihu = 32,
}

/* 订单状态 */
public enum OrderState
{
    /// <summary>
    /// None at zero keeps an unset state from reading as Paying.
    /// </summary>
    [OriginalName("NONE")] None = 0,

    /* 待支付 */
    [OriginalName("PAYING")] Paying = 1,

    /* 已完成 */
    [OriginalName("COMPLETED")] Completed = 2,

    /* 支付失败 */
    [OriginalName("FAIL")] Fail = 3,

    /* 支付超时 */
    [OriginalName("TIMEOUT")] Timeout = 4,

    /* 订单关闭 */
    [OriginalName("CLOSE")] Close = 5,

    /* 退款处理中 */
    [OriginalName("CANCEL")] Cancel = 6,
}

/// <summary>
/// Base and Subscription are 0 and 1 while All sits apart at 99, leaving 2 to 98 unused.
/// </summary>
public enum ProductType
{
    [OriginalName("BASE")] Base = 0, //时长-商品
    [OriginalName("SUBSCRIPTION")] Subscription = 1, //流量-商品
    [OriginalName("ALL")] All = 99,
}

/// <summary>
/// No member has an explicit number, so None is 0 and the rest count up to AppleStoreChina at 7.
/// </summary>
public enum AppChannel
{
    [OriginalName("None")] None,

    /* APK */
    [OriginalName("APK_HOME")] ApkHome,

    /* Google Play */
    [OriginalName("GOOGLE_PLAY")] GooglePlay,

    /* Apple Store */
    [OriginalName("APPLE_STORE")] AppleStore,

    /* Windows */
    [OriginalName("WINDOWS")] Windows,

    /* MacOS */
    [OriginalName("MACOS")] Macos,

    /* Web */
    [OriginalName("WEB")] Web,

    /* Apple Store China */
    [OriginalName("APPLE_STORE_CHINA")] AppleStoreChina,
}

/// <summary>
/// Values are implicit, EvlaLor being zero, so order here is part of the contract.
/// </summary>
public enum AppId
{
    /// <summary>
    /// Counting on from EvlaLor at 0 gives ZalvaviaVnet 1, Wenet 2 and Pure 3.
    /// </summary>
    [OriginalName("EvlaLor")] EvlaLor,

    [OriginalName("ZalvaviaVnet")] ZalvaviaVnet,

    [OriginalName("Wenet")] Wenet,

    [OriginalName("Pure")] Pure,
}

/// <summary>
/// Here All is 1, next to Month 0, whereas in ProductType All is the separate value 99.
/// </summary>
public enum ProductUnit
{
    [OriginalName("Month")] Month = 0,
    [OriginalName("All")] All = 1,
}

public enum Period
{
    /// <summary>
    /// Numbers do not follow length: Hour is 4 and Minutes 5, both above Year 3, so sorting by
    /// value does not sort by duration.
    /// </summary>
    [OriginalName("DAY")] Day = 0, // 天
    [OriginalName("WEEK")] Week = 1, // 周
    [OriginalName("MONTH")] Month = 2, // 月
    [OriginalName("YEAR")] Year = 3, // 年
    [OriginalName("HOUR")] Hour = 4, // 小时
    [OriginalName("MINUTES")] Minutes = 5, // 分钟
}

public enum PromotionType
{
    [OriginalName("VOUCHER")] Voucher = 0, //代金券 - 用于支付 - 抵扣价格
    [OriginalName("DISCOUNT")] Discount = 1, //折扣券 - 用于支付 - 抵扣价格
    [OriginalName("FREEVIP")] Freevip = 2, //免费时长兑换 - 用户自动兑换
}

/// <summary>
/// VlessOrXless at 0, XlessOrVlessOrTrojan at 99 and AllProto at 999 each name a group of protocols
/// and sit apart from the single protocols numbered 1 to 4.
/// </summary>
public enum ProtoType
{
    [OriginalName("VlessOrXless")] VlessOrXless = 0,
    [OriginalName("Trojan")] Trojan = 1,
    [OriginalName("Vless")] Vless = 2,
    [OriginalName("Xless")] Xless = 3,
    [OriginalName("VlessRV")] VlessRv = 4,
    [OriginalName("XlessOrVlessOrTrojan")] XlessOrVlessOrTrojan = 99,
    [OriginalName("AllProto")] AllProto = 999,
}

/// <summary>
/// Only Googleplay to Kyle and Deprecated have explicit numbers, so PlaceholderB continues from
/// Kyle 5 as 6 and PlaceholderJ ends at 14, well below Deprecated at 99.
/// </summary>
public enum Flavor
{
    [OriginalName("googleplay")] Googleplay = 0,
    [OriginalName("appstore")] Appstore = 1,
    [OriginalName("apk")] Apk = 2,
    [OriginalName("wolf")] Wolf = 3,
    [OriginalName("wine")] Wine = 4,
    [OriginalName("kyle")] Kyle = 5,

    // placeholder
    [OriginalName("placeholderB")] PlaceholderB,
    [OriginalName("placeholderC")] PlaceholderC,
    [OriginalName("placeholderD")] PlaceholderD,
    [OriginalName("placeholderE")] PlaceholderE,
    [OriginalName("placeholderF")] PlaceholderF,
    [OriginalName("placeholderG")] PlaceholderG,
    [OriginalName("placeholderH")] PlaceholderH,
    [OriginalName("placeholderI")] PlaceholderI,
    [OriginalName("placeholderJ")] PlaceholderJ,
    [OriginalName("DEPRECATED")] Deprecated = 99,
}

public enum State
{
    /// <summary>
    /// Disable is zero, so a record with no state set reads as disabled, and Inited at 3 is
    /// numbered after Deleted.
    /// </summary>
    [OriginalName("DISABLE")] Disable = 0, // 禁用
    [OriginalName("ENABLE")] Enable = 1, // 启用
    [OriginalName("DELETED")] Deleted = 2, // 已删除
    [OriginalName("INITED")] Inited = 3, // 初始化状态
}

/// <summary>
/// Apple is zero, so a request that omits the source reads as Apple.
/// </summary>
public enum VerifySource
{
    /* apple验券 */
    [OriginalName("Apple")] Apple = 0,

    /* google验券 */
    [OriginalName("Googole")] Googole = 1,
}

public enum VpnMode
{
    [OriginalName("ChinaToOversea")] ChinaToOversea = 0, // 中国运行至海外
    [OriginalName("OverseaToChina")] OverseaToChina = 1, // 海外运行至中国
}

/// <summary>
/// Implicit numbering makes Notify 0 and Goto 1.
/// </summary>
public enum Template
{
    [OriginalName("NOTIFY")] Notify,
    [OriginalName("GOTO")] Goto,
}

public enum InfoType
{
    [OriginalName("INBOX")] Inbox = 0,
    [OriginalName("POPUP")] Popup = 1,
}

/// <summary>
/// Zero is reserved for None, so Web is 1 and App is 2, and an unset source is never read as
/// either.
/// </summary>
public enum Source
{
    [OriginalName("SOURCE_NONE")] None = 0,
    [OriginalName("SOURCE_WEB")] Web = 1,

    [OriginalName("SOURCE_APP")] App = 2,
}

/* 商品组合 */
public enum ProductLevel
{
    /// <summary>
    /// ComboA to ComboD are 0 to 3, and VipProductLevel gives B, C and D the same numbers 1 to 3,
    /// with VipComboNone taking zero where this enum has ComboA.
    /// </summary>
    [OriginalName("COMBO_A")] ComboA = 0, // 基础商品
    [OriginalName("COMBO_B")] ComboB = 1, // 商品B 所有功能" / 速度优先/ 省心购"
    [OriginalName("COMBO_C")] ComboC = 2, // 商品C 物联网功能" / 速度保障/ 便捷性能提升"
    [OriginalName("COMBO_D")] ComboD = 3, // 商品D 物联网+定制节点功能" / 专享物联网支持"
}

/* 商品VIP组合 */
public enum VipProductLevel
{
    [OriginalName("VIP_COMBO_NONE")] VipComboNone = 0, //无VIP节点权限
    [OriginalName("VIP_COMBO_B")] VipComboB = 1, // B
    [OriginalName("VIP_COMBO_C")] VipComboC = 2, // C - 物联网节点
    [OriginalName("VIP_COMBO_D")] VipComboD = 3, // D -  定制节点
}

/// <summary>
/// Each of the four ad enums keeps zero for an unspecified or no-action member, so an omitted field
/// never reads as a real position, type, action or event.
/// </summary>
public enum AdPosition
{
    [OriginalName("ADS_POSITION_UNSPECIFIED")] AdsPositionUnspecified = 0, // 默认位置
    [OriginalName("ADS_POSITION_HOME")] AdsPositionHome = 1, // 首页推荐
    [OriginalName("ADS_POSITION_SELECT")] AdsPositionSelect = 2, // 节点选择页
    [OriginalName("ADS_POSITION_SCREEN")] AdsPositionScreen = 3, // 开机启动页
    [OriginalName("ADS_POSITION_INSCREEN")] AdsPositionInscreen = 4, // 通用内部大图弹窗页
}

public enum AdType
{
    [OriginalName("ADS_TYPE_UNSPECIFIED")] AdsTypeUnspecified = 0, // 默认类型
    [OriginalName("ADS_TYPE_INHOUSE")] AdsTypeInhouse = 1, // 自营广告
    [OriginalName("ADS_TYPE_GOOGLE")] AdsTypeGoogle = 2, // 谷歌广告
    [OriginalName("ADS_TYPE_KAIJIA")] AdsTypeKaijia = 3, // 开嘉广告
    [OriginalName("ADS_TYPE_ADMOB")] AdsTypeAdmob = 4, // AdMob 广告
}

public enum AdActionType
{
    [OriginalName("ADS_ACTION_TYPE_NONE")] AdsActionTypeNone = 0, // 无动作
    [OriginalName("ADS_ACTION_TYPE_OPENURL")] AdsActionTypeOpenurl = 1, // 打开外部浏览器
    [OriginalName("ADS_ACTION_TYPE_DEEPLINK")] AdsActionTypeDeeplink = 2, // 跳转到APP内链接
    [OriginalName("ADS_ACTION_TYPE_OPENWEBVIEW")] AdsActionTypeOpenwebview = 3, // 打开WebView
}

public enum AdEventType
{
    [OriginalName("AD_EVENT_UNSPECIFIED")] AdEventUnspecified = 0, // 未指定
    [OriginalName("AD_EVENT_IMPRESSION")] AdEventImpression = 1, // 曝光
    [OriginalName("AD_EVENT_CLICK")] AdEventClick = 2, // 点击
    [OriginalName("AD_EVENT_DISMISS")] AdEventDismiss = 3, // 关闭
}

/* 抽奖记录类型 */
public enum LuckydrawAttemptType
{
    /// <summary>
    /// Daily is 1 both here and in LuckydrawRuleType, but 4 means different things in the two
    /// enums: (LuckydrawRuleType)LuckydrawAttemptType.LuckydrawAttemptDirectPurchase is
    /// LuckydrawRulePerProductAttempt.
    /// </summary>
    [OriginalName("LUCKYDRAW_ATTEMPT_UNKNOWN")] LuckydrawAttemptUnknown = 0, // 未知类型

    [OriginalName("LUCKYDRAW_ATTEMPT_DAILY")] LuckydrawAttemptDaily = 1, // 每日免费参与 - 用户自动领取每日免费时长

    [OriginalName("LUCKYDRAW_ATTEMPT_PURCHASED")] LuckydrawAttemptPurchased = 2, // 订单赠送 - 支付成功赠送

    [OriginalName("LUCKYDRAW_ATTEMPT_REWARD")] LuckydrawAttemptReward = 3, // 奖励机会使用 - 抽奖消费机会

    [OriginalName("LUCKYDRAW_ATTEMPT_DIRECT_PURCHASE")] LuckydrawAttemptDirectPurchase = 4, // 直接购买 - 直接购买本次机会
}

/* 抽奖机会奖励 */
public enum LuckydrawRewardType
{
    /// <summary>
    /// Values 1 to 3 match PromocodeRewardType's FreeVip, VoucherAmount and VoucherDiscount, while
    /// zero means no reward here and unknown there.
    /// </summary>
    [OriginalName("NO_REWARD")] NoReward = 0, // 未中奖

    [OriginalName("FREE_VIP")] FreeVip = 1, // 免费VIP时长

    [OriginalName("VOUCHER_AMOUNT")] VoucherAmount = 2, // 抵扣金额

    [OriginalName("VOUCHER_DISCOUNT")] VoucherDiscount = 3, // 折扣优惠
}

/* 抽奖规则类型 */
public enum LuckydrawRuleType
{
    [OriginalName("LUCKYDRAW_RULE_UNKNOWN")] LuckydrawRuleUnknown = 0, // 未知类型

    [OriginalName("LUCKYDRAW_RULE_DAILY_ATTEMPT")] LuckydrawRuleDailyAttempt = 1, // 每天自动参与抽奖机会

    [OriginalName("LUCKYDRAW_RULE_PER_ORDER_ATTEMPT")] LuckydrawRulePerOrderAttempt = 2, // 订单赠送抽奖机会

    [OriginalName("LUCKYDRAW_RULE_DIRECT_PURCHASE_ATTEMT_REWARD")] LuckydrawRuleDirectPurchaseAttemtReward = 3, // 订单赠送直接中奖奖励

    [OriginalName("LUCKYDRAW_RULE_PER_PRODUCT_ATTEMPT")] LuckydrawRulePerProductAttempt = 4, // 产品兑换抽奖

}

/* 优惠券类型 */
public enum PromocodeRewardType
{
    [OriginalName("PromocodeUnknown")] PromocodeUnknown = 0,
    [OriginalName("PromocodeFreeVip")] PromocodeFreeVip = 1,
    [OriginalName("PromocodeVoucherAmount")] PromocodeVoucherAmount = 2,
    [OriginalName("PromocodeVoucherDiscount")] PromocodeVoucherDiscount = 3,
}

public enum VoucherStatus
{
    /// <summary>
    /// Available is zero, so a voucher whose status is unset reads as available, not used.
    /// </summary>
    [OriginalName("AVAILABLE")] Available = 0, /* 可用 */

    [OriginalName("USED")] Used = 1, /* 已使用 */
}
