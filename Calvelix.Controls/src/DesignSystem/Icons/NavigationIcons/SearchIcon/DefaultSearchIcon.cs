/*
 * Loads this icon's markup; sizing and background come from NavigationIcon.
 */
namespace Calvelix.Controls.DesignSystem.Icons.NavigationIcons.SearchIcon;

public partial class DefaultSearchIcon : NavigationIcon
{
    public DefaultSearchIcon()
    {
        InitializeComponent();
    }
}
