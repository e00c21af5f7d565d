/*
 * Read-only app settings: app id, source id and RSA public key.
 */
namespace IxreZo.Core.Options;

public interface IAppSettings
{
    string AppId { get; }
    string SourceId { get; }
    string RsaPublicKey { get; }
}
