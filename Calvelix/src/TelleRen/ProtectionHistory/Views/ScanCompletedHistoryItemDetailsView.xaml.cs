/*
 * Code-behind for the details view of a completed-scan history entry; the constructor only loads
 * the XAML-defined layout, with no other logic.
 */
using System.Windows.Controls;

namespace TelleRen.ProtectionHistory.Views;

/// <summary>
/// Interaction logic for ScanCompletedHistoryItemDetailsView.xaml
/// </summary>
public partial class ScanCompletedHistoryItemDetailsView : UserControl
{
    public ScanCompletedHistoryItemDetailsView()
    {
        InitializeComponent();
    }
}
