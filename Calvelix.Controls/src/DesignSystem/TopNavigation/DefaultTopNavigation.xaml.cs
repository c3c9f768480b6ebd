/*
 * Top navigation bar adding nothing beyond the shared base properties.
 */
namespace Calvelix.Controls.DesignSystem.TopNavigation
{
    public partial class DefaultTopNavigation : TopNavigationBase
    {
        public DefaultTopNavigation()
        {
            InitializeComponent();
        }
    }
}
