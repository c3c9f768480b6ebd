/*
 * Code-behind for the antivirus-installed history entry's details view; it only loads its XAML.
 */
using System.Windows.Controls;

namespace TelleRen.ProtectionHistory.Views;

public partial class AntivirusInstalledHistoryItemDetailsView : UserControl
{
    public AntivirusInstalledHistoryItemDetailsView()
    {
        InitializeComponent();
    }
}
