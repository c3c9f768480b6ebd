using System.Windows;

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

    /// <summary>
    /// Each button carries one of the view model's actions (a Func&lt;Task&gt;) in Tag, which the
    /// naming conventions cannot call.
    /// </summary>
    private async void OnActionClick(object sender, RoutedEventArgs e)
    {
        if (((FrameworkElement)sender).Tag is Func<Task> action)
        {
            await action();
        }
    }
}
