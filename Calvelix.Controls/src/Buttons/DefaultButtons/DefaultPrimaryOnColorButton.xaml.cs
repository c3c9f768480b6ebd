/*
 * On-colour primary DefaultButton variant; the constructor loads its XAML.
 */
namespace Calvelix.Controls.Buttons.DefaultButtons;

public partial class DefaultPrimaryOnColorButton : DefaultButton
{
    public DefaultPrimaryOnColorButton() => InitializeComponent();
}
