using System.Windows.Controls;

namespace Calvelix.Controls.Misc.PostsaleOnboarding
{
    /// <summary>
    /// Interaction logic for LaptopConnect.xaml.
    /// </summary>
    public partial class LaptopConnect : UserControl
    {
        /// <summary>
        /// InitializeComponent loads the illustration; without it nothing appears.
        /// </summary>
        public LaptopConnect()
        {
            // Must stay, since the illustration has no code-built visuals.
            InitializeComponent();
        }
    }
}
