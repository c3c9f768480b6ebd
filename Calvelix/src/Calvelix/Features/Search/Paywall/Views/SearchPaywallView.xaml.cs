/*
 * WPF user control whose content comes entirely from its XAML markup.
 */
using System.Windows.Controls;

namespace Calvelix.Features.Search.Paywall.Views
{
    public partial class SearchPaywallView : UserControl
    {
        /// <summary>
        /// InitializeComponent loads that markup; without it the control renders empty.
        /// </summary>
        public SearchPaywallView() => InitializeComponent();
    }
}
