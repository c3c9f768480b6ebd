using System.Windows.Controls;

namespace TelleRen.Scan.Views;

public partial class ScanInProgressView : UserControl
{
    public ScanInProgressView()
    {
        // InitializeComponent loads the paired XAML; named elements stay null until then.
        InitializeComponent();
    }
}
