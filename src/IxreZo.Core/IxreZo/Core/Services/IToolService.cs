using Evlalor.Types;
using System.Collections.Generic;
using System.Threading.Tasks;
using IxreZo.Core.Models.Data;
using IxreZo.Core.Models.Response;
using IxreZo.Core.Models.Results.Base;

namespace IxreZo.Core.Services;

/// <summary>
/// Every call takes a timeout in seconds and returns its outcome in a BaseResult.
/// </summary>
public interface IToolService
{
    /// <summary>
    /// Get app configuration like MaxOnlineDevices.
    /// </summary>
    /// <param name="timeoutSeconds">Timeout in seconds.</param>
    Task<BaseResult<int>> GetAppConfigAsync(int timeoutSeconds);
    
    /// <summary>
    /// Get latest app version for updates.
    /// </summary>
    Task<BaseResult<UpdateVersionInfo>> GetLatestAppVersionAsync(string appId, string language, int timeoutSeconds);

    /// <summary>
    /// Get list of connected devices.
    /// </summary>
    Task<BaseResult<List<DeviceItem>>> GetDeviceListAsync(string appId, string language, int timeoutSeconds);

    /// <summary>
    /// Remove a connected session by device.
    /// </summary>
    Task<BaseResult<bool>> RemoveSessionAsync(string appId, string language, int timeoutSeconds, DeviceItem device);
}
