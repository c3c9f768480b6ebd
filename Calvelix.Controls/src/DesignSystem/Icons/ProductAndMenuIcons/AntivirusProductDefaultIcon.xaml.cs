/*
 * Icon control; the constructor loads the visual defined in XAML.
 */
namespace Calvelix.Controls.DesignSystem.Icons.ProductAndMenuIcons;

public partial class AntivirusProductDefaultIcon : IconBase
{
    public AntivirusProductDefaultIcon()
    {
        InitializeComponent();
    }
}
