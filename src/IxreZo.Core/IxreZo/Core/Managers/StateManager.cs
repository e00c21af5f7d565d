using IxreZo.Core.Data;
using IxreZo.Core.Helpers;
using IxreZo.Core.Models.Entities;
using IxreZo.Core.States;

namespace IxreZo.Core.Managers;

/// <summary>
/// Holds the four state singletons and keeps the setting state in step with the single Settings
/// row of gui.db.
/// </summary>
public sealed class StateManager : IStateManager
{
    private readonly DataContext _dataContext;

    public StateManager(IServerState serverState, IAppState appState, IUserState userState,
        ISettingState settingState, DataContext dataContext)
    {
        ServerState = serverState ?? throw new ArgumentNullException(nameof(serverState));
        AppState = appState ?? throw new ArgumentNullException(nameof(appState));
        UserState = userState ?? throw new ArgumentNullException(nameof(userState));
        SettingState = settingState ?? throw new ArgumentNullException(nameof(settingState));
        _dataContext = dataContext ?? throw new ArgumentNullException(nameof(dataContext));

        // The table exists before anything reads or saves settings; saved settings are loaded
        // once here, at start.
        _dataContext.CreateTable<Settings>();
        var settings = GetSettings();
        if (settings != null)
        {
            SettingState.Load(settings);
        }
    }

    public IServerState ServerState { get; }
    public IAppState AppState { get; }
    public IUserState UserState { get; }
    public ISettingState SettingState { get; }

    /// <summary>
    /// Setting state has no reset of its own, so the saved settings stay as they are.
    /// </summary>
    public void Reset()
    {
        ServerState.Reset();
        AppState.Reset();
        UserState.Reset();
    }

    public async Task<bool> UpdateSettingsAsync(ISettingState settingState)
    {
        try
        {
            var settings = GetSettings();
            if (settings == null)
            {
                settings = new Settings();
                settings.Load(settingState);
                await _dataContext.InsertAsync(settings);
            }
            else
            {
                settings.Load(settingState);
                await _dataContext.UpdateAsync(settings);
            }

            return true;
        }
        catch (Exception ex)
        {
            LogHelper.Error($"Failed to save settings: {ex.Message}", nameof(UpdateSettingsAsync));
            return false;
        }
    }

    private Settings? GetSettings()
    {
        return _dataContext.Query<Settings>("SELECT * FROM Settings ORDER BY Id LIMIT 1").FirstOrDefault();
    }
}
