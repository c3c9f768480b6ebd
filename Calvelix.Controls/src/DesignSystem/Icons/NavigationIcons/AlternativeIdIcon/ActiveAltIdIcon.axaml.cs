/*
 * Code-behind for a NavigationIcon subclass; the constructor loads the visuals defined in markup.
 */
namespace Calvelix.Controls.DesignSystem.Icons.NavigationIcons.AlternativeIdIcon;

public partial class ActiveAltIdIcon : NavigationIcon
{
    public ActiveAltIdIcon()
    {
        InitializeComponent();
    }
}
