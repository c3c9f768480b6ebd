using System.Collections;
using System.Linq;
using System.Windows;
using Microsoft.Xaml.Behaviors;
using Calvelix.Utilities;

namespace Calvelix.Controls.Behaviors;

/// <summary>
/// A Style setter shares one value across all styled elements, but a Behavior attaches to only one
/// object, so each element gets clones.
/// </summary>
public static class BehaviorInStyleAttacher
{
    public static readonly DependencyProperty BehaviorsProperty =
        DependencyProperty.RegisterAttached(
            "Behaviors",
            typeof(IEnumerable),
            typeof(BehaviorInStyleAttacher),
            new UIPropertyMetadata(null, OnBehaviorsChanged));

    public static IEnumerable GetBehaviors(DependencyObject dependencyObject)
    {
        return (IEnumerable)dependencyObject.GetValue(BehaviorsProperty);
    }

    public static void SetBehaviors(DependencyObject dependencyObject, IEnumerable value)
    {
        dependencyObject.SetValue(BehaviorsProperty, value);
    }

    private static void OnBehaviorsChanged(DependencyObject depObj, DependencyPropertyChangedEventArgs e)
    {
        var behaviors = Interaction.GetBehaviors(depObj);
        // Clearing first makes a new value replace the behaviours rather than add to them.
        behaviors.Clear();
        ((IEnumerable)e.NewValue ?? Enumerable.Empty<Behavior>()).Cast<Behavior>()
            .Select(b => (Behavior)b.Clone())
            .ForEach(b =>
            {
                behaviors.Add(b);
            });
    }
}
