/*
 * Code-behind for a XAML icon; the constructor loads its markup.
 */
namespace Calvelix.Controls.DesignSystem.Icons.ProductAndMenuIcons;

public partial class DedicatedIpProductActiveIcon : IconBase
{
    public DedicatedIpProductActiveIcon()
    {
        InitializeComponent();
    }
}
