/*
 * Small list item user control styled by its own type key and starting with the small hover flag
 * switched off.
 */
using System.Windows;
using System.Windows.Controls;
using Calvelix.Controls.DesignSystem.ListItems.Properties;

namespace Calvelix.Controls.DesignSystem.ListItems.ListItemSmall;

public class ListItemSmall : UserControl
{
    public ListItemSmall()
    {
        // This uses ListItemSmallProperties; the regular HasHover is a separate property and stays
        // untouched.
        ListItemSmallProperties.SetHasHover(this, false);
    }

    static ListItemSmall()
    {
        DefaultStyleKeyProperty.OverrideMetadata(typeof(ListItemSmall), new FrameworkPropertyMetadata(typeof(ListItemSmall)));
    }
}
