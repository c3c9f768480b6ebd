/*
 * Code-behind for a WPF user control whose content is declared entirely in XAML.
 */
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace Calvelix.Controls.Misc.Authentication
{
    /// <summary>
    /// Interaction logic for CopyLogo.xaml
    /// </summary>
    public partial class CopyLogo : UserControl
    {
        public CopyLogo()
        {
            // Builds the element tree from the compiled XAML.
            InitializeComponent();
        }
    }
}
