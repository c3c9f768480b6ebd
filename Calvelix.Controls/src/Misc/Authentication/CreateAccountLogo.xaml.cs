/*
 * Code-behind for a WPF user control with no logic beyond loading its XAML.
 */
using System.Windows;
using System.Windows.Controls;

namespace Calvelix.Controls.Misc.Authentication
{
    /// <summary>
    /// Interaction logic for CreateAccountLogo.xaml
    /// </summary>
    public partial class CreateAccountLogo : UserControl
    {
        public CreateAccountLogo()
        {
            // Loads the paired markup into this instance.
            InitializeComponent();
        }
    }
}
