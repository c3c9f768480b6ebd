/*
 * Code-behind for a NavigationIcon subclass; the constructor loads the visuals defined in markup.
 */
namespace Calvelix.Controls.DesignSystem.Icons.NavigationIcons.AlternativeIdIcon;

public partial class NotCompletedAltIdIcon : NavigationIcon
{
    public NotCompletedAltIdIcon()
    {
        InitializeComponent();
    }
}
