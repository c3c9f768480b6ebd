/*
 * Code-behind for a WPF user control that only loads the visuals declared in its XAML.
 */
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace Calvelix.Controls.Misc.Antivirus
{
    /// <summary>
    /// Interaction logic for FolderScan.xaml
    /// </summary>
    public partial class FolderScan : UserControl
    {
        public FolderScan()
        {
            // Builds the element tree from the compiled XAML.
            InitializeComponent();
        }
    }
}
