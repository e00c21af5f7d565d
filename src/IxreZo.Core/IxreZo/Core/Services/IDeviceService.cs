/*
 * Registers a device remotely from its id, app version, OS and OS version; it returns no result.
 */
using System.Threading.Tasks;
using IxreZo.Core.Models.Results.Base;
using static Evlalor.Services.User.Create.Types;

namespace IxreZo.Core.Services;

public interface IDeviceService
{
    Task CreateDeviceAsync(string deviceId, string appVersion, string os, string osVersion);
}
