/*
 * Code-behind for the details view of a real-time protection status change entry; it only loads
 * its XAML layout.
 */
using System.Windows.Controls;

namespace TelleRen.ProtectionHistory.Views;

public partial class RealtimeProtectionStatusChangedHistoryItemDetailsView : UserControl
{
    public RealtimeProtectionStatusChangedHistoryItemDetailsView()
    {
        InitializeComponent();
    }
}
