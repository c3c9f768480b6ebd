/*
 * Code-behind for an IconButton variant whose constructor loads its markup content.
 */
namespace Calvelix.Controls.Buttons.IconButtons
{
    public partial class SecondarySmall : IconButton
    {
        public SecondarySmall()
        {
            InitializeComponent();
        }
    }
}
