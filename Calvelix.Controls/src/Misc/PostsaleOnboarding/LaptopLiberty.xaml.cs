using System.Windows.Controls;

namespace Calvelix.Controls.Misc.PostsaleOnboarding
{
    /// <summary>
    /// Interaction logic for LaptopLiberty.xaml.
    /// </summary>
    public partial class LaptopLiberty : UserControl
    {
        /// <summary>
        /// InitializeComponent loads the illustration XAML; without it the control is blank.
        /// </summary>
        public LaptopLiberty()
        {
            // Must stay, since all visuals come from the XAML loaded here.
            InitializeComponent();
        }
    }
}
