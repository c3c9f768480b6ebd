/*
 * Loads this icon's markup on top of NavigationIcon's switchable size and fill background.
 */
namespace Calvelix.Controls.DesignSystem.Icons.NavigationIcons.AntivirusIcon;

public partial class ActiveAntivirusIcon : NavigationIcon
{
    public ActiveAntivirusIcon()
    {
        InitializeComponent();
    }
}
