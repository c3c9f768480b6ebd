/*
 * IconBase-derived icon code-behind whose constructor only loads the markup defined in XAML.
 */
using System.Windows.Controls;

namespace Calvelix.Controls.DesignSystem.Icons.ProductAndMenuIcons;

public partial class VpnProductActiveIcon : IconBase
{
    public VpnProductActiveIcon()
    {
        InitializeComponent();
    }
}
