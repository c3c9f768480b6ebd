/*
 * Code-behind for the trusted apps tip view, which only loads its XAML content.
 */
using System.Windows.Controls;

namespace Calvelix.OverlayOnboarding.UI.AntivirusOnboarding.WebcamProtection.Views
{
    public partial class AddTrustedAppsTipView : UserControl
    {
        public AddTrustedAppsTipView()
        {
            InitializeComponent();
        }
    }
}
