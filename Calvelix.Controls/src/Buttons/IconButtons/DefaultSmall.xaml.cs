/*
 * Code-behind for an IconButton variant whose constructor loads its markup content.
 */
namespace Calvelix.Controls.Buttons.IconButtons
{
    public partial class DefaultSmall : IconButton
    {
        public DefaultSmall()
        {
            InitializeComponent();
        }
    }
}
