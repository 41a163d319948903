/*
 * Stand-in for the MaterialDesignThemes snackbar (the package is not served here): a plain WPF
 * bar, no Material Design look. SnackbarMessageQueue keeps the enqueued messages in order; the
 * Snackbar it is given shows them one at a time, each for its duration (3 s unless overridden).
 * The action button, promote and duplicate arguments are taken and not used.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows.Threading;

namespace MaterialDesignThemes.Wpf;

public class SnackbarMessageQueue
{
    private readonly Queue<(object Content, TimeSpan Duration)> messages = new();

    internal event Action Enqueued;

    public void Enqueue(object content, object actionContent = null, Action<object> actionHandler = null, object actionArgument = null,
        bool promote = false, bool neverConsiderToBeDuplicate = false, TimeSpan? durationOverride = null)
    {
        messages.Enqueue((content, durationOverride ?? TimeSpan.FromSeconds(3)));
        Enqueued?.Invoke();
    }

    internal bool TryDequeue(out (object Content, TimeSpan Duration) message) => messages.TryDequeue(out message);
}

/// <summary>{materialDesign:MessageQueue} in XAML: a new queue for the snackbar.</summary>
public class MessageQueueExtension : MarkupExtension
{
    public override object ProvideValue(IServiceProvider serviceProvider) => new SnackbarMessageQueue();
}

public class Snackbar : ContentControl
{
    public static readonly DependencyProperty MessageQueueProperty = DependencyProperty.Register(nameof(MessageQueue), typeof(SnackbarMessageQueue),
        typeof(Snackbar), new PropertyMetadata(null, (d, e) => ((SnackbarMessageQueue)e.NewValue).Enqueued += ((Snackbar)d).ShowNext));

    private readonly DispatcherTimer timer = new();

    public Snackbar()
    {
        Visibility = Visibility.Collapsed;
        timer.Tick += (s, e) =>
        {
            timer.Stop();
            Visibility = Visibility.Collapsed;
            ShowNext();
        };
    }

    public SnackbarMessageQueue MessageQueue { get => (SnackbarMessageQueue)GetValue(MessageQueueProperty); set => SetValue(MessageQueueProperty, value); }

    private void ShowNext()
    {
        if (timer.IsEnabled || !MessageQueue.TryDequeue(out var message))
            return;
        Content = message.Content;
        Visibility = Visibility.Visible;
        timer.Interval = message.Duration;
        timer.Start();
    }
}
