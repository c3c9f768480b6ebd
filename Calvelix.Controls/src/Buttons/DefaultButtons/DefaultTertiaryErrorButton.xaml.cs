/*
 * Error tertiary variant on TertiaryButton; the constructor loads its XAML.
 */
namespace Calvelix.Controls.Buttons.DefaultButtons;

public partial class DefaultTertiaryErrorButton : TertiaryButton
{
    public DefaultTertiaryErrorButton() => InitializeComponent();
}
