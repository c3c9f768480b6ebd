/*
 * Code-behind for a WPF user control whose content is defined wholly in its XAML.
 */
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace Calvelix.Controls.Misc.Antivirus
{
    /// <summary>
    /// Interaction logic for QuickScan.xaml
    /// </summary>
    public partial class QuickScan : UserControl
    {
        public QuickScan()
        {
            // Loads the paired markup into this instance.
            InitializeComponent();
        }
    }
}
