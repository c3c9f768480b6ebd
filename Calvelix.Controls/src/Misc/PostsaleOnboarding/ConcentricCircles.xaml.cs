/*
 * Code-behind for a user control built from markup; its constructor only loads that markup through
 * InitializeComponent.
 */
using System.Windows.Controls;

namespace Calvelix.Controls.Misc.PostsaleOnboarding
{
    /// <summary>
    /// Interaction logic for ConcentricCircles.xaml.
    /// </summary>
    public partial class ConcentricCircles : UserControl
    {
        public ConcentricCircles()
        {
            InitializeComponent();
        }
    }
}
