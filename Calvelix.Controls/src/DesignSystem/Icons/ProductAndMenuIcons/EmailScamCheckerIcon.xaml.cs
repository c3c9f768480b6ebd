/*
 * Icon control whose constructor builds its visual from XAML markup.
 */
namespace Calvelix.Controls.DesignSystem.Icons.ProductAndMenuIcons;

public partial class EmailScamCheckerIcon : IconBase
{
    public EmailScamCheckerIcon()
    {
        InitializeComponent();
    }
}
