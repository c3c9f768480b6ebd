/*
 * Makes a button repeat its command while it is pressed. Mouse down starts a System.Timers timer
 * whose first delay is 500 ms. Each tick runs Command.Execute on the UI thread, and after the
 * first tick the interval drops to 33 ms. Mouse up stops the timer and restores the 500 ms delay
 * for the next press. The _shouldRepeat flag records that the switch to the fast interval has
 * already been made.
 */
using System.Timers;
using Timer = System.Timers.Timer;
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using Microsoft.Xaml.Behaviors;
using Action = System.Action;

namespace Calvelix.Controls.Behaviors;

public class RepeatButtonBehavior : Behavior<FrameworkElement>
{
    private const int Delay = 500;
    private const int Interval = 33;

    private ButtonBase? _repeatButton;
    private Timer? _timer;
    private bool _shouldRepeat;

    protected override void OnAttached()
    {
        base.OnAttached();

        // With AutoReset the timer keeps ticking until mouse up, and Elapsed fires on a
        // thread-pool thread, which is why the command goes through Dispatcher.Invoke.
        _timer = new Timer(Delay) { AutoReset = true};
        _timer.Elapsed += OnTimerElapsed;
        
        // The cast throws InvalidCastException when the behavior is attached to a FrameworkElement
        // that isn't a ButtonBase.
        _repeatButton = (ButtonBase)AssociatedObject;
        _repeatButton.PreviewMouseDown += OnPreviewMouseDown;
        _repeatButton.PreviewMouseUp += OnPreviewMouseUp;
    }

    protected override void OnDetaching()
    {
        base.OnDetaching();
        _repeatButton!.PreviewMouseDown -= OnPreviewMouseDown;
        _repeatButton.PreviewMouseUp -= OnPreviewMouseUp;
        _timer!.Elapsed -= OnTimerElapsed;
        _timer?.Stop();
    }

    private void OnPreviewMouseDown(object sender, MouseButtonEventArgs e)
    {
        _timer!.Start();
    }

    private void OnPreviewMouseUp(object sender, MouseButtonEventArgs e)
    {
        _timer?.Stop();
        if (_timer is not null)
        {
            _timer.Interval = Delay;
        }
        _shouldRepeat = false;
    }

    private void OnTimerElapsed(object? sender, ElapsedEventArgs e)
    {
        // Invoke blocks the timer thread until the command finishes on the UI thread; a null
        // Command is skipped.
        Dispatcher.Invoke(new Action(() => _repeatButton!.Command?.Execute(_repeatButton.CommandParameter)));

        if (!_shouldRepeat)
        {
            // For example, a 600 ms press executes at 500 ms, then at about 533, 566 and 599 ms
            // before the release.
            _timer!.Interval = Interval;
            _shouldRepeat = true;
        }
    }
}
