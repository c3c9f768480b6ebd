/*
 * Code-behind for a NavigationIcon subclass; the constructor loads the visuals defined in markup.
 */
namespace Calvelix.Controls.DesignSystem.Icons.NavigationIcons.AlertIcon;

public partial class ActiveAlertIcon : NavigationIcon
{
    public ActiveAlertIcon()
    {
        InitializeComponent();
    }
}
