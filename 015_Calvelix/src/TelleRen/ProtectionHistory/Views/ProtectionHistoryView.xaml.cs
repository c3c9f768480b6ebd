using Calvelix.Controls.Misc;
using System.Windows;
using System.Windows.Controls;

namespace TelleRen.ProtectionHistory.Views;

public partial class ProtectionHistoryView : UserControl
{
    public ProtectionHistoryView()
    {
        // Loads the paired XAML; named elements stay null until this runs.
        InitializeComponent();
    }
}
