/*
 * Builds itself from paired XAML markup and adds nothing to TertiaryButton.
 */
namespace Calvelix.Controls.Buttons.DefaultButtons
{
    public partial class TertiaryErrorButton : TertiaryButton
    {
        public TertiaryErrorButton()
        {
            InitializeComponent();
        }
    }
}
