using System;
using System.Globalization;
using Avalonia.Data.Converters;

namespace IxreZo.Desktop.Converters;

/// <summary>
/// Turns a node's latency in milliseconds into the path of the lightning icon shown beside it:
/// good below 300 ms, average below 800 ms, bad above that or when there is no latency yet.
/// </summary>
public class DelayConverter : IValueConverter
{
    public object? Convert(object? value, Type targetType, object? parameter, CultureInfo culture)
    {
        var delay = value is IConvertible ? System.Convert.ToDouble(value, CultureInfo.InvariantCulture) : 0;

        var level = delay switch
        {
            <= 0 => "bad",
            < 300 => "good",
            < 800 => "average",
            _ => "bad",
        };

        return $"avares://IxreZo.Desktop/Assets/Images/lightning-{level}.svg";
    }

    public object? ConvertBack(object? value, Type targetType, object? parameter, CultureInfo culture)
    {
        throw new NotImplementedException();
    }
}
