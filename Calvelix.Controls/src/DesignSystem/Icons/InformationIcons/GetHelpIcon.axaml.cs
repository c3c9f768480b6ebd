/*
 * Plain UserControl icon, not an IconBase; the constructor loads the visuals from its markup.
 */
using System.Windows.Controls;

namespace Calvelix.Controls.DesignSystem.Icons.InformationIcons;

public partial class GetHelpIcon : UserControl
{
    public GetHelpIcon()
    {
        InitializeComponent();
    }
}
