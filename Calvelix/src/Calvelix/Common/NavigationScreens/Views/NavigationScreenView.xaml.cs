using System.Windows.Controls;

namespace Calvelix.Common.NavigationScreens.Views;

public partial class NavigationScreenView : UserControl
{
    public NavigationScreenView()
    {
        // Loads the view's XAML; the view has no other code-behind.
        InitializeComponent();
    }
}
