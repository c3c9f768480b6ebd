/*
 * Code-behind for the scan user control, whose constructor contains no statements.
 */
using System.Windows.Controls;

namespace TelleRen.Scan.Views;

public partial class ScanView : UserControl
{
    public ScanView()
    {
    }
}
