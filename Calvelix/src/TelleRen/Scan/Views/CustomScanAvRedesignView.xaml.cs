/*
 * Code-behind for the custom scan user control; the constructor only loads its XAML markup.
 */
using System.Windows.Controls;

namespace TelleRen.Scan.Views;

public partial class CustomScanAvRedesignView : UserControl
{
    public CustomScanAvRedesignView()
    {
        InitializeComponent();
    }
}
