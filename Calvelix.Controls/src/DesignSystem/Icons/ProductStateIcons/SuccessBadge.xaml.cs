/*
 * Code-behind for a XAML badge control; the constructor loads its markup.
 */
using System.Windows.Controls;

namespace Calvelix.Controls.DesignSystem.Icons.ProductStateIcons;

public partial class SuccessBadge : UserControl
{
    public SuccessBadge()
    {
        InitializeComponent();
    }
}
