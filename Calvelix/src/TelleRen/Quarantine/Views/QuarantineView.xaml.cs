using System.Windows;
using TelleRen.Quarantine.ViewModels;
using TelleRen.Threats.Models;

namespace TelleRen.Quarantine.Views
{
    public partial class QuarantineView : System.Windows.Controls.UserControl
    {
        /// <summary>
        /// A threat's check box has already changed the threat's mark through its binding; the
        /// screen then stores it. UpdateThreatSelection takes the threat, so the convention binding
        /// cannot call it.
        /// </summary>
        private async void OnThreatSelectionClick(object sender, RoutedEventArgs e)
        {
            if (DataContext is QuarantineViewModel quarantine && ((FrameworkElement)sender).DataContext is ThreatModel threat)
            {
                await quarantine.UpdateThreatSelection(threat);
            }
        }

        private void OnThreatExpanded(object sender, RoutedEventArgs e)
        {
            (DataContext as QuarantineViewModel)?.OnThreatExpanded();
        }
    }
}
