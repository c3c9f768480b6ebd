/*
 * Icon control whose constructor builds its visual from XAML markup.
 */
namespace Calvelix.Controls.DesignSystem.Icons.ProductAndMenuIcons;

public partial class AltIdProductActiveIcon : IconBase
{
    public AltIdProductActiveIcon()
    {
        InitializeComponent();
    }
}
