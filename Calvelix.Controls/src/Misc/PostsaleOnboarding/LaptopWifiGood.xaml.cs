using System.Windows.Controls;

namespace Calvelix.Controls.Misc.PostsaleOnboarding
{
    /// <summary>
    /// Interaction logic for LaptopWifiGood.xaml.
    /// </summary>
    public partial class LaptopWifiGood : UserControl
    {
        /// <summary>
        /// InitializeComponent builds the illustration shapes; without it the control renders
        /// empty.
        /// </summary>
        public LaptopWifiGood()
        {
            // Must stay, since the illustration has no visuals defined in code.
            InitializeComponent();
        }
    }
}
