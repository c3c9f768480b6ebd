/*
 * Code-behind for the view shown when protection history is empty; it only loads XAML.
 */
using System.Windows.Controls;

namespace TelleRen.ProtectionHistory.Views;

public partial class EmptyProtectionHistoryView : UserControl
{
    public EmptyProtectionHistoryView()
    {
        InitializeComponent();
    }
}
