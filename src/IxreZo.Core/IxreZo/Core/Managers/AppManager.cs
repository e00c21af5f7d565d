using System.Diagnostics;
using System.Net.Http;
using System.Text.Json;
using Grpc.Core.Interceptors;
using IxreZo.Core.Constants;
using IxreZo.Core.Enums;
using IxreZo.Core.Helpers;
using IxreZo.Core.Models.Data;
using IxreZo.Core.Models.Results.Base;
using IxreZo.Core.Options;
using IxreZo.Core.Services;
using IxreZo.Core.Services.DeveloperMode;
using IxreZo.Core.Services.Grpc;
using IxreZo.Core.Services.RemoteConfig;
using IxreZo.Core.States;

namespace IxreZo.Core.Managers;

/// <summary>
/// App-wide jobs: start-up, rights check, update check, devices, settings, backend server list and
/// rule-file downloads.
/// </summary>
public sealed class AppManager : IAppManager
{
    private const int TimeoutSeconds = 10;

    private readonly IStateManager _stateManager;
    private readonly IToolService _toolService;
    private readonly IGrpcChannelProvider _grpcChannelProvider;
    private readonly ClientMetadataInterceptor _interceptor;
    private readonly IAppSettings _appSettings;

    public AppManager(IStateManager stateManager, IToolService toolService,
        IGrpcChannelProvider grpcChannelProvider, ClientMetadataInterceptor interceptor, IAppSettings appSettings)
    {
        _stateManager = stateManager ?? throw new ArgumentNullException(nameof(stateManager));
        _toolService = toolService ?? throw new ArgumentNullException(nameof(toolService));
        _grpcChannelProvider = grpcChannelProvider ?? throw new ArgumentNullException(nameof(grpcChannelProvider));
        _interceptor = interceptor ?? throw new ArgumentNullException(nameof(interceptor));
        _appSettings = appSettings ?? throw new ArgumentNullException(nameof(appSettings));
    }

    /// <summary>
    /// Elevated on Windows, root elsewhere.
    /// </summary>
    public bool CheckAdministratorMode()
    {
        _stateManager.AppState.IsAdministrator = Environment.IsPrivilegedProcess;
        return _stateManager.AppState.IsAdministrator;
    }

    /// <summary>
    /// The settings are already loaded (StateManager opens the database); this applies the saved
    /// mode choices to the process-wide flags and fetches the remote config in the background.
    /// A saved proxy mode turns TUN off; a saved TUN mode keeps what start-up allowed.
    /// </summary>
    public void InitApp(string appId)
    {
        if (_stateManager.SettingState.IsTunEnabled == false)
        {
            AppState.IsTunEnabled = false;
        }
        AppState.IsReconnectingEnabled = _stateManager.SettingState.ReconnectSetting ?? false;

        LogHelper.Information($"App {appId} initialized, version {_stateManager.AppState.Version}.", nameof(InitApp));
        _ = RefreshRemoteConfigAsync();
    }

    /// <summary>
    /// Never null: when the check fails, or the backend has no version for this platform, the
    /// current version is reported back, which reads as up to date.
    /// </summary>
    public async Task<AppVersionInfo> CheckForVersionUpdate(string appId)
    {
        var currentVersion = _stateManager.AppState.Version;
        var result = await _toolService.GetLatestAppVersionAsync(appId, GetLanguage(), TimeoutSeconds);

        var info = result.Success && !string.IsNullOrWhiteSpace(result.Data?.Version)
            ? new AppVersionInfo(currentVersion, result.Data)
            : new AppVersionInfo(currentVersion, currentVersion);

        _stateManager.AppState.IsLatestVersion = !info.HasUpdate;
        return info;
    }

    /// <summary>
    /// An empty list on failure; the count is kept in AppState.CountOfDevice.
    /// </summary>
    public async Task<List<DeviceItem>> RetrieveDeviceList(string appId)
    {
        var result = await _toolService.GetDeviceListAsync(appId, GetLanguage(), TimeoutSeconds);
        var devices = result.Success && result.Data != null ? result.Data : new List<DeviceItem>();
        _stateManager.AppState.CountOfDevice = devices.Count;
        return devices;
    }

    public Task<BaseResult<bool>> RemoveBoundDevice(string appId, DeviceItem device)
    {
        return _toolService.RemoveSessionAsync(appId, GetLanguage(), TimeoutSeconds, device);
    }

    public Task<bool> UpdateSettingsAsync(ISettingState settingState)
    {
        return _stateManager.UpdateSettingsAsync(settingState);
    }

    /// <summary>
    /// Downloads every rule file of CoreConstants.FileData into the engine folder, recording each
    /// download in RuleSetLogStore. A file is replaced only once its download is complete. True
    /// only when every file succeeded.
    /// </summary>
    public async Task<bool> RefreshRoutingFilesAsync()
    {
        CoreConstants.ConfigFile[] files =
        [
            CoreConstants.FileData.GeoIp, CoreConstants.FileData.GeoSite, CoreConstants.FileData.GeoSiteCN,
            CoreConstants.FileData.GeoSitePrivate, CoreConstants.FileData.GeoIpCN, CoreConstants.FileData.GeoIpPrivate,
            CoreConstants.FileData.GeoSiteAds, CoreConstants.FileData.GeoSiteGoogle, CoreConstants.FileData.GeoSitePayment
        ];

        using var httpClient = new HttpClient { Timeout = TimeSpan.FromSeconds(60) };
        var allSucceeded = true;

        foreach (var file in files)
        {
            var path = file.GetFilePath();
            var stopwatch = Stopwatch.StartNew();
            try
            {
                var bytes = await httpClient.GetByteArrayAsync(file.Url);
                await File.WriteAllBytesAsync(path + ".tmp", bytes);
                File.Move(path + ".tmp", path, true);
                stopwatch.Stop();

                RuleSetLogStore.RecordDownload(new RuleSetDownloadRecord
                {
                    Name = file.Name, Url = file.Url, Path = path, Bytes = bytes.LongLength,
                    DurationMs = stopwatch.ElapsedMilliseconds, Success = true
                });
            }
            catch (Exception ex)
            {
                stopwatch.Stop();
                allSucceeded = false;
                LogHelper.Error($"Failed to download {file.Name}: {ex.Message}", nameof(RefreshRoutingFilesAsync));

                RuleSetLogStore.RecordDownload(new RuleSetDownloadRecord
                {
                    Name = file.Name, Url = file.Url, Path = path,
                    DurationMs = stopwatch.ElapsedMilliseconds, Success = false, Error = ex.Message
                });
            }
        }

        return allSucceeded;
    }

    /// <summary>
    /// Fetches the backend's API server list (Assets.GetApiServers) and saves it as the JSON list
    /// of "https://host:port" addresses that GrpcChannelProvider reads for the current environment.
    /// An empty answer or a failure leaves the saved list as it is.
    /// </summary>
    public async Task SyncApiServersAsync()
    {
        try
        {
            var channel = await _grpcChannelProvider.GetChannelAsync();
            var client = new Evlalor.Services.Assets.Api.ApiClient(channel.Intercept(_interceptor));
            var request = new Evlalor.Services.Assets.GetApiServers.Types.Request
            {
                Mode = Evlalor.Services.Assets.ApiServerMode.ModeConnectionOnly,
                Appname = _appSettings.AppId
            };

            var response = await client.GetApiServersAsync(request, deadline: DateTime.UtcNow.AddSeconds(TimeoutSeconds));
            var servers = response.ApiServers
                .Where(s => !string.IsNullOrWhiteSpace(s))
                .Select(s => s.Contains("://") ? s : "https://" + s)
                .ToList();
            if (servers.Count == 0)
            {
                return;
            }

            var json = JsonSerializer.Serialize(servers);
            var settings = _stateManager.SettingState;
            var isProduction = _stateManager.AppState.Environment == CoreConstants.EnvironmentTypeEnum.Production;
            if ((isProduction ? settings.ProductionBaseurls : settings.StagingBaseurls) == json)
            {
                return;
            }

            if (isProduction)
            {
                settings.ProductionBaseurls = json;
            }
            else
            {
                settings.StagingBaseurls = json;
            }

            await _stateManager.UpdateSettingsAsync(settings);
        }
        catch (global::Grpc.Core.RpcException ex)
        {
            LogHelper.Error($"gRPC GetApiServers Failed: {ex.Status.Detail}", nameof(SyncApiServersAsync));
        }
        catch (Exception ex)
        {
            LogHelper.Error($"SyncApiServers Unhandled Exception: {ex.Message}", nameof(SyncApiServersAsync));
        }
    }

    public async Task<int> GetMaxOnlineDevicesAsync()
    {
        var result = await _toolService.GetAppConfigAsync(TimeoutSeconds);
        return result.Success ? result.Data : 0;
    }

    /// <summary>
    /// Keeps SingBoxRemoteConfigStore.Latest, the source of the advanced settings' defaults.
    /// </summary>
    private async Task RefreshRemoteConfigAsync()
    {
        try
        {
            var channel = await _grpcChannelProvider.GetChannelAsync();
            var client = new Evlalor.Services.Assets.Api.ApiClient(channel.Intercept(_interceptor));
            SingBoxRemoteConfigStore.Latest = await client.GetConfigsAsync(
                new Evlalor.Services.Assets.GetConfigs.Types.Request(),
                deadline: DateTime.UtcNow.AddSeconds(TimeoutSeconds));
        }
        catch (Exception ex)
        {
            LogHelper.Error($"GetConfigs Failed: {ex.Message}", nameof(RefreshRemoteConfigAsync));
        }
    }

    private string GetLanguage()
    {
        return _stateManager.SettingState.Language switch
        {
            LanguageEnum.zh_Hans => "zh-CN",
            LanguageEnum.en_US => "en-US",
            _ => "zh-CN"
        };
    }
}
