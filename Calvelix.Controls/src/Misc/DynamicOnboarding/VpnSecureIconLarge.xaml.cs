/*
 * Code-behind for a WPF user control with no properties or handlers; everything comes from its
 * XAML.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace Calvelix.Controls.Misc.DynamicOnboarding
{
    /// <summary>
    /// Interaction logic for VpnSecureIconLarge.xaml
    /// </summary>
    public partial class VpnSecureIconLarge : UserControl
    {
        public VpnSecureIconLarge()
        {
            // Loads the paired markup into this instance.
            InitializeComponent();
        }
    }
}
