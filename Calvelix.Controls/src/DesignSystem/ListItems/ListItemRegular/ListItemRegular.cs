/*
 * User control whose default style is looked up by its own type rather than UserControl's. It
 * starts with the regular hover flag switched off.
 */
using System.Windows;
using System.Windows.Controls;
using Calvelix.Controls.DesignSystem.ListItems.Properties;

namespace Calvelix.Controls.DesignSystem.ListItems.ListItemRegular;

public class ListItemRegular : UserControl
{
    static ListItemRegular()
    {
        DefaultStyleKeyProperty.OverrideMetadata(typeof(ListItemRegular), new FrameworkPropertyMetadata(typeof(ListItemRegular)));
    }

    public ListItemRegular()
    {
        // This is a local value, so style setters cannot turn hover back on; an attribute set on
        // the instance in XAML still overrides it.
        ListItemRegularProperties.SetHasHover(this, false);
    }
}
