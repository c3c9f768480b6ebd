/*
 * Toggle button variant of the small list item; it only points the default style key at its own
 * type and sets no hover.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace Calvelix.Controls.DesignSystem.ListItems.ListItemSmall;

public class ListItemSmallToggle : ToggleButton
{
    public ListItemSmallToggle()
    {
    }

    static ListItemSmallToggle()
    {
        DefaultStyleKeyProperty.OverrideMetadata(typeof(ListItemSmallToggle), new FrameworkPropertyMetadata(typeof(ListItemSmallToggle)));
    }
}
