/*
 * Gives a non-server item node a fixed highlight brush when its country equals the selected node's
 * country; in every other case there is no brush.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Avalonia.Data.Converters;
using Avalonia.Media;
using IxreZo.Core.Enums;
using IxreZo.Core.Models.Data;

namespace IxreZo.Desktop.Converters;

public class ParentNodeBackgroundConverter : IMultiValueConverter
{
    public object? Convert(IList<object?> values, Type targetType, object? parameter, CultureInfo culture)
    {
        // All three bindings must be present with the expected types, and any mismatch gives no
        // brush. The connection status only has to be a ConnectionStatusEnum, because its value is
        // not read afterwards.
        if (values.Count < 3 ||
            values[0] is not Node itemNode ||
            values[1] is not Node selectedNode ||
            values[2] is not ConnectionStatusEnum connectionStatus)
        {
            return null;
        }

        // Server entries never get the highlight.
        if (itemNode.IsServer)
        {
            return null;
        }

        if (selectedNode == null)
        {
            return null;
        }

        if (selectedNode.Country == itemNode.Country)
        {
            return new SolidColorBrush(Color.Parse("#FFF4B8"), 1);
        }

        return null;
    }

    public object[] ConvertBack(object? value, Type[] targetTypes, object? parameter, CultureInfo culture)
    {
        throw new NotImplementedException();
    }
}
