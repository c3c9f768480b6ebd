namespace TelleRen.Scan.Views;

public partial class ScanInProgressAvRedesignView
{
    /// <summary>
    /// Loads the markup defined for the scan-in-progress view.
    /// </summary>
    public ScanInProgressAvRedesignView()
    {
        InitializeComponent();
    }
}
