/*
 * WPF user control code-behind where InitializeComponent builds the element tree from its XAML.
 */
using System.Windows.Controls;

namespace Calvelix.Features.AlternativeId.Paywall.Views
{
    public partial class AlternativeIdPaywallView : UserControl
    {
        public AlternativeIdPaywallView()
        {
            InitializeComponent();
        }
    }
}
