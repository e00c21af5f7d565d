/*
 * Probes each configured API server with one timed gRPC product-list request and shows a status
 * row per server. The constructor loads the localized header texts, builds the CheckStatus command
 * and runs it once at once, so the check starts as soon as the page is created. CheckStatusAsync
 * picks the URL list for the current environment, preferring a saved JSON list over the built-in
 * one, then probes every URL in parallel and adds each row to ApiStatusList as its probe ends.
 * CopyStatusAsync turns those rows into a fixed-width text table under the localized headers and
 * hands it to the copy service.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Linq;
using System.Net.Http;
using System.Net.Security;
using System.Reactive;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;
using Evlalor.Services.Product;
using static Evlalor.Services.Product.Api;
using Evlalor.Types;
using Avalonia.Controls;
using Avalonia.Media;
using Grpc.Core.Interceptors;
using Microsoft.Extensions.Options;
using ReactiveUI;
using IxreZo.Core.Constants;
using IxreZo.Core.Managers;
using IxreZo.Core.Services.Grpc;
using IxreZo.Desktop.Enums;
using IxreZo.Desktop.Localizations;
using IxreZo.Desktop.Options;
using IxreZo.Desktop.Services;

namespace IxreZo.Desktop.ViewModels
{
    public class APIStatusViewModel : PageViewModel
    {
        private readonly AppSettings _appSettings;
        private readonly IStateManager _stateManager;
        private readonly ICopyService _copyService;
        private readonly ClientMetadataInterceptor _interceptor;
        /// <summary>
        /// One table row per server; a speed of -1 marks a failed probe, and the POST fields keep
        /// their defaults (null and 0) because the probe never sets them.
        /// </summary>
        public class ApiStatus
        {
            public string ApiName { get; set; }
            public string GetStatus { get; set; }
            public long GetSpeedMs { get; set; }
            public string PostStatus { get; set; }
            public long PostSpeedMs { get; set; }
        }

        private ObservableCollection<ApiStatus> _apiStatusList = new();
        private string _copywordtxt = string.Empty;
        private string _checkstatustxt = string.Empty;
        private string _apinametxt = string.Empty;
        private string _apispeedtxt = string.Empty;
        public APIStatusViewModel(
            IStateManager stateManager,
            IOptions<AppSettings> appSettings,
            ICopyService copyService,
            ClientMetadataInterceptor interceptor)
            : base(PageName.APIStatus)
        {
            _stateManager = stateManager ?? throw new ArgumentNullException(nameof(stateManager));
            _appSettings = appSettings.Value;
            _copyService = copyService ?? throw new ArgumentNullException(nameof(copyService));
            _interceptor = interceptor ?? throw new ArgumentNullException(nameof(interceptor));
            // Runs before the command is built, so the header texts are already set when the first
            // check finishes or a copy is made.
            UpdateAPIStatusTexts();
            CheckStatus = ReactiveCommand.CreateFromTask(
             CheckStatusAsync
             );
             CheckStatus.Execute().Subscribe();
        }

        private async Task CheckStatusAsync()
        {

            // Built-in URL list for the environment, replaced below by the saved list from
            // settings when one is stored.
            List<string> baseUrls = _stateManager.AppState.Environment== CoreConstants.EnvironmentTypeEnum.Production? CoreConstants.Urls.ProductionUrls : CoreConstants.Urls.StagingUrl;
            string savedBaseUrlsJson = _stateManager.AppState.Environment==CoreConstants.EnvironmentTypeEnum.Production?_stateManager.SettingState.ProductionBaseurls: _stateManager.SettingState.StagingBaseurls;
            if (!string.IsNullOrEmpty(savedBaseUrlsJson))
                baseUrls = JsonSerializer.Deserialize<List<string>>(savedBaseUrlsJson);
            // An empty list returns before Clear, so rows from an earlier check stay on screen.
            if (baseUrls.Count == 0) return;
            // Each async lambda runs up to its first await and then waits, so all servers are
            // probed at the same time; rows are added in the order the probes finish, not in list
            // order.
            ApiStatusList.Clear();
            var tasks = baseUrls.Select(async url =>
            {
                string getStatus = "";
                long getSpeed = 0;
                string postStatus = "";
                long postSpeed = 0;
                try
                {
                    // Each probe builds its own handler from the CA certificate, with the proxy
                    // turned off so the timing is for a direct connection.
                    var handler = GrpcChannelProvider.CreateHttpHandler(await GrpcChannelProvider.GetCaCertAsync());
                    handler.UseProxy = false;

                    // The channel is disposed when this lambda ends, after the row is built.
                    using var channel = Grpc.Net.Client.GrpcChannel.ForAddress(url, new Grpc.Net.Client.GrpcChannelOptions
                    {
                        HttpHandler = handler
                    });

                    // The client goes through the shared metadata interceptor, like the app's
                    // other gRPC calls.
                    var client = new ApiClient(channel.Intercept(_interceptor));
                    GetProducts.Types.Request productsRequest = new GetProducts.Types.Request
                    {
                        Token = "",
                        Language = "",
                        AppChannel = OperatingSystem.IsMacOS()? AppChannel.Macos : AppChannel.Windows,
                        ProductType = ProductType.Base,
                        ProductUnit = ProductUnit.Month,
                        VipType = 1
                    };
                    // Caps each probe at five seconds; a slower server ends up in one of the catch
                    // blocks with speed -1.
                    var cts = new System.Threading.CancellationTokenSource(TimeSpan.FromSeconds(5));
                    var sw = Stopwatch.StartNew();
                    await client.GetProductsAsync(productsRequest,cancellationToken: cts.Token);
                    sw.Stop();
                    getStatus = "OK";
                    getSpeed = sw.ElapsedMilliseconds;
                }
                catch (Grpc.Core.RpcException ex)
                {
                    // The status row shows the gRPC status code name in place of "OK".
                    getStatus = ex.Status.StatusCode.ToString();
                    getSpeed = -1; // 無法連線或 timeout
                }
                catch (Exception ex)
                {
                    getStatus = "ERROR";
                    getSpeed = -1;
                }

                // ApiName holds only the last dot-separated part of the host, as produced by
                // ExtractLastOctet.
                ApiStatusList.Add(new ApiStatus
                {
                    ApiName = ExtractLastOctet(url),
                    GetStatus = getStatus,
                    GetSpeedMs = getSpeed
                });
            });

            await Task.WhenAll(tasks);
        }
        
        /// <summary>
        /// Does nothing when there are no rows; otherwise each column is as wide as its longest
        /// header or value plus four spaces, and the last column gets no padding.
        /// </summary>
        public async Task CopyStatusAsync(Window window)
        {
            if (ApiStatusList == null || !ApiStatusList.Any()) return;
            // Header widths are the starting minimum, so a column is never narrower than its
            // title.
            int apiNameWidth = APINametxt.Length;
            int getStatusWidth = "GET".Length;
            int getSpeedWidth = APISpeedtxt.Length;
            int postStatusWidth = "POST".Length;
            int postSpeedWidth = APISpeedtxt.Length;
            // 計算每欄最大寬度
            foreach (var status in ApiStatusList)
            {
                apiNameWidth = Math.Max(apiNameWidth, (status.ApiName ?? "").Length);
                getStatusWidth = Math.Max(getStatusWidth, (status.GetStatus ?? "").Length);
                // Speeds are measured as printed text, so -1 takes two characters.
                getSpeedWidth = Math.Max(getSpeedWidth, status.GetSpeedMs.ToString().Length);
                postStatusWidth = Math.Max(postStatusWidth, (status.PostStatus ?? "").Length);
                postSpeedWidth = Math.Max(postSpeedWidth, status.PostSpeedMs.ToString().Length);
            }

            // 加一點間距比較好看（空四格）
            const int padding = 4;
            // Only the four padded columns are widened; POST speed is always the last column, so
            // postSpeedWidth is not used when writing.
            apiNameWidth += padding;
            getStatusWidth += padding;
            getSpeedWidth += padding;
            postStatusWidth += padding;



            var sb = new StringBuilder();
            // 表頭
            sb.Append(APINametxt.PadRight(apiNameWidth));
            sb.Append("GET".PadRight(getStatusWidth));
            sb.Append(APISpeedtxt.PadRight(getSpeedWidth));
            sb.Append("POST".PadRight(postStatusWidth));

            // 🔹 POST Speed 最後一欄不要補空格
            sb.AppendLine(APISpeedtxt);

            // 資料
            foreach (var status in ApiStatusList)
            {
                // Example: header "API Name" (8 characters) and names "7" and "12" give a width of
                // 8 + 4 = 12, so "7" is followed by 11 spaces.
                sb.Append((status.ApiName ?? "").PadRight(apiNameWidth));
                sb.Append((status.GetStatus ?? "").PadRight(getStatusWidth));
                sb.Append(status.GetSpeedMs.ToString().PadRight(getSpeedWidth));
                sb.Append((status.PostStatus ?? "").PadRight(postStatusWidth));
                // 🔹 最後一欄不補空格
                sb.AppendLine(status.PostSpeedMs.ToString());
            }
            await _copyService.OnCopyAsync(window, sb.ToString());

        }

        /// <summary>
        /// Takes the part of the host after its last dot: a host x.y.z.7 gives "7", and a host with
        /// no dot comes back whole; a URL that is not absolute makes new Uri throw.
        /// </summary>
        private string ExtractLastOctet(string url)
        {
            var uri = new Uri(url);
            var host = uri.Host;
            var parts = host.Split('.');

            return parts[^1];
        }

        public ObservableCollection<ApiStatus> ApiStatusList
        {
            get
            {
                return _apiStatusList!;
            }
            set
            {
                this.RaiseAndSetIfChanged(ref _apiStatusList, value);
            }
        }
        /// <summary>
        /// Runs CheckStatusAsync; the constructor starts it once, and each later run clears the
        /// table and probes again.
        /// </summary>
        public ReactiveCommand<Unit, Unit> CheckStatus { get; }

        public string CopyWordtxt
        {
            get
            {
                return _copywordtxt!;
            }
            set
            {
                this.RaiseAndSetIfChanged(ref _copywordtxt, value);
            }
        }

        public string CheckStatustxt
        {
            get
            {
                return _checkstatustxt!;
            }
            set
            {
                this.RaiseAndSetIfChanged(ref _checkstatustxt, value);
            }
        }

        public string APINametxt
        {
            get
            {
                return _apinametxt!;
            }
            set
            {
                this.RaiseAndSetIfChanged(ref _apinametxt, value);
            }
        }
        public string APISpeedtxt
        {
            get
            {
                return _apispeedtxt!;
            }
            set
            {
                this.RaiseAndSetIfChanged(ref _apispeedtxt, value);
            }
        }

        /// <summary>
        /// Reads the texts once, when the page is built.
        /// </summary>
        private void UpdateAPIStatusTexts()
        {
            CopyWordtxt = LocalizationManager.GetLocalizedString("CopyWord_Text");
            CheckStatustxt = LocalizationManager.GetLocalizedString("CheckAPIStatus_Text");
            APINametxt = LocalizationManager.GetLocalizedString("APIName_Text");
            APISpeedtxt = LocalizationManager.GetLocalizedString("APIDelay_Text");

        }
    }
}
