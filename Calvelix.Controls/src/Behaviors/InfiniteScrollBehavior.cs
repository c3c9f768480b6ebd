using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Microsoft.Xaml.Behaviors;
using System;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Threading;

namespace Calvelix.Controls.Behaviors;

/// <summary>
/// Runs BottomReachedCommand when the vertical offset passes Threshold times the scrollable height.
/// </summary>
public class InfiniteScrollBehavior : Behavior<ScrollViewer>
{
    public static readonly DependencyProperty BottomReachedCommandProperty =
        DependencyProperty.Register(
            nameof(BottomReachedCommand),
            typeof(ICommand),
            typeof(InfiniteScrollBehavior));

    /// <summary>
    /// Threshold is a fraction: with ScrollableHeight 2000 and the default 0.9, the command fires
    /// at offset 1800 or more.
    /// </summary>
    public static readonly DependencyProperty ThresholdProperty =
        DependencyProperty.Register(
            nameof(Threshold),
            typeof(double),
            typeof(InfiniteScrollBehavior),
            new PropertyMetadata(0.9));

    public static readonly DependencyProperty ThrottleTimeProperty =
        DependencyProperty.Register(
            nameof(ThrottleTime),
            typeof(TimeSpan),
            typeof(InfiniteScrollBehavior),
            new PropertyMetadata(TimeSpan.FromMilliseconds(1000)));

    private bool _isExecuting;
    private IDisposable _scrollSubscription;
    private Subject<bool> _scrollSubject;

    public ICommand BottomReachedCommand
    {
        get => (ICommand)GetValue(BottomReachedCommandProperty);
        set => SetValue(BottomReachedCommandProperty, value);
    }

    public double Threshold
    {
        get => (double)GetValue(ThresholdProperty);
        set => SetValue(ThresholdProperty, value);
    }

    public TimeSpan ThrottleTime
    {
        get => (TimeSpan)GetValue(ThrottleTimeProperty);
        set => SetValue(ThrottleTimeProperty, value);
    }

    protected override void OnAttached()
    {
        base.OnAttached();

        _scrollSubject = new Subject<bool>();

        // ThrottleTime is read once here, so later changes have no effect. Throttle waits for a
        // quiet gap after the last near-bottom event. ObserveOn returns to the context captured
        // here, so this must run on the UI thread.
        _scrollSubscription = _scrollSubject
            .Where(isNearBottom => isNearBottom)
            .Throttle(ThrottleTime)
            .ObserveOn(SynchronizationContext.Current)
            .Subscribe(_ => ExecuteCommand());

        AssociatedObject.ScrollChanged += ScrollViewer_ScrollChanged;
    }
    
    protected override void OnDetaching()
    {
        // The handler is unhooked before the subject is disposed, so no event can call OnNext on a
        // disposed subject.
        AssociatedObject.ScrollChanged -= ScrollViewer_ScrollChanged;

        _scrollSubscription?.Dispose();
        _scrollSubject?.Dispose();

        base.OnDetaching();
    }

    private void ExecuteCommand()
    {
        // The command gets a null parameter. When it is null or cannot execute, the event is
        // dropped, not retried.
        if (_isExecuting || BottomReachedCommand == null || !BottomReachedCommand.CanExecute(null))
            return;

        _isExecuting = true;
        try
        {
            BottomReachedCommand.Execute(null);
        }
        finally
        {
            _isExecuting = false;
        }
    }

    private void ScrollViewer_ScrollChanged(object sender, ScrollChangedEventArgs e)
    {
        // ScrollChanged also fires for extent and viewport changes, so events with no vertical
        // movement are ignored.
        if (e.VerticalChange == 0) return;
        if (sender is not ScrollViewer scrollViewer) return;

        var isNearBottom = scrollViewer.VerticalOffset >= scrollViewer.ScrollableHeight * Threshold;
        _scrollSubject.OnNext(isNearBottom);
    }
}
