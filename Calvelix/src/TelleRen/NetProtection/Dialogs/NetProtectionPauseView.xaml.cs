using System.Windows;
using Calvelix.Controls.DesignSystem.Dialogs;
using Calvelix.Domain.Antivirus;

namespace TelleRen.NetProtection.Dialogs;

public partial class NetProtectionPauseView : BaseDialog
{
    public NetProtectionPauseView()
    {
        InitializeComponent();
    }

    /// <summary>
    /// Each option button carries its PauseOptions value in Tag: PauseNetProtection takes a
    /// parameter, which the naming conventions cannot pass.
    /// </summary>
    private async void OnPauseClick(object sender, RoutedEventArgs e)
    {
        if (DataContext is NetProtectionPauseViewModel viewModel)
        {
            await viewModel.PauseNetProtection((PauseOptions)((FrameworkElement)sender).Tag);
        }
    }
}
