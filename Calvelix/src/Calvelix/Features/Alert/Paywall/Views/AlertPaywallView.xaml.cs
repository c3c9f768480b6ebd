/*
 * WPF user control code-behind whose constructor only loads the XAML-defined layout.
 */
using System.Windows.Controls;

namespace Calvelix.Features.Alert.Paywall.Views
{
    public partial class AlertPaywallView : UserControl
    {
        public AlertPaywallView()
        {
            InitializeComponent();
        }
    }
}
