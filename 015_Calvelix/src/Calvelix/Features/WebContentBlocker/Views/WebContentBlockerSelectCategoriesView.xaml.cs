using System.Windows;
using System.Windows.Controls;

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
}
