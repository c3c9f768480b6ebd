/*
 * Code-behind for the scan-failed result control, whose constructor only loads its XAML layout.
 */
using System.Windows;
using System.Windows.Controls;

namespace TelleRen.Scan.Controls
{
    /// <summary>
    /// Interaction logic for ScanFailedResult.xaml
    /// </summary>
    public partial class ScanFailedResult : UserControl
    {
        public ScanFailedResult()
        {
            InitializeComponent();
        }
    }
}
