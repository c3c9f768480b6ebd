using System.Windows;
using System.Windows.Controls;
using Calvelix.Features.WebContentBlocker.ViewModels;

namespace Calvelix.Features.WebContentBlocker.Views;

/// <summary>
/// Interaction logic for WebContentBlockerSelectCategoriesView.xaml
/// </summary>
public partial class WebContentBlockerSelectCategoriesView : UserControl
{
    public WebContentBlockerSelectCategoriesView()
    {
        // Loads the markup and connects named elements; the view is blank without it.
        InitializeComponent();
    }

    /// <summary>
    /// A category check box passes the new selection on: SelectedCategoryChanged is called from
    /// the view after the ticked category has been set.
    /// </summary>
    private void OnCategoryClick(object sender, RoutedEventArgs e)
    {
        if (DataContext is WebContentBlockerSelectCategoriesViewModel viewModel)
        {
            viewModel.SelectedCategoryChanged();
        }
    }
}
