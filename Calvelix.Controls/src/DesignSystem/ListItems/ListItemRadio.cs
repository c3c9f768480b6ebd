/*
 * RadioButton-based list item. The static constructor selects the style keyed to ListItemRadio,
 * and each instance sets the HasHover attached property to true.
 */
using System.Windows;
using System.Windows.Controls;
using Calvelix.Controls.DesignSystem.ListItems.Properties;

namespace Calvelix.Controls.DesignSystem.ListItems;

public class ListItemRadio : RadioButton
{
    static ListItemRadio()
    {
        DefaultStyleKeyProperty.OverrideMetadata(typeof(ListItemRadio), new FrameworkPropertyMetadata(typeof(ListItemRadio)));
    }


    public ListItemRadio()
    {
        ListItemProperties.SetHasHover(this, true);
    }
}
