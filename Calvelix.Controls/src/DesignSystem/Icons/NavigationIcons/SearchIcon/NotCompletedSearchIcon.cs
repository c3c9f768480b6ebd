/*
 * Loads this icon's markup on top of NavigationIcon's size and fill handling.
 */
namespace Calvelix.Controls.DesignSystem.Icons.NavigationIcons.SearchIcon;

public partial class NotCompletedSearchIcon : NavigationIcon
{
    public NotCompletedSearchIcon()
    {
        InitializeComponent();
    }
}
