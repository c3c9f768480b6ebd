using System.Windows;
using System.Windows.Controls;

namespace TelleRen.Scan.Views;

public partial class ScanInProgressView : UserControl
{
    public ScanInProgressView()
    {
        // InitializeComponent loads the paired XAML; named elements stay null until then.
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
