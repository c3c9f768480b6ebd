using System.Windows;

namespace Calvelix.Dialogs.Antivirus;
/// <summary>
/// Interaction logic for RealtimeProtectionPauseView.xaml
/// </summary>
public partial class RealtimeProtectionPauseView
{
    public RealtimeProtectionPauseView()
    {
    }

    /// <summary>
    /// Each option button carries its PauseOptions value in Tag: PauseRealtimeProtection takes a
    /// parameter, which the naming conventions cannot pass.
    /// </summary>
    private async void OnPauseClick(object sender, RoutedEventArgs e)
    {
        if (DataContext is RealtimeProtectionPauseViewModel viewModel)
        {
            await viewModel.PauseRealtimeProtection((Calvelix.Domain.Antivirus.PauseOptions)((FrameworkElement)sender).Tag);
        }
    }
}
