/*
 * Code-behind for a WPF user control whose content is declared wholly in its XAML.
 */
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace Calvelix.Controls.Misc.ConnectionInfo
{
    /// <summary>
    /// Interaction logic for RotatingIp.xaml
    /// </summary>
    public partial class RotatingIp : UserControl
    {
        public RotatingIp()
        {
            // Builds the element tree from the compiled XAML.
            InitializeComponent();
        }
    }
}
