/*
 * Runs a purchase page: it loads products, payment methods and the user's available vouchers,
 * keeps the chosen product, payment method and voucher consistent with one another, and places an
 * order whose payment page opens in the browser. Loads start from the language and login
 * subscriptions, from navigation, and from a 30-second background refresh that leaves the busy
 * flag alone and stays silent on errors. Each loader makes its network call and then posts the
 * resulting collection and selection changes to the UI dispatcher. The product, payment-method and
 * voucher setters chain into AutoSelectBestVoucher and ApplyVoucherDiscount, so the per-product
 * discount fields follow every selection change. Once a payment page opens, a background loop
 * polls that order until it finishes, fails or 30 minutes pass.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reactive;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Windows.Input;
using Avalonia;
using Avalonia.Input;
using Avalonia.Platform.Storage;
using Avalonia.Controls;
using Avalonia.Controls.ApplicationLifetimes;
using Avalonia.Controls.Notifications;
using Avalonia.Media.Imaging;
using Avalonia.Threading;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using ReactiveUI;
using IxreZo.Core.Managers;
using IxreZo.Core.Models.Data;
using IxreZo.Core.Services;
using IxreZo.Core.Enums;
using IxreZo.Desktop.States;
using IxreZo.Desktop.Enums;
using IxreZo.Core.Models.Results.Base;
using static Evlalor.Services.Order.GetPaymentMethods;
using Evlalor.Types;
using IxreZo.Core.Helpers;
using static Evlalor.Services.Order.GetOrder;
using System.Collections.Generic;
using System.Threading.Tasks;
using IxreZo.Desktop.Views.Dialogs;
using IxreZo.Desktop.Services;
using IxreZo.Desktop.Options;
using System.Threading;

namespace IxreZo.Desktop.ViewModels
{
	/// <summary>
	/// Page view model registered under PageName.Purchase. The loaders apply their results inside
	/// Dispatcher.UIThread.Post callbacks, so the observable collections are rebuilt on the UI
	/// thread even though the fetches may finish elsewhere.
	/// </summary>
	public class PurchaseViewModel : PageViewModel
	{
		protected readonly IWindowState WindowState;
		private readonly IProductService _productService;
		private readonly IOrderService _orderService;
		private readonly IPromotionService _promotionService;
		private readonly INotificationService _notificationService;
		private readonly IUserManager _userManager;
		private readonly IAuthManager _authManager;
		private readonly IDialogService _dialogService;
		private readonly AppSettings _appSettings;
		/// <summary>
		/// Set by SelectVoucher and cleared whenever SelectedProduct is assigned. While it is true,
		/// AutoSelectBestVoucher keeps the current voucher, unless that voucher stops being
		/// applicable, instead of picking the largest discount.
		/// </summary>
		private bool _userManuallySelectedVoucher;

		public IStateManager StateManager { get; }

		private ObservableCollection<ProductViewModel> _products = new ObservableCollection<ProductViewModel>();
		public ObservableCollection<ProductViewModel> Products
		{
			get => _products;
			set => this.RaiseAndSetIfChanged(ref _products, value);
		}

		private ProductViewModel _selectedProduct;
		public ProductViewModel SelectedProduct
		{
			get => _selectedProduct;
			set
			{
				// The manual flag is reset before AutoSelectBestVoucher, so a newly chosen product
				// always gets an automatic pick. The final ApplyVoucherDiscount call also covers a
				// null product, where AutoSelectBestVoucher returns without assigning a voucher.
				this.RaiseAndSetIfChanged(ref _selectedProduct, value);
				this.RaisePropertyChanged(nameof(CurrentCurrencySuffix));
				_userManuallySelectedVoucher = false;
				AutoSelectBestVoucher();
				ApplyVoucherDiscount();
			}
		}

		private IxreZo.Core.Models.Data.Voucher _selectedVoucher;
		public IxreZo.Core.Models.Data.Voucher SelectedVoucher
		{
			get => _selectedVoucher;
			set
			{
				// RaiseAndSetIfChanged only makes the notification conditional, so
				// ApplyVoucherDiscount runs on every assignment, including one that repeats the
				// same voucher.
				this.RaiseAndSetIfChanged(ref _selectedVoucher, value);
				ApplyVoucherDiscount();
				this.RaisePropertyChanged(nameof(HasVoucher));
			}
		}

		public bool HasVoucher => SelectedVoucher != null;

		/// <summary>
		/// Replaced as a whole by LoadVouchersCountAsync rather than edited. It holds only vouchers
		/// the server reported as Available.
		/// </summary>
		private List<IxreZo.Core.Models.Data.Voucher> _availableVouchers = new List<IxreZo.Core.Models.Data.Voucher>();

		private int _availableVoucherCount;
		public int AvailableVoucherCount
		{
			get => _availableVoucherCount;
			set => this.RaiseAndSetIfChanged(ref _availableVoucherCount, value);
		}

		public ICommand GoToVouchersCommand { get; }

		private ObservableCollection<PaymentMethodViewModel> _paymentMethods = new ObservableCollection<PaymentMethodViewModel>();
		public ObservableCollection<PaymentMethodViewModel> PaymentMethods
		{
			get => _paymentMethods;
			set => this.RaiseAndSetIfChanged(ref _paymentMethods, value);
		}

		private PaymentMethodViewModel _selectedPaymentMethod;
		public PaymentMethodViewModel SelectedPaymentMethod
		{
			get => _selectedPaymentMethod;
			set
			{
				// Every product is told whether crypto is chosen. A selected voucher with no USD
				// entry is then dropped, because the crypto discount is read from the voucher's
				// USD price. For example, switching to crypto with a voucher priced only in
				// another currency clears the voucher before the discount is reapplied.
				this.RaiseAndSetIfChanged(ref _selectedPaymentMethod, value);
				this.RaisePropertyChanged(nameof(CurrentCurrencySuffix));
				if (Products is not null)
				{
					foreach (var p in Products)
					{
						p.IsCryptoSelected = value?.Method == PayMethod.Crypto;
					}
				}
				if (SelectedVoucher != null && value?.Method == PayMethod.Crypto)
				{
					bool hasUsd = SelectedVoucher.OriginPriceList.Any(p => p.Currency.Equals("USD", StringComparison.OrdinalIgnoreCase));
					if (!hasUsd)
					{
						SelectedVoucher = null;
					}
				}
				ApplyVoucherDiscount();
			}
		}

		/// <summary>
		/// Crypto always shows " USDT". Otherwise the selected product's Currency is shown, or "
		/// USD" when no product is selected or its Currency is null. The leading space lets the
		/// suffix be appended directly to an amount.
		/// </summary>
		public string CurrentCurrencySuffix => SelectedPaymentMethod?.Method == PayMethod.Crypto ? " USDT" : " " + (SelectedProduct?.Currency ?? "USD");

		private bool _isLoading;
		public bool IsLoading
		{
			get => _isLoading;
			set => this.RaiseAndSetIfChanged(ref _isLoading, value);
		}

		private bool _isPromotion;
		public bool IsPromotion
		{
			get => _isPromotion;
			set => this.RaiseAndSetIfChanged(ref _isPromotion, value);
		}

		private TimeSpan _promotionTimeLeft;
		public TimeSpan PromotionTimeLeft
		{
			get => _promotionTimeLeft;
			set
			{
				// The four component properties are computed from the field, so each one is
				// re-announced here. For example, a duration of 1 day 02:03:04 gives 1, 2, 3 and
				// 4.
				this.RaiseAndSetIfChanged(ref _promotionTimeLeft, value);
				this.RaisePropertyChanged(nameof(PromotionDays));
				this.RaisePropertyChanged(nameof(PromotionHours));
				this.RaisePropertyChanged(nameof(PromotionMinutes));
				this.RaisePropertyChanged(nameof(PromotionSeconds));
			}
		}

		/// <summary>
		/// These are the TimeSpan components, not totals: Hours stays within 0–23 and Minutes and
		/// Seconds within 0–59.
		/// </summary>
		public int PromotionDays => _promotionTimeLeft.Days;
		public int PromotionHours => _promotionTimeLeft.Hours;
		public int PromotionMinutes => _promotionTimeLeft.Minutes;
		public int PromotionSeconds => _promotionTimeLeft.Seconds;

		private DispatcherTimer _promotionTimer;
		private DispatcherTimer _refreshTimer;
		private IDisposable _languageSubscription;
		private IDisposable _authSubscription;

		public ICommand CreateOrderCommand { get; }

		public PurchaseViewModel(
			IStateManager stateManager,
			IWindowState windowState,
			IProductService productService,
			IOrderService orderService,
			IPromotionService promotionService,
			INotificationService notificationService,
			IUserManager userManager,
			IAuthManager authManager,
			IDialogService dialogService,
			IOptions<AppSettings> appSettingsOptions) : base(PageName.Purchase)
		{
			StateManager = stateManager ?? throw new ArgumentNullException(nameof(stateManager));
			WindowState = windowState ?? throw new ArgumentNullException(nameof(windowState));
			_productService = productService ?? throw new ArgumentNullException(nameof(productService));
			_orderService = orderService ?? throw new ArgumentNullException(nameof(orderService));
			_promotionService = promotionService ?? throw new ArgumentNullException(nameof(promotionService));
			_notificationService = notificationService ?? throw new ArgumentNullException(nameof(notificationService));
			_userManager = userManager ?? throw new ArgumentNullException(nameof(userManager));
			_authManager = authManager ?? throw new ArgumentNullException(nameof(authManager));
			_dialogService = dialogService ?? throw new ArgumentNullException(nameof(dialogService));
			_appSettings = appSettingsOptions?.Value ?? throw new ArgumentNullException(nameof(appSettingsOptions));

			CreateOrderCommand = ReactiveCommand.CreateFromTask(CreateOrderAsync);
			GoToVouchersCommand = ReactiveCommand.Create(GoToVouchers);

			// WhenAnyValue emits the current language as soon as it is subscribed, so construction
			// itself starts a foreground load. Each later language change reloads so that product
			// and payment titles come back localized.
			_languageSubscription = StateManager.SettingState
				.WhenAnyValue(x => x.Language)
				.Subscribe(async _ =>
				{
					await LoadDataAsync(false);
				});

			// This also fires once at construction with the current login state. On logout the
			// voucher is cleared before reloading, so a voucher from the previous account cannot
			// be sent with a new order. The reload then runs with an empty token.
			_authSubscription = StateManager.UserState
				.WhenAnyValue(x => x.IsAuthenticated)
				.Subscribe(async isAuthenticated =>
				{
					// Clear selected voucher when user logs out
					if (!isAuthenticated)
					{
						SelectedVoucher = null;
					}
					await LoadDataAsync(false);
				});

			// Every 30 seconds a background reload runs. The change checks in the loaders keep the
			// lists and the current selections intact when the server data has not changed.
			_refreshTimer = new DispatcherTimer
			{
				Interval = TimeSpan.FromSeconds(30)
			};
			_refreshTimer.Tick += async (sender, e) =>
			{
				await LoadDataAsync(true);
			};
			_refreshTimer.Start();
		}

		private CancellationTokenSource? _pollingCts;

		/// <summary>
		/// Cancels any earlier polling first, so only the most recently launched order is watched.
		/// The user's token is read once, when polling starts.
		/// </summary>
		private void StartPollingOrderStatus(long orderId)
		{
			_pollingCts?.Cancel();
			_pollingCts = new CancellationTokenSource();
			var token = _pollingCts.Token;

			_ = Task.Run(async () =>
			{
				int maxRetries = 360; // 360 * 5s = 30 minutes
				int delayMs = 5000;
				var authToken = StateManager.UserState.User?.ExternalToken ?? string.Empty;

				// An unsuccessful result or a non-terminal state is simply retried after the
				// delay. Only Completed, or one of the four failure states, ends the loop early.
				for (int i = 0; i < maxRetries; i++)
				{
					// Cancellation is checked before each request, so a newer order stops this
					// loop within one delay period.
					if (token.IsCancellationRequested) return;

					var result = await _orderService.GetOrderAsync(authToken, orderId, 10);
					if (result.Success && result.Data != null)
					{
						var state = result.Data.State;
						if (state == OrderState.Completed)
						{
							// The success dialog runs on the UI thread. The session check
							// afterwards refreshes the user's status, and its failure is only
							// logged.
							Dispatcher.UIThread.Post(async () =>
							{
								await _dialogService.ShowDialogAsync(new PaymentSuccessDialogView());
								// Update VIP status after successful payment
								try
								{
									await _authManager.CheckSessionAsync(_appSettings.AppId);
								}
								catch (Exception ex)
								{
									LogHelper.Error($"Failed to update VIP status after successful payment", nameof(StartPollingOrderStatus));
								}
							});
							return;
						}
						else if (state == OrderState.Timeout || state == OrderState.Fail || state == OrderState.Close || state == OrderState.Cancel)
						{
							Dispatcher.UIThread.Post(() =>
							{
								LogHelper.Error($"Payment was not completed or failed with the status.{state}", nameof(StartPollingOrderStatus));
							});
							return;
						}
					}

					// Cancelling during the wait ends the task through the exception that
					// Task.Delay throws, not through the check at the top of the loop.
					await Task.Delay(delayMs, token);
				}

				// The timeout is logged only when all 360 attempts ran out, not when a newer order
				// cancelled this loop.
				if (!token.IsCancellationRequested)
				{
					Dispatcher.UIThread.Post(() =>
					{
						LogHelper.Error("Payment polling timed out after 30 minutes.", nameof(StartPollingOrderStatus));
					});
				}
			}, token);
		}

		/// <summary>
		/// An unauthenticated user is sent to the Login page without an order being created. A
		/// missing product or payment method makes this return silently.
		/// </summary>
		private async Task CreateOrderAsync()
		{
			if (!StateManager.UserState.IsAuthenticated)
			{
				// Navigate to Login page
				WindowState.SetCurrentPage(PageName.Login, true);
				return;
			}

			if (SelectedProduct == null || SelectedPaymentMethod == null)
			{
				return;
			}

			// IsLoading stays on while the order request is in flight. Any exception is turned
			// into a generic error notification.
			IsLoading = true;

			try
			{
				var token = StateManager.UserState.User?.ExternalToken ?? string.Empty;
				// Crypto orders are placed in USDT. Other orders use the product's RawCurrency
				// rather than the display Currency.
				string currencyForOrder = SelectedPaymentMethod.Method == PayMethod.Crypto ? "USDT" : SelectedProduct.RawCurrency;

				// A single unit is ordered. A voucher id of 0 is sent when no voucher is selected.
				var result = await _orderService.CreateOrderAsync(
					token,
					SelectedProduct.Product.Id,
					SelectedPaymentMethod.Method,
					SelectedPaymentMethod.PayGather.OrderVendor,
					currencyForOrder,
					1, // count
					SelectedVoucher?.Id ?? 0,
					10);

				if (result.Success && result.Data != null)
				{
					var payUrl = result.Data.PayUrl;
					// A successful result with an empty PayUrl does nothing further, and no
					// polling starts for it.
					if (!string.IsNullOrEmpty(payUrl))
					{
						// Open the pay URL in default browser
						Dispatcher.UIThread.Post(async () =>
						{
							// The browser is opened through the main window's launcher, so this
							// step needs a classic desktop lifetime. Polling starts only after the
							// launch succeeds.
							var lifetime = Application.Current?.ApplicationLifetime as IClassicDesktopStyleApplicationLifetime;
							if (lifetime?.MainWindow != null)
							{
								var success = await lifetime.MainWindow.Launcher.LaunchUriAsync(new Uri(payUrl));
								if (!success)
								{
									LogHelper.Error("Failed to launch purchase URI", nameof(CreateOrderAsync));
									_notificationService.Notify("MessageGenericError_Text", NotificationType.Error);
								}
								else
								{
									StartPollingOrderStatus(result.Data.Id);
								}
							}
						});
					}
				}
				else
				{
					// The server's message becomes the notification text when there is one.
					// Otherwise the generic resource key is used.
					var errorMessage = result.Message ?? "MessageGenericError_Text";
					LogHelper.Error($"Failed to create order: {errorMessage}", nameof(CreateOrderAsync));
					Dispatcher.UIThread.Post(() =>
					{
						_notificationService.Notify(errorMessage, NotificationType.Error);
					});
				}
			}
			catch (Exception ex)
			{
				LogHelper.Error($"Failed to create order", nameof(CreateOrderAsync));
				Dispatcher.UIThread.Post(() =>
				{
					_notificationService.Notify("MessageGenericError_Text", NotificationType.Error);
				});
			}
			finally
			{
				// This runs once the order request completes. The posted browser launch may still
				// run after IsLoading has been turned off.
				IsLoading = false;
			}
		}

		/// <summary>
		/// The three loaders run concurrently. Each one catches its own exceptions, so WhenAll
		/// waits for all of them. The busy flag is touched only for foreground loads.
		/// </summary>
		private async Task LoadDataAsync(bool isBackground)
		{
			if (!isBackground) IsLoading = true;
			try
			{
				await Task.WhenAll(
					LoadProductsAsync(isBackground),
					LoadPaymentMethodsAsync(isBackground),
					LoadVouchersCountAsync(isBackground)
				);
			}
			finally
			{
				if (!isBackground) IsLoading = false;
			}
		}

		private async Task LoadProductsAsync(bool isBackground)
		{
			try
			{
				string token = StateManager.UserState.User?.ExternalToken ?? string.Empty;
				string language = StateManager.SettingState.Language.ToString();

				var result = await _productService.GetProductsAsync(token, language, 10);

				if (result.Success && result.Data != null)
				{
					Dispatcher.UIThread.Post(() =>
					{
						var newProducts = new List<ProductViewModel>();
						bool p_isPromotion = false;

						foreach (var product in result.Data)
						{
							bool p_isDiscount = false;
							// A product counts as discounted when its "discount" entry parses to a
							// value above zero. If both window entries parse as Unix seconds, the
							// discount applies only while now is between them, inclusive. If
							// either entry is missing or unparseable, the discount is treated as
							// always active. For example, with start 1000, end 4600 and now 2000,
							// the discount is active and 2600 seconds remain.
							if (product.Extends.TryGetValue("discount", out var discountStr) &&
								double.TryParse(discountStr, out var discountVal) &&
								discountVal > 0)
							{
								string p_discount_start = string.Empty, p_discount_end = string.Empty;
								if (product.Extends.TryGetValue("discount_start", out p_discount_start)
									&& long.TryParse(p_discount_start, out var p_discount_start_time)
									&& product.Extends.TryGetValue("discount_end", out p_discount_end)
									&& long.TryParse(p_discount_end, out var p_discount_end_time))
								{
									var p_start_time = DateTimeOffset.FromUnixTimeSeconds(p_discount_start_time);
									var p_end_time = DateTimeOffset.FromUnixTimeSeconds(p_discount_end_time);
									var p_utc_now = DateTimeOffset.UtcNow;
									if (p_utc_now >= p_start_time && p_utc_now <= p_end_time)
									{
										p_isDiscount = true;
										p_isPromotion = true;
										var timeLeft = p_end_time - p_utc_now;
										if (timeLeft.TotalSeconds > 0)
										{
											// Every in-window product restarts the countdown, so
											// the last such product in server order sets the time
											// shown.
											StartPromotionTimer(timeLeft);
										}
									}
								}
								else
								{
									p_isDiscount = true;
									p_isPromotion = true;
								}
							}

							var vm = new ProductViewModel(product, p_isDiscount, language, StateManager);
							vm.IsCryptoSelected = SelectedPaymentMethod?.Method == PayMethod.Crypto;
							newProducts.Add(vm);
						}

						// The promotion banner shows if any product is discounted. When none is, a
						// running countdown is stopped.
						IsPromotion = p_isPromotion;
						if (!p_isPromotion)
						{
							_promotionTimer?.Stop();
						}

						// Sort by TotalDays descending
						newProducts = newProducts
							.OrderByDescending(x => x.TotalDays)
							.ToList();

						// Idetify the product with the highest SaveValue (excluding default products) as the "Best Deal".
						var best = newProducts
							.Where(x => !x.IsDefault)
							.OrderByDescending(x => x.SaveValue)
							.FirstOrDefault();

						// OrderByDescending is stable, so when SaveValue ties, the product listed
						// first after the TotalDays sort becomes the best deal.
						if (best != null)
						{
							best.IsBestDeal = true;
						}

						// Products are compared position by position on the listed fields. Sorting
						// first makes the positions comparable between refreshes.
						bool hasChanged = false;
						if (Products.Count != newProducts.Count)
						{
							hasChanged = true;
						}
						else
						{
							for (int i = 0; i < Products.Count; i++)
							{
								if (Products[i].Product.Id != newProducts[i].Product.Id ||
									Products[i].Language != newProducts[i].Language ||
									Products[i].RawCurrency != newProducts[i].RawCurrency ||
									Products[i].OriginalAmount != newProducts[i].OriginalAmount ||
									Products[i].DiscountValue != newProducts[i].DiscountValue ||
									Products[i].IsBestDeal != newProducts[i].IsBestDeal)
								{
									hasChanged = true;
									break;
								}
							}
						}

						if (hasChanged)
						{
							// The previous selection is restored by product Id and falls back to
							// the first product. Either assignment goes through the
							// SelectedProduct setter, so the voucher is re-picked automatically.
							var prevSelectedId = SelectedProduct?.Product?.Id;
							Products.Clear();
							foreach (var p in newProducts) Products.Add(p);
							if (Products.Any())
							{
								if (prevSelectedId != null)
								{
									SelectedProduct = Products.FirstOrDefault(p => p.Product.Id == prevSelectedId) ?? Products.First();
								}
								else
								{
									SelectedProduct = Products.First();
								}
							}
						}
						else
						{
							// When nothing changed, the existing view models are kept along with
							// their selection and voucher state, and the new ones are discarded
							// after only the text is refreshed.
							foreach (var p in Products)
							{
								p.RefreshLocalization();
							}
						}
					});
				}
			}
			catch (Exception ex)
			{
				LogHelper.Error($"Failed to load products", nameof(LoadProductsAsync));
				if (!isBackground)
				{
					Dispatcher.UIThread.Post(() =>
					{
						_notificationService.Notify("MessageGenericError_Text", NotificationType.Error);
					});
				}
			}
		}

		/// <summary>
		/// Replaces any running countdown. Each one-second tick subtracts a second. For example, 3
		/// seconds counts down to 2, 1 and 0, and the fourth tick stops the timer and hides the
		/// promotion.
		/// </summary>
		private void StartPromotionTimer(TimeSpan duration)
		{
			PromotionTimeLeft = duration;
			_promotionTimer?.Stop();
			_promotionTimer = new DispatcherTimer
			{
				Interval = TimeSpan.FromSeconds(1)
			};
			_promotionTimer.Tick += (sender, e) =>
			{
				if (PromotionTimeLeft.TotalSeconds > 0)
				{
					PromotionTimeLeft = PromotionTimeLeft.Subtract(TimeSpan.FromSeconds(1));
				}
				else
				{
					_promotionTimer.Stop();
					IsPromotion = false;
				}
			};
			_promotionTimer.Start();
		}


		/// <summary>
		/// Only the Method at each position is compared. A change in titles alone therefore
		/// refreshes the existing entries instead of rebuilding them and resetting the selection.
		/// </summary>
		private async Task LoadPaymentMethodsAsync(bool isBackground)
		{
			try
			{
				string language = StateManager.SettingState.Language.ToString();

				var result = await _orderService.GetPaymentMethodsAsync(language, 10);
				if (result.Success && result.Data != null)
				{
					Dispatcher.UIThread.Post(() =>
					{
						var newMethods = new List<PaymentMethodViewModel>();
						foreach (var gather in result.Data.PayGathers)
						{
							// Each entry gets a reference to this view model.
							newMethods.Add(new PaymentMethodViewModel(gather, this));
						}

						bool hasChanged = false;
						if (PaymentMethods.Count != newMethods.Count)
						{
							hasChanged = true;
						}
						else
						{
							for (int i = 0; i < PaymentMethods.Count; i++)
							{
								if (PaymentMethods[i].Method != newMethods[i].Method)
								{
									hasChanged = true;
									break;
								}
							}
						}

						if (hasChanged)
						{
							var prevSelectedMethod = SelectedPaymentMethod?.Method;
							PaymentMethods.Clear();
							foreach (var m in newMethods) PaymentMethods.Add(m);

							if (PaymentMethods.Any())
							{
								// The previous selection is restored by its Method, falling back
								// to the first entry. The setter then re-syncs the crypto flags
								// and the voucher.
								SelectedPaymentMethod = PaymentMethods.FirstOrDefault(p => p.Method == prevSelectedMethod) ?? PaymentMethods.First();
							}
						}
						else
						{
							foreach (var p in PaymentMethods)
							{
								p.RefreshTitle();
							}
						}
					});
				}
			}
			catch (Exception ex)
			{
				LogHelper.Error($"Failed to load payment methods", nameof(LoadPaymentMethodsAsync));
				if (!isBackground)
				{
					Dispatcher.UIThread.Post(() =>
					{
						_notificationService.Notify("MessageGenericError_Text", NotificationType.Error);
					});
				}
			}
		}

		/// <summary>
		/// Without a token, the stored list and count are cleared on the UI thread and the voucher
		/// is re-picked against the empty list. Failures here are only logged, even in foreground
		/// loads.
		/// </summary>
		private async Task LoadVouchersCountAsync(bool isBackground)
		{
			try
			{
				var token = StateManager.UserState.User?.ExternalToken ?? string.Empty;
				// Without a login there is no token, so the voucher list from the previous session
				// is emptied. The selected voucher is cleared separately on logout.
				if (token == string.Empty)
				{
					Dispatcher.UIThread.Post(() =>
					{
						_availableVouchers = new List<IxreZo.Core.Models.Data.Voucher>();
						AvailableVoucherCount = 0;
						AutoSelectBestVoucher();
					});
					return;
				}

				// Only simplified Chinese and US English have their own codes. Any other language
				// falls back to "zhs".
				var language = StateManager.SettingState.Language switch
				{
					LanguageEnum.zh_Hans => "zhs",
					LanguageEnum.en_US => "en",
					_ => "zhs"
				};

				// Fetch user promotions (マイクーポン)
				var userPromotionsResult = await _promotionService.GetUserPromotionsAsync(token, 0, 10);

				// Fetch all promotions (ベース情報)
				await _promotionService.GetPromotionsAsync(token, language, 0, 10);

				// Only vouchers whose server status is Available are kept, each wrapped in the
				// voucher model with the chosen language code.
				var loadedVouchers = new List<IxreZo.Core.Models.Data.Voucher>();
				if (userPromotionsResult.Success && userPromotionsResult.Data != null)
				{
					loadedVouchers.AddRange(userPromotionsResult.Data
						.Where(p => p.Status == VoucherStatus.Available)
						.Select(p => new IxreZo.Core.Models.Data.Voucher(p, language)));
				}

				Dispatcher.UIThread.Post(() =>
				{
					_availableVouchers = loadedVouchers;
					AvailableVoucherCount = _availableVouchers.Count;

					// Auto-select the best available voucher
					AutoSelectBestVoucher();
				});
			}
			catch (Exception ex)
			{
				LogHelper.Error($"Failed to load vouchers count", nameof(LoadVouchersCountAsync));
			}
		}

		/// <summary>
		/// Does nothing without a product. Candidates must be NotUsed and valid for the product,
		/// and under crypto they must also carry a USD price.
		/// </summary>
		private void AutoSelectBestVoucher()
		{
			if (SelectedProduct == null) return;

			// Filter: Must be NotUsed
			var activeVouchers = _availableVouchers
				.Where(v => v.Status == InternalVoucherStatus.NotUsed)
				.ToList();

			// Filter: Must be applicable and criteria met
			var applicableVouchers = activeVouchers
				.Where(v => v.VerifyProduct(SelectedProduct.Product))
				.Where(v => {
					if (SelectedPaymentMethod?.Method == PayMethod.Crypto)
					{
						return v.OriginPriceList.Any(p => p.Currency.Equals("USD", StringComparison.OrdinalIgnoreCase));
					}
					return true;
				})
				.ToList();

			// With a manual choice in place, the voucher is cleared only when it has left the
			// applicable list. A still-valid choice survives voucher reloads such as the 30-second
			// refresh.
			if (_userManuallySelectedVoucher)
			{
				// Respect manual selection until product changes
				if (SelectedVoucher == null || !applicableVouchers.Any(v => v.Id == SelectedVoucher.Id))
				{
					// This deselects only if the currently selected voucher is no longer in the applicable list
					if (SelectedVoucher != null && !applicableVouchers.Any(v => v.Id == SelectedVoucher.Id))
					{
						SelectedVoucher = null;
					}
				}
				// Still update HasNoApplicableVouchers based on active vs applicable vouchers
				SelectedProduct.HasNoApplicableVouchers = activeVouchers.Any() && !applicableVouchers.Any();
				return;
			}

			// Maximize discount
			var best = applicableVouchers
				.OrderByDescending(v => {
					if (SelectedPaymentMethod?.Method == PayMethod.Crypto)
					{
						return v.OriginPriceList.FirstOrDefault(p => p.Currency.Equals("USD", StringComparison.OrdinalIgnoreCase))?.Amount ?? 0;
					}
					return v.VoucherAmount;
				})
				.FirstOrDefault();

			SelectedVoucher = best;

			// If there are vouchers in My Vouchers but none apply to this product, flag it.
			// If there are NO vouchers in My Vouchers at all, we leave it false (hide the tag).
			SelectedProduct.HasNoApplicableVouchers = activeVouchers.Any() && !applicableVouchers.Any();
		}

		/// <summary>
		/// Only the selected product receives voucher values. Every other product is reset to no
		/// voucher, applicable, and an amount of 0.
		/// </summary>
		private void ApplyVoucherDiscount()
		{
			if (Products == null) return;

			foreach (var p in Products)
			{
				if (SelectedVoucher != null && p == SelectedProduct)
				{
					p.HasVoucherSelected = true;
					p.IsVoucherApplicable = SelectedVoucher.VerifyProduct(p.Product);
					if (p.IsVoucherApplicable)
					{
						if (SelectedPaymentMethod?.Method == PayMethod.Crypto)
						{
							 // Under crypto the voucher's USD amount is used, falling back to
							 // VoucherAmount when there is no USD entry. For example, a voucher
							 // with VoucherAmount 30 and a USD entry of 4 applies 4.
							 var usdPrice = SelectedVoucher.OriginPriceList.FirstOrDefault(pr => pr.Currency.Equals("USD", StringComparison.OrdinalIgnoreCase));
							 p.AppliedVoucherAmount = usdPrice?.Amount ?? SelectedVoucher.VoucherAmount;
						}
						else
						{
							 p.AppliedVoucherAmount = SelectedVoucher.VoucherAmount;
						}
					}
					else
					{
						p.AppliedVoucherAmount = 0;
					}
				}
				else
				{
					p.HasVoucherSelected = false;
					p.IsVoucherApplicable = true;
					p.AppliedVoucherAmount = 0;
				}
			}
		}

		/// <summary>
		/// The flag is set after the assignment, so this selection's own discount update runs
		/// first. Because assigning SelectedProduct resets the flag, it protects the choice only
		/// until the product changes.
		/// </summary>
		public void SelectVoucher(IxreZo.Core.Models.Data.Voucher voucher)
		{
			SelectedVoucher = voucher;
			_userManuallySelectedVoucher = true;
		}

		/// <summary>
		/// Purchase is pushed onto the page history so the voucher page can return here.
		/// Unauthenticated users go to Login without a history entry.
		/// </summary>
		private void GoToVouchers()
		{
			if (StateManager.UserState.IsAuthenticated)
			{
				WindowState.PageHistory.Push(PageName.Purchase);
				WindowState.SetCurrentPage(PageName.Voucher, true);
				return;
			}
			WindowState.SetCurrentPage(PageName.Login, true);
		}

		public void OnNavigatedTo()
		{
			// A foreground load whose task is discarded. Its loaders report their own errors.
			_ = LoadDataAsync(false);
		}

		public void OnNavigatedFrom()
		{
			// Only the promotion countdown stops here. The 30-second refresh, the subscriptions
			// and any order polling keep running.
			_promotionTimer?.Stop();
		}
	}
}
