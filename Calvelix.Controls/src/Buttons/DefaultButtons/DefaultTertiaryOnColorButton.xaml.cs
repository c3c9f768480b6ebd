/*
 * On-colour tertiary variant on TertiaryButton; the constructor loads its XAML.
 */
namespace Calvelix.Controls.Buttons.DefaultButtons;

public partial class DefaultTertiaryOnColorButton : TertiaryButton
{
    public DefaultTertiaryOnColorButton() => InitializeComponent();
}
