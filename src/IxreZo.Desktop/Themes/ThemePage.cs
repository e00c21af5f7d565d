/*
 * Maps an app-name code to one of two custom theme variants, both inheriting from Light. Any
 * unmatched code falls back to VPN.
 */
using Avalonia.Styling;

namespace IxreZo.Desktop.Themes
{
    public class ThemePage
    {
        public static ThemeVariant GetTheme(string appName)
        {
            return appName switch
            {
                "0" => VPN,
                "3" => Pure,
                _ => VPN,
            };
        }

        public static ThemeVariant VPN = new ThemeVariant("VPN", ThemeVariant.Light);
        public static ThemeVariant Pure = new ThemeVariant("Pure", ThemeVariant.Light);
    }
}
