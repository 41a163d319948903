/*
 * Stand-in for the MaterialDesignThemes WPF library's controls (the package is not served here).
 * Plain WPF controls with the members 004's XAML and code use; no Material Design look. PackIcon
 * writes its Kind's name as text, DialogHost and DrawerHost show their content over a dimmed
 * layer (templates in MaterialDesign.xaml), TimePicker is a text box for the time, and a
 * HintAssist hint shows as the element's tooltip.
 */
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://materialdesigninxaml.net/winfx/xaml/themes", "MaterialDesignThemes.Wpf")]

namespace MaterialDesignThemes.Wpf;

/// <summary>
/// Only these kinds exist here, so a XAML Kind outside the list fails to parse, whereas the library
/// defines thousands of icon kinds.
/// </summary>
public enum PackIconKind
{
    ChevronLeft, ChevronRight, Close, Delete, Flask, Image, Information, InformationOutline, Lock, Menu,
    PageFirst, PageLast, Pencil, Printer, Refresh, ScaleBalance, WindowMaximize, WindowMinimize
}

public class PackIcon : TextBlock
{
    public static readonly DependencyProperty KindProperty = DependencyProperty.Register(nameof(Kind), typeof(PackIconKind),
        typeof(PackIcon), new PropertyMetadata(default(PackIconKind), (d, e) => ((PackIcon)d).Text = e.NewValue.ToString()));

    public PackIcon() => Text = Kind.ToString();

    public PackIconKind Kind { get => (PackIconKind)GetValue(KindProperty); set => SetValue(KindProperty, value); }
}

/// <summary>
/// It only shows its content. The library's Chip also has an icon and a delete button with a delete
/// command, which this stub lacks.
/// </summary>
public class Chip : ContentControl
{
}

public static class HintAssist
{
    public static readonly DependencyProperty HintProperty = DependencyProperty.RegisterAttached("Hint", typeof(object),
        typeof(HintAssist), new PropertyMetadata(null, (d, e) => ((FrameworkElement)d).ToolTip ??= e.NewValue));

    public static object GetHint(DependencyObject element) => element.GetValue(HintProperty);

    public static void SetHint(DependencyObject element, object value) => element.SetValue(HintProperty, value);
}

public class DialogHost : ContentControl
{
    public static readonly DependencyProperty DialogContentProperty = DependencyProperty.Register(nameof(DialogContent), typeof(object), typeof(DialogHost));
    public static readonly DependencyProperty IsOpenProperty = DependencyProperty.Register(nameof(IsOpen), typeof(bool),
        typeof(DialogHost), new PropertyMetadata(false, OnIsOpenChanged));
    public static readonly DependencyProperty CloseOnClickAwayProperty = DependencyProperty.Register(nameof(CloseOnClickAway), typeof(bool), typeof(DialogHost));

    private TaskCompletionSource<object> closed;

    public object DialogContent { get => GetValue(DialogContentProperty); set => SetValue(DialogContentProperty, value); }
    public bool IsOpen { get => (bool)GetValue(IsOpenProperty); set => SetValue(IsOpenProperty, value); }
    public bool CloseOnClickAway { get => (bool)GetValue(CloseOnClickAwayProperty); set => SetValue(CloseOnClickAwayProperty, value); }

    public override void OnApplyTemplate()
    {
        base.OnApplyTemplate();
        if (GetTemplateChild("PART_Overlay") is UIElement overlay)
            overlay.MouseLeftButtonDown += (s, e) => { if (CloseOnClickAway) IsOpen = false; };
    }

    internal Task<object> Show()
    {
        // A second call while already open hands back the same pending task and changes nothing,
        // whereas the library's DialogHost throws an InvalidOperationException when shown while
        // open.
        closed ??= new TaskCompletionSource<object>();
        IsOpen = true;
        return closed.Task;
    }

    private static void OnIsOpenChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        var host = (DialogHost)d;
        if (host.IsOpen)
            return;
        host.closed?.SetResult(null);
        host.closed = null;
    }
}

public static class DialogHostEx
{
    /// <summary>Opens the host's own DialogContent (the callers pass no content); the task ends when it closes.</summary>
    public static Task<object> ShowDialog(this DialogHost dialogHost, object content) => dialogHost.Show();
}

public class DrawerHost : ContentControl
{
    public static readonly DependencyProperty LeftDrawerContentProperty = DependencyProperty.Register(nameof(LeftDrawerContent), typeof(object), typeof(DrawerHost));
    public static readonly DependencyProperty IsLeftDrawerOpenProperty = DependencyProperty.Register(nameof(IsLeftDrawerOpen), typeof(bool), typeof(DrawerHost));

    public object LeftDrawerContent { get => GetValue(LeftDrawerContentProperty); set => SetValue(LeftDrawerContentProperty, value); }
    public bool IsLeftDrawerOpen { get => (bool)GetValue(IsLeftDrawerOpenProperty); set => SetValue(IsLeftDrawerOpenProperty, value); }

    public override void OnApplyTemplate()
    {
        base.OnApplyTemplate();
        if (GetTemplateChild("PART_Overlay") is UIElement overlay)
            overlay.MouseLeftButtonDown += (s, e) => IsLeftDrawerOpen = false;
    }
}

public class TimePicker : TextBox
{
    public static readonly DependencyProperty SelectedTimeProperty = DependencyProperty.Register(nameof(SelectedTime), typeof(DateTime?),
        typeof(TimePicker), new PropertyMetadata(null, (d, e) => ((TimePicker)d).ShowTime()));
    public static readonly DependencyProperty Is24HoursProperty = DependencyProperty.Register(nameof(Is24Hours), typeof(bool),
        typeof(TimePicker), new PropertyMetadata(false, (d, e) => ((TimePicker)d).ShowTime()));

    public DateTime? SelectedTime { get => (DateTime?)GetValue(SelectedTimeProperty); set => SetValue(SelectedTimeProperty, value); }
    public bool Is24Hours { get => (bool)GetValue(Is24HoursProperty); set => SetValue(Is24HoursProperty, value); }

    protected override void OnTextChanged(TextChangedEventArgs e)
    {
        base.OnTextChanged(e);
        if (string.IsNullOrWhiteSpace(Text))
            SelectedTime = null;
        else if (DateTime.TryParse(Text, CultureInfo.InvariantCulture, DateTimeStyles.None, out var time) && time.TimeOfDay != SelectedTime?.TimeOfDay)
            SelectedTime = time;
    }

    private void ShowTime() => Text = SelectedTime?.ToString(Is24Hours ? "HH:mm:ss" : "hh:mm:ss tt", CultureInfo.InvariantCulture);
}
