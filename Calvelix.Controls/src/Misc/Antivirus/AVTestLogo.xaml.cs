using System.Windows;
using System.Windows.Controls;

namespace Calvelix.Controls.Misc.Antivirus
{
    /// <summary>
    /// Interaction logic for AVTestLogo.xaml
    /// </summary>
    public partial class AVTestLogo : UserControl
    {
        /// <summary>
        /// This logo is static artwork defined only in the XAML.
        /// </summary>
        public AVTestLogo()
        {
            InitializeComponent();
        }
    }
}
