using System;
using System.Globalization;
using Avalonia.Data.Converters;
using IxreZo.Desktop.Localizations;

namespace IxreZo.Desktop.Converters;

/// <summary>
/// Turns the app id into the localized display name of the app: "3" is the Pure app, any other id
/// the VPN app (the same split as ThemePage.GetTheme).
/// </summary>
public class AppNameConverter : IValueConverter
{
    public object? Convert(object? value, Type targetType, object? parameter, CultureInfo culture)
    {
        return LocalizationManager.GetLocalizedString(value as string == "3" ? "AppTitlePure_Text" : "AppTitleVpn_Text");
    }

    public object? ConvertBack(object? value, Type targetType, object? parameter, CultureInfo culture)
    {
        throw new NotImplementedException();
    }
}
