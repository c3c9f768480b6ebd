using System.Windows;
using System.Windows.Controls;
using TelleRen.TrustedApps.Models;
using TelleRen.TrustedApps.ViewModels;

namespace TelleRen.TrustedApps.Views;

public partial class TrustedAppsView : UserControl
{
    public TrustedAppsView()
    {
        InitializeComponent();
    }

    /// <summary>
    /// Remove takes the app of the clicked row, which the naming conventions cannot pass.
    /// </summary>
    private async void OnRemoveClick(object sender, RoutedEventArgs e)
    {
        if (DataContext is TrustedAppsViewModel viewModel && ((FrameworkElement)sender).DataContext is TrustedAppModel trustedApp)
        {
            await viewModel.Remove(trustedApp);
        }
    }
}
