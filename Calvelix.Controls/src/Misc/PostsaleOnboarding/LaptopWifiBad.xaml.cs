using System.Windows.Controls;

namespace Calvelix.Controls.Misc.PostsaleOnboarding
{
    /// <summary>
    /// Interaction logic for LaptopWifiBad.xaml.
    /// </summary>
    public partial class LaptopWifiBad : UserControl
    {
        /// <summary>
        /// InitializeComponent loads the illustration; without it nothing is drawn.
        /// </summary>
        public LaptopWifiBad()
        {
            // Must stay, since the illustration exists only in XAML.
            InitializeComponent();
        }
    }
}
