/*
 * Loads this icon's markup; NavigationIcon provides the size and fill-role behaviour.
 */
namespace Calvelix.Controls.DesignSystem.Icons.NavigationIcons.VpnIcon;

public partial class DefaultVpnIcon : NavigationIcon
{
    public DefaultVpnIcon()
    {
        InitializeComponent();
    }
}
