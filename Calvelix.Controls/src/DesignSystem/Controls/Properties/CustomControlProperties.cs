/*
 * Attached properties that any DependencyObject can carry: two bool flags that default to false,
 * and an object slot named DataContextForVirtualization. Each property has a static Get and Set
 * pair named after it, which is the pattern WPF uses to let XAML write
 * CustomControlProperties.IsInverted on any element. Controls and styles can read these values
 * through bindings without subclassing.
 */
using System.Windows;
namespace Calvelix.Controls.DesignSystem.Controls.Properties;

public static class CustomControlProperties
{
    public static readonly DependencyProperty IsInvertedProperty = DependencyProperty.RegisterAttached(
        "IsInverted", typeof(bool), typeof(CustomControlProperties), new PropertyMetadata(false));

    public static readonly DependencyProperty IsOnColorProperty = DependencyProperty.RegisterAttached(
        "IsOnColor", typeof(bool), typeof(CustomControlProperties), new PropertyMetadata(false));

    /// <summary>
    /// Binds two-way by default, so a XAML binding with no Mode also writes target changes back to
    /// its source.
    /// </summary>
    public static readonly DependencyProperty DataContextForVirtualizationProperty =
        DependencyProperty.RegisterAttached("DataContextForVirtualization",
                                            typeof(object),
                                            typeof(CustomControlProperties),
                                            new FrameworkPropertyMetadata(null,
                                                                          FrameworkPropertyMetadataOptions
                                                                              .BindsTwoWayByDefault));


    /// <summary>
    /// The cast is safe because the registered default is false, so an unset value still reads as a
    /// bool.
    /// </summary>
    public static bool GetIsInverted(DependencyObject obj)
    {
        return (bool)obj.GetValue(IsInvertedProperty);
    }

    public static void SetIsInverted(DependencyObject obj, bool value)
    {
        obj.SetValue(IsInvertedProperty, value);
    }

    public static bool GetIsOnColor(DependencyObject obj)
    {
        return (bool)obj.GetValue(IsOnColorProperty);
    }

    public static void SetIsOnColor(DependencyObject obj, bool value)
    {
        obj.SetValue(IsOnColorProperty, value);
    }

    /// <summary>
    /// Returns null when the property was never set, since that is the registered default.
    /// </summary>
    public static object? GetDataContextForVirtualization(DependencyObject obj)
    {
        return obj.GetValue(DataContextForVirtualizationProperty);
    }

    public static void SetDataContextForVirtualization(DependencyObject obj, object value)
    {
        obj.SetValue(DataContextForVirtualizationProperty, value);
    }
}
