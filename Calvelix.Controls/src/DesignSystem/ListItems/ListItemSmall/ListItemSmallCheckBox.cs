/*
 * Check box variant of the small list item; it only switches the default style key to its own
 * type, and hover stays false.
 */
using System.Windows;
using System.Windows.Controls;

namespace Calvelix.Controls.DesignSystem.ListItems.ListItemSmall;

public class ListItemSmallCheckBox : CheckBox
{
    public ListItemSmallCheckBox()
    {
    }

    static ListItemSmallCheckBox()
    {
        DefaultStyleKeyProperty.OverrideMetadata(typeof(ListItemSmallCheckBox), new FrameworkPropertyMetadata(typeof(ListItemSmallCheckBox)));
    }
}
