/*
 * Loads this icon's markup, inheriting NavigationIcon's sizing and role-based background.
 */
namespace Calvelix.Controls.DesignSystem.Icons.NavigationIcons.VpnIcon;

public partial class ActiveVpnIcon : NavigationIcon
{
    public ActiveVpnIcon()
    {
        InitializeComponent();
    }
}
