/*
 * Icon control; the constructor loads the visual defined in XAML.
 */
namespace Calvelix.Controls.DesignSystem.Icons.ProductAndMenuIcons;

public partial class ReportActiveIcon : IconBase
{
    public ReportActiveIcon()
    {
        InitializeComponent();
    }
}
