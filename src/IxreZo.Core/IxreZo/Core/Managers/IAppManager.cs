/*
 * App-level tasks keyed by app id: administrator check, startup, version check, the bound-device
 * list and device removal, settings update, routing file refresh, API server sync and the
 * online-device limit. Most calls are async; the administrator check and InitApp are not.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using IxreZo.Core.Models.Data;
using IxreZo.Core.Models.Results.Base;
using IxreZo.Core.States;

namespace IxreZo.Core.Managers
{
    public interface IAppManager
    {
        bool CheckAdministratorMode();
        void InitApp(string appId);

        Task<AppVersionInfo> CheckForVersionUpdate(string appId);
        Task<List<DeviceItem>> RetrieveDeviceList(string appId);
        Task<BaseResult<bool>> RemoveBoundDevice(string appId, DeviceItem device);
        Task<bool> UpdateSettingsAsync(ISettingState settingState);
        Task<bool> RefreshRoutingFilesAsync();
        Task SyncApiServersAsync();
        Task<int> GetMaxOnlineDevicesAsync();
    }
}
