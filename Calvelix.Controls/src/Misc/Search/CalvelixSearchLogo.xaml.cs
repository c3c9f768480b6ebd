using System.Windows.Controls;

namespace Calvelix.Controls.Misc.Search
{
    /// <summary>
    /// Interaction logic for CalvelixSearchLogo.xaml.
    /// </summary>
    public partial class CalvelixSearchLogo : UserControl
    {
        /// <summary>
        /// InitializeComponent builds the logo drawing; removing it leaves a blank control.
        /// </summary>
        public CalvelixSearchLogo()
        {
            // Must stay, since the logo is drawn only from XAML.
            InitializeComponent();
        }
    }
}
