/*
 * Turns a bound Node into its display name for the current resource culture. It uses the Chinese
 * or English display name when that name is set, and the plain name otherwise.
 */
using System;
using System.Globalization;
using Avalonia.Data.Converters;
using IxreZo.Core.Models.Data;
using IxreZo.Desktop.Assets.Localizations;

namespace IxreZo.Desktop.Converters;

public class NodeNameConverter : IValueConverter
{
    public object Convert(object? value, Type targetType, object? parameter, CultureInfo culture)
    {
        if (value is not Node node)
        {
            // Any value that is not a Node shows as "N/A".
            return "N/A";
        }

        // The match is on the exact culture name, so for example "zh-TW" or "en-GB" take the
        // default branch and show the plain name.
        var currentLocalizationLanguage = Resources.Culture.ToString();

        var nodeName = currentLocalizationLanguage switch
        {
            "zh-CN" or "zh-Hans" => string.IsNullOrEmpty(node.DisplayNameCn) ? node.Name : node.DisplayNameCn,
            "en-US" => string.IsNullOrEmpty(node.DisplayNameEn) ? node.Name : node.DisplayNameEn,
            _ => node.Name ?? "N/A",
        };

        return nodeName;
    }

    public object ConvertBack(object? value, Type targetType, object? parameter, CultureInfo culture)
    {
        throw new NotImplementedException();
    }
}
