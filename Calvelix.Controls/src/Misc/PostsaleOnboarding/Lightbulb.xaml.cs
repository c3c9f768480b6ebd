using System.Windows.Controls;

namespace Calvelix.Controls.Misc.PostsaleOnboarding
{
    /// <summary>
    /// Interaction logic for Lightbulb.xaml.
    /// </summary>
    public partial class Lightbulb : UserControl
    {
        /// <summary>
        /// InitializeComponent loads the illustration; without it nothing appears.
        /// </summary>
        public Lightbulb()
        {
            // Must stay, since all visuals come from the XAML loaded here.
            InitializeComponent();
        }
    }
}
