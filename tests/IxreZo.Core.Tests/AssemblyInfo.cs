using System.Runtime.CompilerServices;
using IxreZo.Core.Constants;

// Several tests point the core's settings folder (XDG_CONFIG_HOME) and engine ports at one place for the
// whole process, so the test classes run one after another.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace IxreZo.Core.Tests;

internal static class TestRun
{
    /// <summary>
    /// No test may reach the backend addresses written in the core: its fallback lists name a closed
    /// port of this machine for the test run, and gui.db starts in a fresh folder, not the user's.
    /// </summary>
    [ModuleInitializer]
    internal static void KeepToThisMachine()
    {
        CoreConstants.Urls.ProductionUrls.Clear();
        CoreConstants.Urls.ProductionUrls.Add("https://127.0.0.1:1");
        CoreConstants.Urls.StagingUrl.Clear();
        CoreConstants.Urls.StagingUrl.Add("https://127.0.0.1:1");
        GuiDbCollection.UseOwnConfigFolder();
    }
}
