namespace IxreZo.Core.Services.DeveloperMode;

/// <summary>One device-info row shown in the Developer Mode "Device Info" tab.</summary>
public sealed class DeviceInfoItem
{
    public DeviceInfoItem(string section, string key, string value)
    {
        Section = section;
        Key = key;
        Value = value;
    }

    /// <summary>
    /// A header row is just a row with an empty key, which IsSection checks.
    /// </summary>
    public static DeviceInfoItem Header(string section) => new(section, string.Empty, string.Empty);

    public string Section { get; }

    public string Key { get; }

    public string Value { get; }

    public bool IsSection => Key.Length == 0;
}
