using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace TelleRen.ProtectionHistory.Views;

public partial class ProtectionHistoryPreviewView : UserControl
{
    public ProtectionHistoryPreviewView()
    {
        // Loads the paired XAML; named elements stay null until this runs.
        InitializeComponent();
    }
}
