/*
 * Registers this device when the implementation finds it is needed.
 */
using System.Threading.Tasks;

namespace IxreZo.Core.Managers
{
    public interface IDeviceManager
    {
        Task RegisterDeviceIfNeededAsync();
    }
}
