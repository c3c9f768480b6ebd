/*
 * Radio button variant of the small list item, styled by its own type key, with the small hover
 * flag on.
 */
using System.Windows;
using System.Windows.Controls;
using Calvelix.Controls.DesignSystem.ListItems.Properties;

namespace Calvelix.Controls.DesignSystem.ListItems.ListItemSmall;

public class ListItemSmallRadio : RadioButton
{
    public ListItemSmallRadio()
    {
        // A local value like this beats style setters but not an attribute written on the
        // instance.
        ListItemSmallProperties.SetHasHover(this, true);
    }

    static ListItemSmallRadio()
    {
        DefaultStyleKeyProperty.OverrideMetadata(typeof(ListItemSmallRadio), new FrameworkPropertyMetadata(typeof(ListItemSmallRadio)));
    }
}
