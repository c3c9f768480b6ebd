using System.Windows.Controls;

namespace Calvelix.AlternativeID.Views;

/// <summary>
/// Interaction logic for AlternativeIdMainView.xaml
/// </summary>
public partial class AlternativeIdMainView : UserControl
{
    public AlternativeIdMainView()
    {
        // Loads the XAML content; named elements are unavailable until this runs.
        InitializeComponent();
    }
}
