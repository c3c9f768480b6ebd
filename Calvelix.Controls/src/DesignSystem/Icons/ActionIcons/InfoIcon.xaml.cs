/*
 * Code-behind for an icon control; its visuals come from XAML.
 */
using System.Windows.Controls;

namespace Calvelix.Controls.DesignSystem.Icons.ActionIcons;

public partial class InfoIcon : UserControl
{
    public InfoIcon()
    {
        InitializeComponent();
    }
}
