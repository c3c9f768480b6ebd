using System.Windows.Controls;

namespace Calvelix.AlternativeID.Views;

/// <summary>
/// Interaction logic for AltIdPaywallView.xaml
/// </summary>
public partial class AltIdPaywallView : UserControl
{
    public AltIdPaywallView()
    {
        // Loads the layout from the XAML. This view adds no code-behind logic.
        InitializeComponent();
    }
}
