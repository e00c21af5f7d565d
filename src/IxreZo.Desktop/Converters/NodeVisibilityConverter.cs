/*
 * Decides whether a tree row is visible, using its node name, whether it is a parent, and a map of
 * names to bools.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Avalonia.Data.Converters;

namespace IxreZo.Desktop.Converters;

public class NodeVisibilityConverter : IMultiValueConverter
{
    public object Convert(IList<object?> values, Type targetType, object? parameter, CultureInfo culture)
    {
        if (values.Count >= 3 && values[0] is string nodeName)
        {
            if (values[1] is bool isParentNode)
            {
                if (values[2] is Dictionary<string, bool> dict)
                {
                    if (dict.TryGetValue(nodeName, out var dictValue))
                    {
                        // A parent row follows its map entry, while a non-parent row stays visible
                        // even when its entry is false.
                        return isParentNode ? dictValue : true;
                    }
                    else if (isParentNode)
                    {
                        // A parent whose name is not yet in the map is hidden.
                        return false;
                    }
                }
            }
        }
        // Missing or wrongly typed bindings leave the row visible.
        return true;
    }

    public object[] ConvertBack(object? value, Type[] targetTypes, object? parameter, CultureInfo culture)
    {
        throw new NotImplementedException();
    }
}
