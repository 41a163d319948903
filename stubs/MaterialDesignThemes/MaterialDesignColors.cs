/*
 * Stand-in for the MaterialDesignColors palette (the package is not served here): only the one
 * swatch colour 004 looks up, with its Material palette value.
 */
using System.Windows.Media;

namespace MaterialDesignColors;

public enum MaterialDesignColor { LightBlue500 }

public static class SwatchHelper
{
    public static IDictionary<MaterialDesignColor, Color> Lookup { get; } = new Dictionary<MaterialDesignColor, Color>
    {
        [MaterialDesignColor.LightBlue500] = Color.FromRgb(0x03, 0xA9, 0xF4),
    };
}
