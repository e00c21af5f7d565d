/*
 * Drives the refer-friends page. The constructor seeds localized step texts and the referral code
 * from the signed-in user's external id, then starts LoadDataAsync without awaiting it. That load
 * sends three server requests in parallel, then fills in the share URL and its QR code, the reward
 * period and step texts, and the friend and VIP-day statistics, updating each property on the
 * Avalonia UI thread. The period number and unit feed several computed strings, so their setters
 * raise change notifications for each dependent property, and the copy commands read the code and
 * share URL that the load stored.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Avalonia.Media.Imaging;
using Avalonia.Threading;
using Evlalor.Types;
using DialogHostAvalonia;
using ReactiveUI;
using IxreZo.Core.Enums;
using IxreZo.Core.Helpers;
using IxreZo.Core.Managers;
using IxreZo.Core.Models.Results.Base;
using IxreZo.Core.Services;
using IxreZo.Desktop.Enums;
using IxreZo.Desktop.Localizations;
using IxreZo.Desktop.Options;
using IxreZo.Desktop.Services;
using IxreZo.Desktop.States;
using QRCoder;

namespace IxreZo.Desktop.ViewModels.Pages.Account;

/// <summary>
/// ViewModel for the Refer Friends page.
/// </summary>
public class ReferFriendsViewModel : AccountViewModel
{
    private readonly IPromotionService    _promotionService;
    private readonly IUserService         _userService;
    private readonly ICopyService         _copyService;
    private readonly string               _appName;

    // Referral stats (updated from server after GetUserReferral)
    private string _referralCode;
    /// <summary>
    /// Stays null until a sharing URL loads and QR generation succeeds.
    /// </summary>
    private Bitmap? _qrCodeBitmap;
    private string _shareUrl = string.Empty;

    // Fetched from server via GetUserReferral; defaults shown while loading
    private int    _refPeriodNum = 7;
    private string _refPeriodUnit = "days";

    // Referral statistics (updated from server)
    private int _friendsRegistered = 0;
    private int _friendsPurchased  = 0;
    /// <summary>
    /// Floored total of all collected VIP periods converted to days by NormalizedDays.
    /// </summary>
    private int _vipDaysCollected  = 0;

    public ReferFriendsViewModel(
        IStateManager stateManager,
        IWindowState  windowState,
        IAppManager   appManager,
        Microsoft.Extensions.Options.IOptions<AppSettings> appSettingsOptions,
        IPromotionService promotionService,
        IUserService      userService,
        ICopyService      copyService)
        : base(stateManager, appManager, windowState, appSettingsOptions, PageName.ReferFriends)
    {
        _promotionService = promotionService;
        _userService      = userService;
        _copyService      = copyService;
        _appName          = "EvlaLor";
        // Empty when no user is signed in; the same external id is later appended to the share URL
        // as its id parameter.
        _referralCode     = stateManager.UserState.User?.ExternalId ?? string.Empty;

        _referrerStep1 = LocalizationManager.GetLocalizedString("ReferStep01Referrer_Text");
        _referrerStep2 = LocalizationManager.GetLocalizedString("ReferStep02Referrer_Text");
        // Built from the default 7 days because no server period has arrived yet.
        _referrerStep3 = RefStep03Text;
        _receivedStep1 = LocalizationManager.GetLocalizedString("ReferStep01Received_Text");
        _receivedStep2 = LocalizationManager.GetLocalizedString("ReferStep02Received_Text");
        _receivedStep3 = LocalizationManager.GetLocalizedString("ReferStep03Received_Text");

        // Load referral data from backend asynchronously
        _ = LoadDataAsync();
    }

    /// <summary>
    /// Gets or sets the user's unique referral code
    /// </summary>
    public string ReferralCode
    {
        get => _referralCode;
        set => this.RaiseAndSetIfChanged(ref _referralCode, value);
    }

    /// <summary>
    /// QR code bitmap for the referral share URL.
    /// </summary>
    public Bitmap? QrCodeBitmap
    {
        get => _qrCodeBitmap;
        set => this.RaiseAndSetIfChanged(ref _qrCodeBitmap, value);
    }

    /// <summary>Referral reward period number — fetched from server.</summary>
    public int RefPeriodNum
    {
        get => _refPeriodNum;
        set
        {
            // Besides its own notification, raises change for each string built from
            // RefPeriodLabel so bindings refresh; ReferrerStep3 is a stored copy and is not
            // refreshed by this.
            this.RaiseAndSetIfChanged(ref _refPeriodNum, value);
            this.RaisePropertyChanged(nameof(RefPeriodLabel));
            this.RaisePropertyChanged(nameof(HeaderVipLine));
            this.RaisePropertyChanged(nameof(ReferNowDescription));
            this.RaisePropertyChanged(nameof(RefStep03Text));
        }
    }

    /// <summary>Referral reward period unit (localised) — fetched from server.</summary>
    public string RefPeriodUnit
    {
        get => _refPeriodUnit;
        set
        {
            this.RaiseAndSetIfChanged(ref _refPeriodUnit, value);
            this.RaisePropertyChanged(nameof(RefPeriodLabel));
            this.RaisePropertyChanged(nameof(HeaderVipLine));
            this.RaisePropertyChanged(nameof(ReferNowDescription));
            this.RaisePropertyChanged(nameof(RefStep03Text));
        }
    }

    /// <summary>Combined label e.g. "7 days" used in step text</summary>
    public string RefPeriodLabel => $"{_refPeriodNum} {LocalizePeriodUnit(_refPeriodUnit)}";

    /// <summary>Header line showing free VIP time</summary>
    public string HeaderVipLine =>
        string.Format(LocalizationManager.GetLocalizedString("ReferHeaderVip_Text"), RefPeriodLabel);

    /// <summary>Description line in the share section</summary>
    public string ReferNowDescription =>
        string.Format(LocalizationManager.GetLocalizedString("ReferNowDescription_Text"), RefPeriodLabel);

    /// <summary>3rd referrer step — computed from RefPeriodUnit</summary>
    public string RefStep03Text =>
        string.Format(LocalizationManager.GetLocalizedString("ReferStep03Referrer_Text"), RefPeriodLabel);

    /// <summary>
    /// Maps the English unit keys produced in LoadDataAsync to localized words; any other value is
    /// shown unchanged.
    /// </summary>
    private static string LocalizePeriodUnit(string unit) => unit switch
    {
        "day"    => LocalizationManager.GetLocalizedString("ReferPeriodDay_Text"),
        "days"   => LocalizationManager.GetLocalizedString("ReferPeriodDays_Text"),
        "week"   => LocalizationManager.GetLocalizedString("ReferPeriodWeek_Text"),
        "weeks"  => LocalizationManager.GetLocalizedString("ReferPeriodWeeks_Text"),
        "month"  => LocalizationManager.GetLocalizedString("ReferPeriodMonth_Text"),
        "months" => LocalizationManager.GetLocalizedString("ReferPeriodMonths_Text"),
        "year"   => LocalizationManager.GetLocalizedString("ReferPeriodYear_Text"),
        "years"  => LocalizationManager.GetLocalizedString("ReferPeriodYears_Text"),
        _        => unit
    };

    /// <summary>
    /// Number of friends who have registered using this user's referral code
    /// </summary>
    public int FriendsRegistered
    {
        get => _friendsRegistered;
        set => this.RaiseAndSetIfChanged(ref _friendsRegistered, value);
    }

    /// <summary>
    /// Number of invited friends who have made a purchase (activated referral)
    /// </summary>
    public int FriendsPurchased
    {
        get => _friendsPurchased;
        set => this.RaiseAndSetIfChanged(ref _friendsPurchased, value);
    }

    /// <summary>
    /// Total VIP days the user has collected through the referral program
    /// </summary>
    public int VipDaysCollected
    {
        get => _vipDaysCollected;
        set => this.RaiseAndSetIfChanged(ref _vipDaysCollected, value);
    }

    /// <summary>
    /// Filled from localization in the constructor and possibly replaced by server descriptions in
    /// LoadDataAsync.
    /// </summary>
    private string _referrerStep1 = string.Empty;
    private string _referrerStep2 = string.Empty;
    private string _referrerStep3 = string.Empty;

    private string _receivedStep1 = string.Empty;
    private string _receivedStep2 = string.Empty;
    private string _receivedStep3 = string.Empty;

    public string ReferrerStep1
    {
        get => _referrerStep1;
        set => this.RaiseAndSetIfChanged(ref _referrerStep1, value);
    }
    public string ReferrerStep2
    {
        get => _referrerStep2;
        set => this.RaiseAndSetIfChanged(ref _referrerStep2, value);
    }
    public string ReferrerStep3
    {
        get => _referrerStep3;
        set => this.RaiseAndSetIfChanged(ref _referrerStep3, value);
    }
    public string ReceivedStep1
    {
        get => _receivedStep1;
        set => this.RaiseAndSetIfChanged(ref _receivedStep1, value);
    }
    public string ReceivedStep2
    {
        get => _receivedStep2;
        set => this.RaiseAndSetIfChanged(ref _receivedStep2, value);
    }
    public string ReceivedStep3
    {
        get => _receivedStep3;
        set => this.RaiseAndSetIfChanged(ref _receivedStep3, value);
    }

    /// <summary>
    /// Navigates back to the previous page
    /// </summary>
    public void GoBack()
    {
        // The top of the history is the current page, so it is popped first and the entry beneath
        // it becomes the target. With history [X, ReferFriends], both are popped and X is passed
        // to SetCurrentPage with addToHistory set; with a single entry the target is null.
        if (WindowState.PageHistory.Count > 0)
        {
            WindowState.PageHistory.Pop();
            WindowState.SetCurrentPage(
                WindowState.PageHistory.Count > 0 ? WindowState.PageHistory.Pop() : null,
                addToHistory: true);
        }
    }

    /// <summary>
    /// Copies the referral code to clipboard
    /// </summary>
    public async Task CopyReferralCodeAsync(Avalonia.Controls.Window window)
    {
        await _copyService.OnCopyAsync(window, _referralCode);
    }

    /// <summary>
    /// Copies the full share invitation text (URL + code) to clipboard
    /// </summary>
    public async Task CopyShareMessageAsync(Avalonia.Controls.Window window)
    {
        // The share text embeds _shareUrl, which stays empty until the sharing URL request
        // succeeds.
        await _copyService.OnCopyAsync(window, GetShareMessage());
    }

    // Load referral data from backend
    private async Task LoadDataAsync()
    {
        // ── Resolve language enum → server language string ──
        var language = StateManager.SettingState.Language switch
        {
            LanguageEnum.zh_Hans  => "zhs",
            _                               => "en"
        };

        // ── Extract vars ──
        var externalId    = StateManager.UserState.User?.ExternalId    ?? string.Empty;
        var externalToken = StateManager.UserState.User?.ExternalToken ?? string.Empty;

        // Kick off all three requests in parallel before awaiting any result.
        var referralTask = _promotionService.GetReferralAsync(language, 10);
        var sharingUrlTask = _userService.GetSharingUrlAsync(_appName, 10); 
        // A missing token skips the per-user statistics request; a completed null result takes its
        // place so Task.WhenAll still receives three tasks.
        var userReferralTask = string.IsNullOrEmpty(externalToken)
            ? Task.FromResult<BaseResult<UserReferral>?>(null)
            : _promotionService.GetUserReferralAsync(externalToken, 10);

        // Waits for all three requests before using any result, so the awaits that follow only
        // read values that are already complete.
        await Task.WhenAll(referralTask, sharingUrlTask, userReferralTask);

        // ── Update SharingUrl,qrUrl immediately when ready ──
        var urlResult = await sharingUrlTask;
        if (urlResult.Success && !string.IsNullOrEmpty(urlResult.Data))
        {
            // With an id, the URL gains an id query parameter: base URL B and id K become B?id=K.
            // That full string is both stored for sharing and encoded into the QR code.
            string qrUrl = string.IsNullOrEmpty(externalId)
                ? urlResult.Data
                : urlResult.Data + "?id=" + externalId;

            _shareUrl = qrUrl;
            // GenerateQrCode runs on the UI thread because it constructs an Avalonia Bitmap.
            await Dispatcher.UIThread.InvokeAsync(() => GenerateQrCode(qrUrl));
        }

        // ── Update reward period and step texts ──
        var referralResult = await referralTask;
        if (referralResult.Success && referralResult.Data != null)
        {
            var referral = referralResult.Data;

            if (referral.RefTimePeriod != null)
            {
                var tp = referral.RefTimePeriod;
                // Builds the unit key that LocalizePeriodUnit expects, using the singular only
                // when Num is exactly 1: Week with Num 1 gives "week" and with Num 2 gives
                // "weeks". Periods not listed fall back to "days".
                var unit = tp.Period switch
                {
                    Period.Day   => tp.Num == 1 ? "day"    : "days",
                    Period.Week  => tp.Num == 1 ? "week"   : "weeks",
                    Period.Month => tp.Num == 1 ? "month"  : "months",
                    Period.Year  => tp.Num == 1 ? "year"   : "years",
                    _            => "days" // fallback
                };
                await Dispatcher.UIThread.InvokeAsync(() =>
                {
                    RefPeriodNum  = tp.Num;
                    RefPeriodUnit = unit;
                    // ReferrerStep3 is a stored field, not a computed one, so it must be
                    // reassigned after the period changes to pick up the new label.
                    ReferrerStep3 = RefStep03Text;
                });
            }

            if (!string.IsNullOrWhiteSpace(referral.DescRefuser))
            {
                // Server text separates steps with blank lines, and only the first three parts are
                // used. For "A\n\nB", step one becomes A and step two B, while step three keeps
                // its previous text. Because this runs after the period update, a third part
                // overrides the period-based step three.
                var parts = referral.DescRefuser.Split(new[] { "\n\n" }, StringSplitOptions.None);
                await Dispatcher.UIThread.InvokeAsync(() =>
                {
                    if (parts.Length > 0) ReferrerStep1 = parts[0].Trim();
                    if (parts.Length > 1) ReferrerStep2 = parts[1].Trim();
                    if (parts.Length > 2) ReferrerStep3 = parts[2].Trim();
                });
            }

            if (!string.IsNullOrWhiteSpace(referral.DescUser))
            {
                // Same splitting for the steps shown to the invited friend; missing parts keep
                // their localized defaults.
                var parts = referral.DescUser.Split(new[] { "\n\n" }, StringSplitOptions.None);
                await Dispatcher.UIThread.InvokeAsync(() =>
                {
                    if (parts.Length > 0) ReceivedStep1 = parts[0].Trim();
                    if (parts.Length > 1) ReceivedStep2 = parts[1].Trim();
                    if (parts.Length > 2) ReceivedStep3 = parts[2].Trim();
                });
            }
        }

        var userReferralResult = await userReferralTask;
        // A null result, an unsuccessful result or missing data leaves the statistics at their
        // previous values, which start at zero.
        if (userReferralResult?.Success == true && userReferralResult.Data is { } userReferral)
        {
            int purchased = 0;
            // The purchase count arrives as text in the Extends dictionary; a missing key or a
            // non-numeric value leaves it at 0.
            if (userReferral.Extends.TryGetValue("num_purchase_user", out var purchasedText)
                && int.TryParse(purchasedText, out var parsedPurchased))
                purchased = parsedPurchased;

            // Converts each collected period to days, sums them, floors the total and clamps it at
            // zero. One week plus 12 hours gives 7 + 0.5 = 7.5, which is shown as 7.
            int totalVipDays = (int)Math.Max(0,
                Math.Floor(userReferral.FreeVipCollected.Sum(tp => NormalizedDays(tp))));

            await Dispatcher.UIThread.InvokeAsync(() =>
            {
                FriendsRegistered = userReferral.NumRefUser;
                FriendsPurchased  = purchased;
                VipDaysCollected  = totalVipDays;
            });
        }
    }

	public string GetShareMessage()
	{
		// The template takes the share URL as {0} and the referral code as {1}; literal
		// backslash-n sequences in the localized text become real line breaks.
		var template = LocalizationManager.GetLocalizedString("ReferShareMessage_Text");
		var msg      = string.Format(template, _shareUrl, _referralCode);
		return msg.Replace("\\n", "\n");
	}

	/// <summary>
	/// Uses approximate conversions: a month counts as 30 days and a year as 365. Hours and minutes
	/// become fractions of a day, and unlisted periods are taken as days.
	/// </summary>
	private static double NormalizedDays(TimePeriod tp) => tp.Period switch
	{
		Period.Day   => tp.Num,
		Period.Week  => tp.Num * 7d,
		Period.Month => tp.Num * 30d,
		Period.Year  => tp.Num * 365d,
		Period.Hour  => tp.Num / 24d,
		Period.Minutes => tp.Num / 1440d,
		_            => tp.Num
	};

	/// <summary>Generates a QR code bitmap for the given URL string.</summary>
	private void GenerateQrCode(string content)
	{
		// Blank content returns early and leaves the current bitmap unchanged.
		if (string.IsNullOrWhiteSpace(content)) return;

		try
		{
			var qrGenerator = new QRCodeGenerator();
			// Uses error correction level Q; each module is drawn 10 pixels wide with a quiet-zone
			// border, producing PNG bytes.
			var qrCodeData  = qrGenerator.CreateQrCode(content, QRCodeGenerator.ECCLevel.Q);

			var qrCode   = new PngByteQRCode(qrCodeData);
			byte[] bytes = qrCode.GetGraphic(pixelsPerModule: 10, drawQuietZones: true);

			using var ms = new MemoryStream(bytes);
			// Must construct Bitmap on the UI thread (Avalonia bitmaps require it)
			QrCodeBitmap = new Bitmap(ms);
		}
		catch (Exception ex)
		{
			// Failures are only logged; QrCodeBitmap keeps its previous value, which starts as
			// null.
			LogHelper.Error($"QR code generation failed: {ex.Message}", nameof(GenerateQrCode));
		}
	}
}
