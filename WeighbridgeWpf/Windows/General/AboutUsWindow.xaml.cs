/*
 * Runs a small about window that can be dragged by its grid, closed, and used to open website,
 * e-mail and phone links with the system's default handler for each address type.
 */
using System.Diagnostics;
using System.Windows;
using System.Windows.Input;

namespace WeighbridgeWpf.Windows.General;

public partial class AboutUsWindow : Window
{
    public AboutUsWindow()
    {
        InitializeComponent();
    }

    private void Grid_MouseDown(object sender, MouseButtonEventArgs e)
    {
        if (e.ChangedButton == MouseButton.Left)
            DragMove();
    }

    private void btnClose_Click(object sender, RoutedEventArgs e)
    {
        Close();
    }

    /// <summary>
    /// UseShellExecute lets the shell pick the handler, so http, mailto and tel addresses all open
    /// this way.
    /// </summary>
    private void OpenUrl(string url)
    {
        Process.Start(new ProcessStartInfo
        {
            FileName = url,
            UseShellExecute = true
        });
    }

    private void Website_Click(object sender, MouseButtonEventArgs e)
        => OpenUrl("https://vendor.example");

    private void Email_Click(object sender, MouseButtonEventArgs e)
        => OpenUrl("mailto:info@vendor.example");

    private void Phone_Click(object sender, MouseButtonEventArgs e)
        => OpenUrl("tel:00000000000");
}
