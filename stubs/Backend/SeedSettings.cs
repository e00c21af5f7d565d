// Stand-in for the provider's backend: points a run of the app at this stand-in through the app's own
// saved setting, the ProductionBaseurls/StagingBaseurls JSON lists of the single Settings row in its
// gui.db (the core's Settings entity, written the way the core's DataContext writes it).
using System.Text.Json;
using IxreZo.Core.Constants;
using IxreZo.Core.Models.Entities;
using SQLite;

namespace IxreZo.Backend;

public static class SeedSettings
{
    /// <summary>
    /// Writes [url] into the saved settings of the database at path, by default the gui.db the
    /// core resolves (this assembly is named IxreZo.*, as the app's is, so the folder is the app's).
    /// </summary>
    public static string Run(string path, string url)
    {
        // The config folder must exist, or the core resolves a path relative to the working folder.
        Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData, Environment.SpecialFolderOption.Create);
        path ??= Path.Combine(CoreConstants.Folder.GetConfigPath(), "gui.db");
        using var db = new SQLiteConnection(path, false);
        db.CreateTable<Settings>();
        var row = db.Table<Settings>().OrderBy(s => s.Id).FirstOrDefault() ?? new Settings();
        var list = JsonSerializer.Serialize(new[] { url });
        row.productionbaseurls = list;
        row.stagingbaseurls = list;
        row.primaryUrl = url;
        row.UpdatedAt = DateTime.Now;
        if (row.Id == 0)
        {
            row.CreatedAt = DateTime.Now;
            db.Insert(row);
        }
        else
        {
            db.Update(row);
        }
        return path;
    }
}
