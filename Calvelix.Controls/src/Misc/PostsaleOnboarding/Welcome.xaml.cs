using System.Windows.Controls;

namespace Calvelix.Controls.Misc.PostsaleOnboarding
{
    /// <summary>
    /// Interaction logic for Welcome.xaml.
    /// </summary>
    public partial class Welcome : UserControl
    {
        /// <summary>
        /// InitializeComponent loads the illustration; without it the control is blank.
        /// </summary>
        public Welcome()
        {
            // Must stay, since the illustration is drawn only from XAML.
            InitializeComponent();
        }
    }
}
