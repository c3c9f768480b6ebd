/*
 * Code-behind for a WPF user control whose visuals are defined only in its XAML file.
 */
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace Calvelix.Controls.Misc.Authentication
{
    /// <summary>
    /// Interaction logic for LoginWithCodeLogo.xaml
    /// </summary>
    public partial class LoginWithCodeLogo : UserControl
    {
        public LoginWithCodeLogo()
        {
            // Builds the element tree from the compiled XAML.
            InitializeComponent();
        }
    }
}
