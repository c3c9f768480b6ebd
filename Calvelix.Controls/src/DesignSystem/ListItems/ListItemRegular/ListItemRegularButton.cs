/*
 * Button variant of the regular list item that takes a style keyed to its own type and starts with
 * the regular hover flag on.
 */
using System.Windows;
using System.Windows.Controls;
using Calvelix.Controls.DesignSystem.ListItems.Properties;

namespace Calvelix.Controls.DesignSystem.ListItems.ListItemRegular;

public class ListItemRegularButton : Button
{
    static ListItemRegularButton()
    {
        DefaultStyleKeyProperty.OverrideMetadata(typeof(ListItemRegularButton), new FrameworkPropertyMetadata(typeof(ListItemRegularButton)));
    }

    public ListItemRegularButton()
    {
        // This local value outranks style setters, but a HasHover attribute on the instance still
        // replaces it.
        ListItemRegularProperties.SetHasHover(this, true);
    }
}
