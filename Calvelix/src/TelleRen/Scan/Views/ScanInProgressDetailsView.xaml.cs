/*
 * Code-behind that only loads the control's XAML through InitializeComponent and holds no logic.
 */
using System.Windows.Controls;

namespace TelleRen.Scan.Views;

public partial class ScanInProgressDetailsView : UserControl
{
    public ScanInProgressDetailsView()
    {
        InitializeComponent();
    }
}
