/*
 * Constructs the button from its paired XAML markup, adding no logic.
 */
namespace Calvelix.Controls.Buttons.DefaultButtons
{
    public partial class PrimaryButton : DefaultButton
    {
        public PrimaryButton()
        {
            InitializeComponent();
        }
    }
}
