/*
 * Stack panel that rebuilds its separators whenever its size changes. Each rebuild first removes
 * every Divider child. It then inserts a fresh copy of CustomDivider before each visible child
 * except the first, skipping InAppNotification children. For example, with children A, B
 * (collapsed) and C, the result is A, B, divider, C.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using Calvelix.Controls.Misc;
using Calvelix.Controls.DesignSystem.Notifications;

namespace Calvelix.Controls.CustomComponents;

public class CustomDividerStackPanel : StackPanel
{
    public static readonly DependencyProperty CustomDividerProperty =
        DependencyProperty.Register(nameof(CustomDivider), typeof(Divider), typeof(CustomDividerStackPanel));

    /// <summary>
    /// Set only while UpdateDividers runs, so a size change raised during a rebuild is ignored
    /// instead of starting a second rebuild.
    /// </summary>
    private bool _isUpdating;

    public CustomDividerStackPanel()
    {
        SizeChanged += OnSizeChanged;
    }

    public Divider CustomDivider
    {
        get => (Divider)GetValue(CustomDividerProperty);
        set => SetValue(CustomDividerProperty, value);
    }

    private void OnSizeChanged(object sender, SizeChangedEventArgs e)
    {
        if (_isUpdating)
        {
            return;
        }

        _isUpdating = true;
        UpdateDividers();
        _isUpdating = false;
    }

    private void UpdateDividers()
    {
        // The dividers are copied to a list first because removing items from Children while
        // enumerating it directly would invalidate the enumeration.
        var dividers = Children.OfType<Divider>().ToList();
        foreach (var divider in dividers)
        {
            Children.Remove(divider);
        }

        var visibleChildren =
            Children.OfType<FrameworkElement>()
                .Where(element => element.Visibility == Visibility.Visible && element is not InAppNotification)
                .ToList();

        for (var i = 1; i < visibleChildren.Count; i++)
        {
            var child = visibleChildren[i];
            var index = Children.IndexOf(child);
            // A WPF element can have only one parent, so the template is cloned through a XAML
            // save and parse for each insertion rather than reused.
            var newDivider = XamlReader.Parse(XamlWriter.Save(CustomDivider)) as Divider;
            if (newDivider is not null)
            {
                Children.Insert(index, newDivider);
            }
        }
    }
}
