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
        /// <summary>
        /// Clears server, app and user state together; the saved settings are kept.
        /// </summary>
        void Reset();
        Task<bool> UpdateSettingsAsync(ISettingState settingState);
    }
}
