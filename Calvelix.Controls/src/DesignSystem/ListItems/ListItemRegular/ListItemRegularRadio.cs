/*
 * Radio button variant of the regular list item that takes a style keyed to its own type and turns
 * the regular hover flag on.
 */
using System.Windows;
using System.Windows.Controls;
using Calvelix.Controls.DesignSystem.ListItems.Properties;

namespace Calvelix.Controls.DesignSystem.ListItems.ListItemRegular;

public class ListItemRegularRadio : RadioButton
{
    static ListItemRegularRadio()
    {
        DefaultStyleKeyProperty.OverrideMetadata(typeof(ListItemRegularRadio), new FrameworkPropertyMetadata(typeof(ListItemRegularRadio)));
    }

    public ListItemRegularRadio()
    {
        // Set as a local value, so style setters cannot turn it off; an attribute on the instance
        // can.
        ListItemRegularProperties.SetHasHover(this, true);
    }
}
