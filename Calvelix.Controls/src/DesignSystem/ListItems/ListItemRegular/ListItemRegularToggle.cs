/*
 * Toggle button variant of the regular list item; it only replaces the default style key with its
 * own type and sets no hover flag.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace Calvelix.Controls.DesignSystem.ListItems.ListItemRegular;

public class ListItemRegularToggle : ToggleButton
{
    static ListItemRegularToggle()
    {
       DefaultStyleKeyProperty.OverrideMetadata(typeof(ListItemRegularToggle), new FrameworkPropertyMetadata(typeof(ListItemRegularToggle)));
    }

    public ListItemRegularToggle()
    {
    }
}
