/*
 * Code-behind for a WPF user control with no properties or handlers; its XAML defines everything.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace Calvelix.Controls.Misc.Antivirus
{
    /// <summary>
    /// Interaction logic for FullScan.xaml
    /// </summary>
    public partial class FullScan : UserControl
    {
        public FullScan()
        {
            // Loads the paired markup into this instance.
            InitializeComponent();
        }
    }
}
