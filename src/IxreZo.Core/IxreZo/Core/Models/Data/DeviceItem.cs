namespace IxreZo.Core.Models.Data;

/// <summary>
/// A device bound to the account, as listed on the device page.
/// </summary>
public class DeviceItem
{
    /// <summary>
    /// Sent back as the device id when the device is unbound.
    /// </summary>
    public string DeviceID { get; set; }

    public string Architecture { get; set; }

    public string Name { get; set; }

    /// <summary>
    /// "Windows", "macOS", "Android", "iOS" or "Unknown".
    /// </summary>
    public string Platform { get; set; }

    public string Version { get; set; }

    public string DeviceName { get; set; }

    public bool IsCurrentDevice { get; set; }

    /// <summary>
    /// Set by the device page: the platform as shown, and the platform's image.
    /// </summary>
    public string Description { get; set; }

    public string ImagePath { get; set; }
}
