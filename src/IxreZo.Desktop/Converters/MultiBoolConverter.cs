/*
 * Combines three bound flags into one bool, which is true only when the first flag is true and the
 * second and third are false.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Avalonia.Data.Converters;

namespace IxreZo.Desktop.Converters;

public class MultiBoolConverter : IMultiValueConverter
{
    public object? Convert(IList<object?> values, Type targetType, object? parameter, CultureInfo culture)
    {
        // With fewer than three bindings the result is false.
        if (values.Count < 3)
        {
            return false;
        }

        // A null or non-bool value counts as false, so an unset second or third binding does not
        // block a true result.
        var nodeExpandStatus = values[0] is bool status && status;

        var searchContent = values[1] is bool content && content;

        var isParentNode = values[2] is bool hasChild && hasChild;

        return nodeExpandStatus && !searchContent && !isParentNode;
    }

    public object[] ConvertBack(object? value, Type[] targetTypes, object? parameter, CultureInfo culture)
    {
        throw new NotImplementedException();
    }
}
