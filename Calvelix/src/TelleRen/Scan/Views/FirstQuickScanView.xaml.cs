using System.Windows.Controls;

namespace TelleRen.Scan.Views;

public partial class FirstQuickScanView : UserControl
{
    public FirstQuickScanView()
    {
        // This view has no logic beyond loading its XAML.
        InitializeComponent();
    }
}
