using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;
using Microsoft.Xaml.Behaviors;

namespace Calvelix.Controls.Behaviors;

/// <summary>
/// Slides the element vertically back into place when the child count of its parent Panel changes,
/// and slides it in from InitialOffset on Loaded.
/// </summary>
public class ItemsAddAnimationBehavior : Behavior<FrameworkElement>
{
    public static readonly DependencyProperty InitialOffsetProperty = DependencyProperty.Register(
        nameof(InitialOffset),
        typeof(double),
        typeof(ItemsAddAnimationBehavior));

    private Panel _panel;
    private TranslateTransform _transform;
    private int _index;
    private int _itemsCount;

    public double InitialOffset
    {
        get => (double)GetValue(InitialOffsetProperty);
        set => SetValue(InitialOffsetProperty, value);
    }

    protected override void OnAttached()
    {
        // The visual parent must already be a Panel when the behaviour attaches, or the cast
        // throws.
        Initialize();

        AssociatedObject.Loaded += OnLoaded;
        AssociatedObject.Unloaded += OnUnloaded;
        AssociatedObject.LayoutUpdated += OnLayoutUpdated;
    }

    protected override void OnDetaching()
    {
        AssociatedObject.Loaded -= OnLoaded;
        AssociatedObject.Unloaded -= OnUnloaded;
        AssociatedObject.LayoutUpdated -= OnLayoutUpdated;
    }

    private void OnLayoutUpdated(object sender, EventArgs e)
    {
        var items = GetItemsCount();


        // LayoutUpdated fires on every layout pass, so nothing happens unless the child count
        // changed.
        if (_itemsCount == items)
            return;

        if (!IsInPanel())
            return;

        var currentIndex = GetCurrentIndex();

        // Example: height 40, an item inserted above, index 2→3, count 5→6, so from = 40. If the
        // index fell, the element is not offset.
        var direction = Math.Sign(currentIndex - _index);
        var action = Math.Sign(items - _itemsCount);
        _index = currentIndex;
        _itemsCount = items;

        var from = direction >= 0 ? action * AssociatedObject.ActualHeight : 0;
        BeginAnimation(from);
    }

    private void OnLoaded(object sender, RoutedEventArgs e)
    {
        BeginAnimation(InitialOffset);
    }

    private void OnUnloaded(object sender, RoutedEventArgs e)
    {
        // Unloading detaches for good, so a reloaded element does not slide again.
        Detach();
    }

    private void Initialize()
    {
        _panel = (Panel)VisualTreeHelper.GetParent(AssociatedObject);
        _transform = new TranslateTransform();
        _itemsCount = GetItemsCount();
        _index = GetCurrentIndex();
        AssociatedObject.RenderTransform = _transform;
    }

    private void BeginAnimation(double from)
    {
        // A slide still in progress continues from its current Y instead of jumping.
        from = _transform.Y == 0 ? from : _transform.Y;

        var doubleAnimation = new DoubleAnimation
                              {
                                  To = 0,
                                  From = from,
                                  Duration = new Duration(TimeSpan.FromSeconds(0.2)),
                              };

        AssociatedObject.RenderTransform.BeginAnimation(TranslateTransform.YProperty, doubleAnimation);
    }

    private int GetCurrentIndex()
    {
        return _panel.Children.IndexOf(AssociatedObject);
    }

    private int GetItemsCount()
    {
        return _panel.Children.Count;
    }

    private bool IsInPanel()
    {
        return _panel.Children.Contains(AssociatedObject);
    }
}
