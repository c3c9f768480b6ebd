using System.Windows;
using System.Windows.Controls;

namespace Calvelix.Controls.Misc.Authentication
{
    /// <summary>
    /// Interaction logic for LockLogo.xaml
    /// </summary>
    public partial class LockLogo : UserControl
    {
        /// <summary>
        /// The lock artwork comes from the XAML, with no code-behind state.
        /// </summary>
        public LockLogo()
        {
            InitializeComponent();
        }
    }
}
