/*
 * Code-behind for an IconBase-derived icon whose visuals come from XAML.
 */
using System.Windows.Markup;

namespace Calvelix.Controls.DesignSystem.Icons.BasicIcons;

public partial class MinimizeScreenIcon : IconBase
{
    public MinimizeScreenIcon()
    {
        InitializeComponent();
    }
}
