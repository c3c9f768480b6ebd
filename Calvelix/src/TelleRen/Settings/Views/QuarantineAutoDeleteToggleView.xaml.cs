using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using TelleRen.Settings.ViewModels;

namespace TelleRen.Settings.Views;

public partial class QuarantineAutoDeleteToggleView : UserControl
{
    public QuarantineAutoDeleteToggleView()
    {
        InitializeComponent();
    }

    /// <summary>
    /// ToggleAutoDelete takes the new state, which the naming conventions cannot pass.
    /// </summary>
    private async void OnToggleClick(object sender, RoutedEventArgs e)
    {
        if (DataContext is QuarantineAutoDeleteToggleViewModel viewModel)
        {
            await viewModel.ToggleAutoDelete(((ToggleButton)sender).IsChecked == true);
        }
    }
}
