/*
 * Loads its paired XAML markup when built; no members beyond DefaultButton's.
 */
namespace Calvelix.Controls.Buttons.DefaultButtons
{
    public partial class PrimaryWithIconButton : DefaultButton
    {
        public PrimaryWithIconButton()
        {
            InitializeComponent();
        }
    }
}
