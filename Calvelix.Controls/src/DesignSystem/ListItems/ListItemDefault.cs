/*
 * UserControl-based list item. It takes its default style from the ListItemDefault key, and unlike
 * the button and radio variants it sets HasHover to false.
 */
using System.Windows;
using System.Windows.Controls;
using Calvelix.Controls.DesignSystem.ListItems.Properties;

namespace Calvelix.Controls.DesignSystem.ListItems;

public class ListItemDefault : UserControl
{
    static ListItemDefault()
    {
        DefaultStyleKeyProperty.OverrideMetadata(typeof(ListItemDefault), new FrameworkPropertyMetadata(typeof(ListItemDefault)));
    }


    public ListItemDefault()
    {
        ListItemProperties.SetHasHover(this, false);
    }
}
