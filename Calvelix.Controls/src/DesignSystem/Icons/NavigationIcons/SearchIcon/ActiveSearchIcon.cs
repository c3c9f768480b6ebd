/*
 * Loads this icon's markup, inheriting NavigationIcon's sizing and role-based background.
 */
namespace Calvelix.Controls.DesignSystem.Icons.NavigationIcons.SearchIcon;

public partial class ActiveSearchIcon : NavigationIcon
{
    public ActiveSearchIcon()
    {
        InitializeComponent();
    }
}
