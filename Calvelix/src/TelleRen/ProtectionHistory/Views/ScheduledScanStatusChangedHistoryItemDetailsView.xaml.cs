/*
 * Code-behind for the details view of a scheduled-scan status change entry; it only loads its
 * XAML.
 */
using System.Windows.Controls;

namespace TelleRen.ProtectionHistory.Views;

public partial class ScheduledScanStatusChangedHistoryItemDetailsView : UserControl
{
    public ScheduledScanStatusChangedHistoryItemDetailsView()
    {
        InitializeComponent();
    }
}
