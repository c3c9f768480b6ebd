/*
 * Code-behind for the antivirus-repaired history entry's details view; it only loads its XAML.
 */
using System.Windows.Controls;

namespace TelleRen.ProtectionHistory.Views;

public partial class AntivirusRepairedHistoryItemDetailsView : UserControl
{
    public AntivirusRepairedHistoryItemDetailsView()
    {
        InitializeComponent();
    }
}
