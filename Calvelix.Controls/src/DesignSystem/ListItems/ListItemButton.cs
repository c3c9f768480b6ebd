/*
 * Button-based list item. The static constructor makes WPF look up the default style keyed to
 * ListItemButton, and each instance sets HasHover to true.
 */
using System.Windows;
using System.Windows.Controls;
using Calvelix.Controls.DesignSystem.ListItems.Properties;

namespace Calvelix.Controls.DesignSystem.ListItems;

public class ListItemButton : Button
{
    static ListItemButton()
    {
        DefaultStyleKeyProperty.OverrideMetadata(typeof(ListItemButton), new FrameworkPropertyMetadata(typeof(ListItemButton)));
    }


    public ListItemButton()
    {
        ListItemProperties.SetHasHover(this, true);
    }
}
