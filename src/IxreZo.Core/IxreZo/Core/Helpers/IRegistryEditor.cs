/*
 * Reads and writes registry values by path and key.
 */
namespace IxreZo.Core.Helpers;

public interface IRegistryEditor
{
    string ReadRegistryValue(string path, string key, string defaultValue);
    void WriteRegistryValue(string path, string key, object value);

    /// <summary>
    /// Unlike ReadRegistryValue, this read takes no default value.
    /// </summary>
    string ReadDeviceRegistryValue(string path, string key);
    void WriteDeviceRegistryValue(string path, string key, object value);
}
