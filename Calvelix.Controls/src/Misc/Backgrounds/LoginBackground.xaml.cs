using System.Windows.Controls;

namespace Calvelix.Controls.Misc.Backgrounds
{
    /// <summary>
    /// Interaction logic for LoginBackground.xaml
    /// </summary>
    public partial class LoginBackground : UserControl
    {
        /// <summary>
        /// Purely visual, and the XAML defines the whole background.
        /// </summary>
        public LoginBackground()
        {
            InitializeComponent();
        }
    }
}
