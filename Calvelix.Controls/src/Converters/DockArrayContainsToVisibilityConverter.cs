/*
 * Shows an element when the Dock array given as the binding value contains the Dock given as the
 * converter parameter, and collapses it otherwise. A wrong type for the value, the parameter or
 * the target throws ArgumentException.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace Calvelix.Controls.Converters
{
    public class DockArrayContainsToVisibilityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (!targetType.IsAssignableFrom(typeof(Visibility)))
                throw new ArgumentException($"{nameof(DockArrayContainsToVisibilityConverter)} {nameof(targetType)} is NOT {nameof(Visibility)}, " +
                    $"but {targetType}!");

            // The as-cast result is used only after the type test below proves that value is a
            // Dock[], so it is non-null when Contains runs.
            Dock[]? dockArray = value as Dock[];
            if (value is not Dock[])
                throw new ArgumentException($"{nameof(DockArrayContainsToVisibilityConverter)} got NOT an array of {nameof(Dock)}, " +
                    $"but {value}!");

            Dock dockToFind;

            // The parameter must be a boxed Dock. A plain string such as "Left" fails this test
            // and throws.
            if (parameter is Dock dock)
                dockToFind = dock;
            else
                throw new ArgumentException($"{nameof(DockArrayContainsToVisibilityConverter)} {nameof(parameter)} is NOT {nameof(Dock)}, " +
                    $"but {parameter?.GetType()}!");

            // Example: a value of {Top, Left} with parameter Left gives Visible, while an empty
            // array always gives Collapsed.
            return dockArray.Contains(dockToFind) ? Visibility.Visible : Visibility.Collapsed;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
