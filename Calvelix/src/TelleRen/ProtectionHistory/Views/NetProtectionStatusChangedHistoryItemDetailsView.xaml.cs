/*
 * Code-behind for the details view of a network protection status change entry; it only loads its
 * XAML.
 */
using System.Windows.Controls;

namespace TelleRen.ProtectionHistory.Views;

public partial class NetProtectionStatusChangedHistoryItemDetailsView : UserControl
{
    public NetProtectionStatusChangedHistoryItemDetailsView()
    {
        InitializeComponent();
    }
}
