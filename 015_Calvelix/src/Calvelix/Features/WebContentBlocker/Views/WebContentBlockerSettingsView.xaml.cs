using System.Windows;
using System.Windows.Controls;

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
}
