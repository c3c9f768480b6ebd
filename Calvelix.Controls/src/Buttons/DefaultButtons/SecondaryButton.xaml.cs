/*
 * On construction, loads the paired XAML markup; otherwise a plain DefaultButton.
 */
namespace Calvelix.Controls.Buttons.DefaultButtons
{
    public partial class SecondaryButton : DefaultButton
    {
        public SecondaryButton()
        {
            InitializeComponent();
        }
    }
}
