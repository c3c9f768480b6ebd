/*
 * Check box variant of the regular list item; it only swaps in a style keyed to its own type, so
 * its regular hover flag stays false unless set.
 */
using System.Windows;
using System.Windows.Controls;

namespace Calvelix.Controls.DesignSystem.ListItems.ListItemRegular;

public class ListItemRegularCheckBox : CheckBox
{
    public ListItemRegularCheckBox()
    {
    }

    static ListItemRegularCheckBox()
    {
        DefaultStyleKeyProperty.OverrideMetadata(typeof(ListItemRegularCheckBox), new FrameworkPropertyMetadata(typeof(ListItemRegularCheckBox)));
    }
}
