using System;
using System.Collections.Generic;
using System.Globalization;
using Avalonia.Data.Converters;
using Avalonia.Media;
using IxreZo.Core.Enums;
using IxreZo.Core.Models.Data;

namespace IxreZo.Desktop.Converters;

/// <summary>
/// Highlights a non-server entry whose country matches the second node's country.
/// </summary>
public class ParentNodeBackgroundConverter : IMultiValueConverter
{
    public object? Convert(IList<object?> values, Type targetType, object? parameter, CultureInfo culture)
    {
        // The connection status must bind as the enum, even though its value is not read.
        if (values.Count < 3 ||
            values[0] is not Node serverNode ||
            values[1] is not Node node ||
            values[2] is not ConnectionStatusEnum connectionStatus)
        {
            return null;
        }

        if (serverNode.IsServer)
        {
            return null;
        }

        if (node == null)
        {
            return null;
        }

        if (node.Country == serverNode.Country)
        {
            // A new opaque brush each call; the result is null when nothing matches.
            return new SolidColorBrush(Color.Parse("#FFF4B8"), 1);
        }

        return null;
    }

    public object[] ConvertBack(object? value, Type[] targetTypes, object? parameter, CultureInfo culture)
    {
        throw new NotImplementedException();
    }
}
