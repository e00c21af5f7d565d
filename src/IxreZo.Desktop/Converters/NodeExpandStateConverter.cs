/*
 * Picks a chevron icon from a node name and a map of names to expanded state: a down chevron when
 * the map marks the name expanded, a right chevron otherwise.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Avalonia.Data.Converters;
using Material.Icons;

namespace IxreZo.Desktop.Converters;

public class NodeExpandStateConverter : IMultiValueConverter
{
    public object Convert(IList<object?> values, Type targetType, object? parameter, CultureInfo culture)
    {
        if (values.Count >= 2 && values[0] is string nodeName)
        {
            if (values[1] is Dictionary<string, bool> dict)
            {
                if (dict.TryGetValue(nodeName, out var nodeExpandStatus))
                {
                    return nodeExpandStatus ? MaterialIconKind.ChevronDown : MaterialIconKind.ChevronRight;
                }
            }
        }
        // Missing bindings, wrong types or a name that is not in the map all fall back to the
        // collapsed chevron.
        return MaterialIconKind.ChevronRight;
    }
}
