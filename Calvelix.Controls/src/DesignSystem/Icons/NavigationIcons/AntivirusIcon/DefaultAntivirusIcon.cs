/*
 * Loads this icon's markup; NavigationIcon provides the size and fill-role behaviour.
 */
namespace Calvelix.Controls.DesignSystem.Icons.NavigationIcons.AntivirusIcon;

public partial class DefaultAntivirusIcon : NavigationIcon
{
    public DefaultAntivirusIcon()
    {
        InitializeComponent();
    }
}
