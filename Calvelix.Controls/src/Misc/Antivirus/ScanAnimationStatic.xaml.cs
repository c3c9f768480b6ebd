/*
 * Code-behind for a WPF user control that only loads the visuals its XAML declares.
 */
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace Calvelix.Controls.Misc.Antivirus
{
    /// <summary>
    /// Interaction logic for ScanAnimationStatic.xaml
    /// </summary>
    public partial class ScanAnimationStatic : UserControl
    {
        public ScanAnimationStatic()
        {
            // Without this call the control would render nothing.
            InitializeComponent();
        }
    }
}
