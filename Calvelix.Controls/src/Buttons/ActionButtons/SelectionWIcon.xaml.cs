/*
 * Code-behind for an ActionButton variant whose constructor loads its markup content.
 */
namespace Calvelix.Controls.Buttons.ActionButtons
{
    public partial class SelectionWIcon : ActionButton
    {
        public SelectionWIcon()
        {
            InitializeComponent();
        }
    }
}
