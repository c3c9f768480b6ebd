/*
 * Loads this button's XAML markup on construction; DefaultButton supplies everything else.
 */
namespace Calvelix.Controls.Buttons.DefaultButtons
{
    public partial class ErrorButton : DefaultButton
    {
        public ErrorButton()
        {
            InitializeComponent();
        }
    }
}
