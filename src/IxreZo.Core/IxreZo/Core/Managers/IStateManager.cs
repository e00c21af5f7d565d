/*
 * Groups the four state objects behind one entry point, with Reset and an async settings update
 * that reports success as a bool.
 */
using System.Threading.Tasks;
using IxreZo.Core.States;

namespace IxreZo.Core.Managers
{
    public interface IStateManager
    {
        IServerState ServerState { get; }
        IAppState AppState { get; }
        IUserState UserState { get; }
        ISettingState SettingState { get; }
        void Reset();
        Task<bool> UpdateSettingsAsync(ISettingState settingState);
    }
}
