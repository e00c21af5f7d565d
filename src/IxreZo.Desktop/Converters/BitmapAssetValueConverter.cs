/*
 * Turns a string path bound in the view into a bitmap loaded from the app's embedded assets,
 * giving null instead of throwing when anything fails.
 */
using Avalonia.Data.Converters;
using Avalonia.Media.Imaging;
using Avalonia.Platform;
using System;
using System.Globalization;
using System.Reflection;

namespace IxreZo.Desktop.Converters;

public class BitmapAssetValueConverter : IValueConverter
{
    public object? Convert(object? value, Type targetType, object? parameter, CultureInfo culture)
    {
        if (value is string rawUri && Uri.TryCreate(rawUri, UriKind.RelativeOrAbsolute, out var uri))
        {
            try
            {
                if (!uri.IsAbsoluteUri || rawUri.StartsWith('/'))
                {
                    var assemblyName = Assembly.GetEntryAssembly()?.GetName().Name ?? "IxreZo.Desktop";

                    uri = new Uri($"avares://{assemblyName}{rawUri}");
                }

                // A missing or bad asset yields null, so no image is shown instead of the binding
                // failing.
                return new Bitmap(AssetLoader.Open(uri));
            }
            catch (Exception)
            {
                return null;
            }
        }

        // Values that are not strings or do not parse as URIs also give no image.
        return null;
    }

    public object ConvertBack(object? value, Type targetType, object? parameter, CultureInfo culture)
    {
        throw new NotImplementedException();
    }
}
