/*
 * Declares an attached Position property with no metadata that stores a MarkedElement value on any
 * DependencyObject and returns it through the Get and Set accessors XAML uses.
 */
using System.Windows;

namespace Calvelix.Application.Behaviors.MarkedElement
{
    public static class MarkedElementBehavior
    {
        public static readonly DependencyProperty PositionProperty = DependencyProperty.RegisterAttached(
            "Position",
            typeof(MarkedElement),
            typeof(MarkedElementBehavior));

        public static MarkedElement GetPosition(DependencyObject dependencyObject)
        {
            return (MarkedElement)dependencyObject.GetValue(PositionProperty);
        }

        public static void SetPosition(DependencyObject dependencyObject, MarkedElement value)
        {
            dependencyObject.SetValue(PositionProperty, value);
        }
    }
}
