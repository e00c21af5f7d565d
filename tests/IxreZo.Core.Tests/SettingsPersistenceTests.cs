/*
 * Saves settings through one StateManager, then builds a second StateManager on the same database
 * and checks that every written field comes back, including a change made by a later save. It also
 * checks that the Settings table still holds exactly one row. The collection attribute keeps this
 * test from running alongside other tests that use gui.db, and UseOwnConfigFolder is called first
 * so the test works on its own folder.
 */
using System.Text.Json;
using IxreZo.Core.Data;
using IxreZo.Core.Enums;
using IxreZo.Core.Helpers;
using IxreZo.Core.Managers;
using IxreZo.Core.Models.Entities;
using IxreZo.Core.States;
using Xunit;

namespace IxreZo.Core.Tests;

/// <summary>
/// Settings saved through StateManager are read back by a new StateManager on the same gui.db, as
/// on the next start of the app.
/// </summary>
[Collection("gui.db")]
public class SettingsPersistenceTests
{
    private static StateManager StartApp()
    {
        // Builds a fresh StateManager with new state objects on each call, so whatever the second
        // instance reports can only have come from the database, not from memory shared with the
        // first.
        return new StateManager(new ServerState(), new AppState(null, new RegistryEditor()), new UserState(),
            new SettingState(), new DataContext());
    }

    [Fact]
    public async Task SavedSettings_AreLoadedOnRestart_FromTheSingleRow()
    {
        GuiDbCollection.UseOwnConfigFolder();

        var first = StartApp();
        var s = first.SettingState;
        s.Language = LanguageEnum.en_US;
        s.Routing = RoutingEnum.Rule;
        s.Region = RegionEnum.region_overseas;
        s.IsTunEnabled = true;
        s.ReconnectSetting = false;
        s.ConnectivityCheckUrl = "http://127.0.0.1:1/generate_204";
        s.ProductionBaseurls = JsonSerializer.Serialize(new[] { "https://127.0.0.1:50443" });
        s.SingBoxTunMtu = 1280;
        s.SingBoxIpStrategy = "ipv4_only";
        s.SingBoxSniffOverrideDestination = true;
        Assert.True(await first.UpdateSettingsAsync(s));

        // A second save updates the same row instead of adding one.
        s.SingBoxUrlTestIntervalSeconds = 90;
        Assert.True(await first.UpdateSettingsAsync(s));

        // A new instance reads the saved row back; InitializedLanguage must match the saved
        // Language too.
        var loaded = StartApp().SettingState;
        Assert.Equal(LanguageEnum.en_US, loaded.Language);
        Assert.Equal(LanguageEnum.en_US, loaded.InitializedLanguage);
        Assert.Equal(RoutingEnum.Rule, loaded.Routing);
        Assert.Equal(RegionEnum.region_overseas, loaded.Region);
        Assert.True(loaded.IsTunEnabled);
        Assert.False(loaded.ReconnectSetting);
        Assert.Equal("http://127.0.0.1:1/generate_204", loaded.ConnectivityCheckUrl);
        Assert.Equal(s.ProductionBaseurls, loaded.ProductionBaseurls);
        Assert.Equal(1280, loaded.SingBoxTunMtu);
        Assert.Equal("ipv4_only", loaded.SingBoxIpStrategy);
        Assert.True(loaded.SingBoxSniffOverrideDestination);
        Assert.Equal(90, loaded.SingBoxUrlTestIntervalSeconds);
        // SingBoxTunIpv6 was never set, so it must load as null rather than as some default.
        Assert.Null(loaded.SingBoxTunIpv6);
        Assert.Single(new DataContext().Query<Settings>("SELECT * FROM Settings"));
    }
}
