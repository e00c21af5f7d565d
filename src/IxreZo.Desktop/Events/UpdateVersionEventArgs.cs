/*
 * Event data that carries the app version info for an update.
 */
using IxreZo.Core.Models.Data;

namespace IxreZo.Desktop.Events;

public class UpdateVersionEventArgs(AppVersionInfo versionInfo) : EventArgs
{
    public AppVersionInfo VersionInfo { get; set; } = versionInfo;
}
