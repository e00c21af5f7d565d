/*
 * Looks up localized strings in the Resources resource set for the current Resources culture. On
 * macOS it first tries a Mac-specific variant of the key.
 */
using System.Reflection;
using System.Resources;
using IxreZo.Desktop.Assets.Localizations;

namespace IxreZo.Desktop.Localizations;

public class LocalizationManager
{
    private static readonly ResourceManager ResourceManager = new(typeof(Resources).FullName ?? string.Empty, typeof(LocalizationManager).Assembly);

    public static string GetLocalizedString(string key)
    {
        if (string.IsNullOrEmpty(key))
        {
            return string.Empty;
        }

        if (OperatingSystem.IsMacOS())
        {
            // Every "_Text" in the key is replaced, so "Save_Text" becomes "Save_Mac_Text". A
            // missing or empty Mac entry falls through to the normal key.
            var macKey = key.Replace("_Text", "_Mac_Text");

            var macStr = ResourceManager.GetString(macKey, Resources.Culture);

            if (!string.IsNullOrEmpty(macStr))
            {
                return macStr;
            }
        }

        // An unknown key is returned unchanged.
        return ResourceManager.GetString(key, Resources.Culture) ?? key;
    }
}
