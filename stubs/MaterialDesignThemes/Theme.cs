/*
 * Stand-in for the MaterialDesignThemes theme switching (the package is not served here); no
 * theming engine. A Theme records a base theme (light/dark) and a primary colour, and
 * PaletteHelper reads and writes them as the three application brushes of MaterialDesign.xaml
 * (MaterialDesignPaper, MaterialDesignBody, PrimaryHueMidBrush) that the windows use.
 */
using System.Windows;
using System.Windows.Media;

namespace MaterialDesignThemes.Wpf;

public enum BaseTheme { Light, Dark }

public class Theme
{
    public static BaseTheme Light => BaseTheme.Light;
    public static BaseTheme Dark => BaseTheme.Dark;

    internal BaseTheme Base;
    internal Color PrimaryColor;

    public void SetBaseTheme(BaseTheme baseTheme) => Base = baseTheme;

    public void SetPrimaryColor(Color color) => PrimaryColor = color;
}

public class PaletteHelper
{
    private static readonly Color DarkPaper = Color.FromRgb(0x30, 0x30, 0x30);

    public Theme GetTheme()
    {
        var resources = Application.Current.Resources;
        var theme = new Theme();
        theme.SetBaseTheme(((SolidColorBrush)resources["MaterialDesignPaper"]).Color == DarkPaper ? Theme.Dark : Theme.Light);
        theme.SetPrimaryColor(((SolidColorBrush)resources["PrimaryHueMidBrush"]).Color);
        return theme;
    }

    public void SetTheme(Theme theme)
    {
        var resources = Application.Current.Resources;
        var dark = theme.Base == BaseTheme.Dark;
        resources["MaterialDesignPaper"] = new SolidColorBrush(dark ? DarkPaper : Colors.White);
        resources["MaterialDesignBody"] = new SolidColorBrush(dark ? Colors.White : Colors.Black);
        resources["PrimaryHueMidBrush"] = new SolidColorBrush(theme.PrimaryColor);
    }
}
