/*
 * Runs the rule-file refresh against a local HTTP server that returns "rules of <name>" for each
 * file and a 404 for geosite-payment.srs. Each of the nine rule files has its download URL pointed
 * at that server before AppManager is built. The test expects the refresh to report failure
 * because one file failed. It also expects one download record per file, with the failed one
 * carrying the 404. A successful file must be written in the engine folder with the served text
 * and the recorded byte count.
 */
using System.Net;
using System.Text;
using IxreZo.Core.Constants;
using IxreZo.Core.Data;
using IxreZo.Core.Helpers;
using IxreZo.Core.Managers;
using IxreZo.Core.Services;
using IxreZo.Core.Services.DeveloperMode;
using IxreZo.Core.Services.Grpc;
using IxreZo.Core.States;
using Xunit;

namespace IxreZo.Core.Tests;

/// <summary>
/// The rule-file refresh (IAppManager.RefreshRoutingFilesAsync) against a file server on 127.0.0.1
/// that serves every file but one.
/// </summary>
[Collection("gui.db")]
public class RoutingFilesRefreshTests
{
    [Fact]
    public async Task Refresh_WritesServedFiles_AndRecordsTheFailedOne()
    {
        var prefix = $"http://127.0.0.1:{TestSupport.FreePort()}/";

        using var http = new HttpListener();
        http.Prefixes.Add(prefix);
        http.Start();
        _ = Task.Run(async () =>
        {
            while (http.IsListening)
            {
                var context = await http.GetContextAsync();
                // The file name is the request path without slashes, so /geoip.dat gives
                // geoip.dat.
                var name = context.Request.Url!.AbsolutePath.Trim('/');
                if (name == "geosite-payment.srs")
                {
                    context.Response.StatusCode = 404;
                }
                else
                {
                    var body = Encoding.UTF8.GetBytes("rules of " + name);
                    await context.Response.OutputStream.WriteAsync(body);
                }
                // The response is closed in both branches, so a 404 is sent with an empty body.
                context.Response.Close();
            }
        });

        CoreConstants.ConfigFile[] files =
        [
            CoreConstants.FileData.GeoIp, CoreConstants.FileData.GeoSite, CoreConstants.FileData.GeoSiteCN,
            CoreConstants.FileData.GeoSitePrivate, CoreConstants.FileData.GeoIpCN, CoreConstants.FileData.GeoIpPrivate,
            CoreConstants.FileData.GeoSiteAds, CoreConstants.FileData.GeoSiteGoogle, CoreConstants.FileData.GeoSitePayment
        ];
        foreach (var file in files)
        {
            // Each file's URL is changed to the local server, so the refresh downloads from it and
            // not from the public addresses.
            file.Url = prefix + file.Name;
        }

        GuiDbCollection.UseOwnConfigFolder();
        var stateManager = new StateManager(new ServerState(), new AppState(null, new RegistryEditor()), new UserState(),
            new SettingState(), new DataContext());
        var settings = new TestAppSettings();
        var interceptor = new ClientMetadataInterceptor(stateManager, settings);
        var channels = new GrpcChannelProvider(stateManager, interceptor);
        var appManager = new AppManager(stateManager, new ToolService(stateManager, settings, channels, interceptor),
            channels, interceptor, settings);

        // One failed file is enough to make the refresh return false.
        Assert.False(await appManager.RefreshRoutingFilesAsync());

        // Records are kept only if they come from this test's server, because the log store may
        // hold downloads from other tests.
        var records = RuleSetLogStore.GetDownloads().Where(r => r.Url.StartsWith(prefix)).ToList();
        // Every file, the failed one included, leaves exactly one record.
        Assert.Equal(files.Length, records.Count);
        var failed = Assert.Single(records, r => !r.Success);
        Assert.Equal("geosite-payment.srs", failed.Name);
        Assert.Contains("404", failed.Error);

        var geoIp = records.Single(r => r.Name == "geoip.dat");
        Assert.True(geoIp.Success);
        Assert.Equal(Path.Combine(CoreConstants.Folder.GetVPNBinaryPath(), "geoip.dat"), geoIp.Path);
        Assert.Equal("rules of geoip.dat", await File.ReadAllTextAsync(geoIp.Path));
        // The recorded byte count must match the size of the file written to disk.
        Assert.Equal(geoIp.Bytes, new FileInfo(geoIp.Path).Length);
    }
}
