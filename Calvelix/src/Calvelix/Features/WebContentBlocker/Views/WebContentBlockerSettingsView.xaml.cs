using System.Windows;
using System.Windows.Controls;
using Calvelix.Features.WebContentBlocker.ViewModels;

namespace Calvelix.Features.WebContentBlocker.Views;

/// <summary>
/// Interaction logic for WebContentBlockerSettingsView.xaml
/// </summary>
public partial class WebContentBlockerSettingsView : UserControl
{
    public WebContentBlockerSettingsView()
    {
        // Loads the XAML layout; named elements are null until this call returns.
        InitializeComponent();
    }

    /// <summary>
    /// A category check box shows the save button: EnableFooter is called from the view when a
    /// category is ticked or cleared.
    /// </summary>
    private void OnCategoryClick(object sender, RoutedEventArgs e)
    {
        if (DataContext is WebContentBlockerSettingsViewModel viewModel)
        {
            viewModel.EnableFooter();
        }
    }
}
